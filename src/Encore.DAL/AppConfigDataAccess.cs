/*
 * Writes and looks up a company's configuration list entries through the Database helper. Insert
 * methods fill in a missing Guid on the passed object before writing and store the returned row id
 * back on it, so the caller sees the stored identity. Remove methods only clear the Active flag.
 * GetListTypeGuidByExternalId picks the table and filter for a list type, then reads back the Guid
 * and Id of the entry with the given external id.
 */
using System;
using Encore.DAL.Interface.Administration;
using Encore.DataContainers;
using Encore.DataContainers.ConfigurationData;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for a company's configuration lists: physicians, insurance providers, equipment and the external ids of
    /// list entries.
    /// </summary>
    public class AppConfigDataAccess : IAppConfigDataAccess
    {
        public void InsertPhysician(Physician physician)
        {
            // The row is keyed by the associated person's id and has no Guid of its own; the
            // physician lookup by external id takes Guid and Id from the Person row.
            // AssociatedPerson and GroupPractice are dereferenced without a check, so both must be
            // set.
            Database.Execute("INSERT INTO Physician (PersonId, GroupPracticeId, HospitalAffiliation, SpecialtyId, UniquePhysicianId, ExternalId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                physician.AssociatedPerson.Id, physician.GroupPractice.Id, physician.HospitalAffiliation, physician.PhysicianSpecialtyID,
                physician.UniquePhysicianId, physician.ExternalId);
        }

        public void RemovePhysician(int personId)
        {
            // This is a soft delete: the row stays and only Active drops to 0, and the external-id
            // lookup below does not filter on Active.
            Database.Execute("UPDATE Physician SET Active = 0 WHERE PersonId = @p0", personId);
        }

        public void InsertInsuranceProvider(InsurancePlan insurancePlan, int companyId)
        {
            // The Guid is settled before the insert because the contact methods written afterwards
            // are stored under it.
            if (insurancePlan.InsurancePlanGuid == Guid.Empty)
            {
                insurancePlan.InsurancePlanGuid = Guid.NewGuid();
            }
            // ProviderId receives the value Database.Insert returns for the new row. Address is
            // read field by field, so it must not be null.
            insurancePlan.ProviderId = Database.Insert("INSERT INTO InsuranceProvider (Guid, CompanyId, PlanName, ProviderName, ContactName, Street1, Street2, City, State, PostalCode, Country, ExternalId, LastUpdate) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                insurancePlan.InsurancePlanGuid, companyId, insurancePlan.Name, insurancePlan.ProviderName, insurancePlan.ContactName,
                insurancePlan.Address.Street1, insurancePlan.Address.Street2, insurancePlan.Address.City, insurancePlan.Address.State,
                insurancePlan.Address.PostalCode, insurancePlan.Address.Country, insurancePlan.ExternalId, insurancePlan.LastUpdateTime);
            ContactMethods.Insert(insurancePlan.InsurancePlanGuid, insurancePlan.ContactMethods);
        }

        public void RemoveInsuranceProvider(int providerId)
        {
            Database.Execute("UPDATE InsuranceProvider SET Active = 0 WHERE Id = @p0", providerId);
        }

        public void InsertEquipment(EquipmentData equipment, int companyId)
        {
            if (equipment.EquipmentGuid == Guid.Empty)
            {
                equipment.EquipmentGuid = Guid.NewGuid();
            }
            // LastUpdate is stamped with the current UTC time, not with a value from the object.
            equipment.ID = Database.Insert("INSERT INTO Equipment (Guid, CompanyId, EquipmentType, Description, ExternalId, Deleted, LastUpdate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                equipment.EquipmentGuid, companyId, equipment.Type, equipment.Description, equipment.ExternalId, equipment.Deleted, DateTime.UtcNow);
        }

        /// <summary>
        /// The text ends at the equipment type filter; each equipment case appends the numeric
        /// value of its EquipmentType.
        /// </summary>
        private const string EquipmentSql = "SELECT Guid, Id FROM Equipment WHERE CompanyId = @p0 AND ExternalId = @p1 AND EquipmentType = ";

        public Guid GetListTypeGuidByExternalId(int listType, string externalId, int companyId, out int id)
        {
            string sql;
            // Only the eight list types below have external ids; any other value throws
            // ArgumentOutOfRangeException before a query runs.
            switch ((ListTypes)listType)
            {
                case ListTypes.Physician:
                    sql = "SELECT p.Guid, p.Id FROM Physician ph JOIN Person p ON p.Id = ph.PersonId WHERE p.CompanyId = @p0 AND ph.ExternalId = @p1";
                    break;
                case ListTypes.InsuranceProvider:
                    sql = "SELECT Guid, Id FROM InsuranceProvider WHERE CompanyId = @p0 AND ExternalId = @p1";
                    break;
                case ListTypes.SleepLab:
                    sql = "SELECT Guid, Id FROM Office WHERE CompanyId = @p0 AND ExternalId = @p1 AND OfficeType = " + (int)OfficeTypes.SleepLab;
                    break;
                case ListTypes.ContactReason:
                case ListTypes.ContactType:
                    // Contact reasons and contact types share one table and are told apart by
                    // ListType, which holds the list type number itself.
                    sql = "SELECT Guid, Id FROM ContactListItem WHERE CompanyId = @p0 AND ExternalId = @p1 AND ListType = " + listType;
                    break;
                case ListTypes.Mask:
                    sql = EquipmentSql + (int)EquipmentType.Mask;
                    break;
                case ListTypes.Humidifier:
                    sql = EquipmentSql + (int)EquipmentType.Humidifier;
                    break;
                case ListTypes.Accessories:
                    sql = EquipmentSql + (int)EquipmentType.Accessories;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("listType", "No external ids are kept for list type " + listType);
            }

            // With no matching row the result is Guid.Empty and id 0. With several rows, each one
            // overwrites the previous values, so the last row read wins.
            id = 0;
            Guid guid = Guid.Empty;
            foreach (Tuple<Guid, int> entry in Database.Query(sql, reader => Tuple.Create(reader.GetGuid(0), reader.GetInt32(1)), companyId, externalId))
            {
                guid = entry.Item1;
                id = entry.Item2;
            }
            return guid;
        }
    }
}
