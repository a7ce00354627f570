/*
 * Writes patients, their ranked insurance policies, reminders, entity settings and excluded days,
 * and answers id and existence look-ups through the Database helper. InsertPatient inserts the
 * patient row first to get its id, then writes one policy row per non-null policy: rank 1 for the
 * first and rank 2 for the second. The private Id and Date helpers turn unset values (ids of 0 or
 * less, DateTime.MinValue) into NULL parameters. Look-ups return 0 or false when nothing matches.
 */
using System;
using System.Globalization;
using Encore.DAL.Interface.People;
using Encore.DataContainers.Communications;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for patients and what belongs to them: insurance policies, photo, notification flag,
    /// reminders, notes, entity settings and excluded (inactive) days. Reminders and notes belong to the
    /// company of their patient. Ids and dates that are not set (0, DateTime.MinValue) are stored as NULL.
    /// </summary>
    public class PatientDataAccess : IPatientDataAccess
    {
        #region Patients

        /// <summary>
        /// AssociatedPerson and DmeOffice are dereferenced without checks, so both must be set. The
        /// primary clinician, sleep doctor and PCP are stored by their associated person's id and
        /// the sleep lab by its own id, each as NULL when absent. A PreferredContactMethod of 0 is
        /// stored as NULL.
        /// </summary>
        public void InsertPatient(Patient patient, int companyId)
        {
            patient.PatientID = Database.Insert("INSERT INTO Patient (PersonId, CompanyId, DmeOfficeId, CompanyPatientId, Active, BirthDate, Gender, MaritalStatus, Comments, SetupDate, " +
                "GovIssuedId, StartOfDayHour, BestTimeToContact, PreferredContactMethod, PrimaryClinicianId, SleepDocId, PcpId, SleepLabId) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17)",
                patient.AssociatedPerson.Id, companyId, patient.DmeOffice.Id, patient.CompanyPatientId, patient.Active, Date(patient.BirthDate),
                patient.Gender, patient.MaritalStatus, patient.Comments, Date(patient.SetupDate), patient.PatientGovIssuedId, patient.StartOfDayHour,
                patient.BestTimeToContact, patient.PreferredContactMethod == 0 ? null : (object)patient.PreferredContactMethod,
                Id(patient.PrimaryClinician == null ? 0 : patient.PrimaryClinician.AssociatedPerson.Id),
                Id(patient.SleepDoc == null ? 0 : patient.SleepDoc.AssociatedPerson.Id),
                Id(patient.Pcp == null ? 0 : patient.Pcp.AssociatedPerson.Id),
                Id(patient.SleepLab == null ? 0 : patient.SleepLab.Id));
            // Policies need the new PatientID, so they are inserted only after the patient row.
            InsertPolicy(patient.PatientID, 1, patient.FirstPolicy);
            InsertPolicy(patient.PatientID, 2, patient.SecondPolicy);
        }

        private static void InsertPolicy(int patientId, int rank, InsurancePolicy policy)
        {
            if (policy != null)
            {
                // A provider id of 0 is stored as NULL; InsurancePlan itself must not be null.
                Database.Execute("INSERT INTO InsurancePolicy (PatientId, Rank, ProviderId, GroupId, HolderName, PolicyId, RelationshipToHolder) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    patientId, rank, Id(policy.InsurancePlan.ProviderId), policy.GroupId, policy.HolderName, policy.PolicyId, policy.RelationshipToHolder);
            }
        }

        public void SetPatientPhoto(int patientId, byte[] photo)
        {
            // The photo binds to @p1 and the id to @p0, following the argument order rather than
            // the order in the SQL.
            Database.Execute("UPDATE Patient SET Photo = @p1 WHERE Id = @p0", patientId, photo);
        }

        public int GetPatientIDByGuid(Guid personGuid)
        {
            // Finds the patient through the GUID of the patient's person record; returns 0 when
            // there is none.
            object id = Database.Scalar("SELECT pa.Id FROM Patient pa JOIN Person p ON p.Id = pa.PersonId WHERE p.Guid = @p0", personGuid);
            return id == null ? 0 : Convert.ToInt32(id);
        }

        public int GetPatientCompanyId(int patientId)
        {
            object companyId = Database.Scalar("SELECT CompanyId FROM Patient WHERE Id = @p0", patientId);
            return companyId == null ? 0 : Convert.ToInt32(companyId);
        }

        public void SetCMSAchievedNotificationRequiredFlag(int personId)
        {
            // Keyed by the person id, not the patient id.
            Database.Execute("UPDATE Patient SET CMSAchievedNotificationRequired = 1 WHERE PersonId = @p0", personId);
        }

        #endregion

        #region Reminders and Notes

        public void InsertReminder(Reminder reminder, string userName)
        {
            // Assigns a GUID when none is set; the caller's reminder object keeps it.
            if (reminder.ReminderGUID == Guid.Empty)
            {
                reminder.ReminderGUID = Guid.NewGuid();
            }
            // reminder.Patient must be set. A CreatedById of 0 or less and unset creation,
            // completion and update dates are stored as NULL, while DueDate is passed as it is.
            Database.Execute("INSERT INTO Reminder (Guid, PatientId, ReminderText, CreationDate, DueDate, Completed, CompletedDate, DurationType, Increment, CreatedById, Deleted, LastUpdate, CreatedBy) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                reminder.ReminderGUID, reminder.Patient.PatientID, reminder.ReminderText, Date(reminder.CreationDate), reminder.DueDate, reminder.Completed,
                Date(reminder.CompletedDate), reminder.DurationType, reminder.Increment, Id(reminder.CreatedById), reminder.Deleted,
                Date(reminder.LastUpdateTime), userName);
        }

        public bool ReminderExists(int companyId, Guid reminderGuid)
        {
            // Scoped by company through the owning patient, so a GUID belonging to another
            // company's patient gives false.
            return Database.Scalar("SELECT 1 FROM Reminder r JOIN Patient pa ON pa.Id = r.PatientId WHERE pa.CompanyId = @p0 AND r.Guid = @p1",
                companyId, reminderGuid) != null;
        }

        public bool NoteExists(int companyId, Guid noteGuid)
        {
            return Database.Scalar("SELECT 1 FROM Note n JOIN Patient pa ON pa.Id = n.PatientId WHERE pa.CompanyId = @p0 AND n.Guid = @p1",
                companyId, noteGuid) != null;
        }

        #endregion

        #region Settings and Excluded Days

        public void SaveEntitySettings(EntitySettings entitySettings)
        {
            foreach (EntitySetting setting in entitySettings)
            {
                // INSERT OR REPLACE overwrites a row that conflicts on a unique key instead of
                // failing. The value is written with the invariant culture, so 1.5 becomes "1.5"
                // under any locale.
                Database.Execute("INSERT OR REPLACE INTO EntitySetting (HierarchyLevel, EntityId, DefinitionId, Value) VALUES (@p0, @p1, @p2, @p3)",
                    setting.HierarchyLevel, setting.EntityId, setting.Definition.Id, Convert.ToString(setting.Value, CultureInfo.InvariantCulture));
            }
        }

        public void ExcludeDay(int patientId, DateTime day)
        {
            // day.Date drops the time, so 08:00 and 17:00 on the same day store the same value;
            // INSERT OR IGNORE skips a row that conflicts on a unique key instead of failing.
            Database.Execute("INSERT OR IGNORE INTO ExcludedDay (PatientId, Day) VALUES (@p0, @p1)", patientId, day.Date);
        }

        #endregion

        #region Values

        private static object Id(int id)
        {
            // Zero and negative ids both become NULL.
            return id > 0 ? (object)id : null;
        }

        private static object Date(DateTime date)
        {
            return date == DateTime.MinValue ? null : (object)date;
        }

        #endregion
    }
}
