/*
 * Stores a patient's interactions, and looks up or adds entries in the company's contact lists.
 * InsertInteraction writes the shared Interaction row and puts the new row id, and a new GUID when
 * one is missing, back on the container. The insert methods for each kind of interaction key their
 * rows by the InteractionID their container carries. Contact reasons and types share one table, so
 * each query and insert filters or tags its rows by ListType and company.
 */
using System;
using Encore.DAL.Interface.Interaction;
using Encore.DataContainers;
using Encore.DataContainers.ConfigurationData;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for a patient's interactions: one Interaction row per interaction plus the row of its kind
    /// (contact, questionnaire answers, phone-in, VIC, VIC90); and the company's contact lists (reasons and types,
    /// one table told apart by ListType).
    /// </summary>
    public class InteractionDataAccess : IInteractionDataAccess
    {
        #region Interactions

        public void InsertInteraction(InteractionData interaction, string userName)
        {
            // A GUID is generated only when none is set. Either way the container holds the stored
            // GUID afterwards.
            if (interaction.InteractionGUID == Guid.Empty)
            {
                interaction.InteractionGUID = Guid.NewGuid();
            }
            // The id that Database.Insert returns is written back, so later inserts can key their
            // rows by it. A creator id of zero or less is stored as null, while the user name is
            // always stored.
            interaction.InteractionID = Database.Insert("INSERT INTO Interaction (Guid, PatientId, InteractionType, InteractionTime, LastUpdate, CreatedById, CreatedBy, EntityId) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                interaction.InteractionGUID, interaction.PatientID, interaction.InteractionType, interaction.InteractionTime,
                interaction.LastUpdateTime, interaction.CreatedByPersonID > 0 ? (object)interaction.CreatedByPersonID : null,
                userName, interaction.EntityId);
        }

        public bool InteractionExists(int companyId, Guid interactionGuid)
        {
            // Joining Patient limits the check to the company: the same GUID on another company's
            // patient does not count. Any matching row makes the scalar non-null.
            return Database.Scalar("SELECT 1 FROM Interaction i JOIN Patient pa ON pa.Id = i.PatientId WHERE pa.CompanyId = @p0 AND i.Guid = @p1",
                companyId, interactionGuid) != null;
        }

        public void InsertQuestionnaireAnswers(QuestionnaireData questionnaire)
        {
            // Writes one row per question; an empty question list writes nothing.
            foreach (Question question in questionnaire.Questions)
            {
                Database.Execute("INSERT INTO QuestionnaireAnswer (InteractionId, QuestionNumber, Answer) VALUES (@p0, @p1, @p2)",
                    questionnaire.InteractionID, question.QuestionNumber, question.Answer);
            }
        }

        public void InsertPatientContact(ContactData contact)
        {
            // Reason and Type must be set. Their IDs are contact list item ids, such as
            // GetContactListItemId returns or InsertContactListItem assigns.
            Database.Execute("INSERT INTO PatientContact (InteractionId, ContactReasonId, ContactTypeId, Notes) VALUES (@p0, @p1, @p2, @p3)",
                contact.InteractionID, contact.Reason.ID, contact.Type.ID, contact.Notes);
        }

        public void InsertPhoneInCompliance(PhoneInComplianceInteractionData phoneIn)
        {
            // The eleven values fill @p0 to @p10 in the order of the column list. A new column
            // needs both a name and a parameter at the same position.
            Database.Execute("INSERT INTO PhoneInCompliance (InteractionId, TherapyStartDate, TotalBlowerHours, TotalSessions4Hours, TotalTherapyHours, Checksum, " +
                "HumidifierSetting, TherapyHours7DayAverage, TherapyHours30DayAverage, SessionsMoreThan4HoursIn7Days, SessionsMoreThan4HoursIn30Days) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                phoneIn.InteractionID, phoneIn.TherapyStartDate, phoneIn.TotalBlowerHours, phoneIn.TotalSessions4Hours, phoneIn.TotalTherapyHours,
                phoneIn.Checksum, phoneIn.HumidifierSetting, phoneIn.TherapyHours7DayAverage, phoneIn.TherapyHours30DayAverage,
                phoneIn.SessionsMoreThan4HoursIn7Days, phoneIn.SessionsMoreThan4HoursIn30Days);
        }

        public void InsertComplianceVIC(ComplianceVICInteractionData complianceVIC)
        {
            Database.Execute("INSERT INTO ComplianceVIC (InteractionId, DaysMoreThan4Hours, StartDateFromDevice, Checkcode, ProvidedBy, RecordedBy) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                complianceVIC.InteractionID, complianceVIC.DaysMoreThan4Hours, complianceVIC.StartDateFromDevice, complianceVIC.Checkcode,
                complianceVIC.ProvidedBy, complianceVIC.RecordedBy);
        }

        public void InsertComplianceVIC90(ComplianceVIC90InteractionData complianceVIC90)
        {
            Database.Execute("INSERT INTO ComplianceVIC90 (InteractionId, StartDate, EndDate, Best30StartDate, Best30EndDate, CompliantDaysIn30DayPeriod, " +
                "CompliantDaysIn90DayPeriod, DaysWithUsageIn90DayPeriod, NinetyDayRangeAchieved, AverageTherapyHoursPerDay, AverageCode, VIC90Code, ProvidedBy, RecordedBy) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)",
                complianceVIC90.InteractionID, complianceVIC90.StartDate, complianceVIC90.EndDate, complianceVIC90.Best30StartDate,
                complianceVIC90.Best30EndDate, complianceVIC90.CompliantDaysIn30DayPeriod, complianceVIC90.CompliantDaysIn90DayPeriod,
                complianceVIC90.DaysWithUsageIn90DayPeriod, complianceVIC90.NinetyDayRangeAchieved, complianceVIC90.AverageTherapyHoursPerDay,
                complianceVIC90.AverageCode, complianceVIC90.VIC90Code, complianceVIC90.ProvidedBy, complianceVIC90.RecordedBy);
        }

        #endregion

        #region Contact Lists

        public int GetContactListItemId(ListTypes listType, int companyId, string description, out Guid itemGuid)
        {
            int id = 0;
            itemGuid = Guid.Empty;
            // When nothing matches, the result is 0 and Guid.Empty. If several items share the
            // description, the last row the query yields wins, and the query sets no order.
            foreach (Tuple<int, Guid> item in Database.Query("SELECT Id, Guid FROM ContactListItem WHERE ListType = @p0 AND CompanyId = @p1 AND Description = @p2",
                reader => Tuple.Create(reader.GetInt32(0), reader.GetGuid(1)), listType, companyId, description))
            {
                id = item.Item1;
                itemGuid = item.Item2;
            }
            return id;
        }

        public void InsertContactListItem(ListTypes listType, ContactListItemData item, int companyId)
        {
            // Unlike InsertInteraction, this stores the item's GUID as given and does not generate
            // one when it is empty. The new row id is written back to item.ID.
            item.ID = Database.Insert("INSERT INTO ContactListItem (Guid, CompanyId, ListType, Description, ExternalId, SortOrder) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                item.ItemGuid, companyId, listType, item.Description, item.ExternalId, item.SortOrder);
        }

        public T GetContactListItem<T>(ListTypes listType, int itemId, int companyId) where T : ContactListItemData, new()
        {
            T found = null;
            // Filtering by list type and company as well as by id means an id from another list or
            // company gives null, not the wrong item.
            foreach (T item in Database.Query("SELECT Guid, Description, ExternalId, SortOrder FROM ContactListItem WHERE Id = @p0 AND ListType = @p1 AND CompanyId = @p2",
                reader => new T
                {
                    ID = itemId,
                    ItemGuid = reader.GetGuid(0),
                    Description = reader.GetString(1),
                    ExternalId = reader.IsDBNull(2) ? null : reader.GetString(2),
                    SortOrder = reader.GetInt32(3)
                }, itemId, listType, companyId))
            {
                found = item;
            }
            return found;
        }

        #endregion
    }
}
