/*
 * Stores and reads office rows through the Database helper, scoping each query by company where a
 * company id is given. InsertOffice writes the office row and then its contact methods keyed by
 * the office GUID, filling the passed object's GUID and Id. GetOfficeByGuid copies a found row's
 * fields back onto the passed office. Look-ups by external id, group-practice name or patient
 * return Guid.Empty, 0 or time-zone id 0 when nothing matches. Removal only clears the Active
 * flag.
 */
using System;
using Encore.DAL.Interface.Administration;
using Encore.DataContainers;
using Encore.DataContainers.BusinessUnits;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for offices of every type (dealers, sleep labs, group practices).
    /// </summary>
    public class OfficeDataAccess : IOfficeDataAccess
    {
        public void InsertOffice(Office office, int companyId)
        {
            // A GUID is created before the insert when the caller left it empty, because the
            // contact methods below are keyed by it.
            if (office.OfficeGuid == Guid.Empty)
            {
                office.OfficeGuid = Guid.NewGuid();
            }
            office.Id = Database.Insert("INSERT INTO Office (Guid, CompanyId, OfficeType, Name, ContactName, Street1, Street2, City, State, PostalCode, Country, TimeZoneId, ToBeRegistered, ExternalId, LastUpdate) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)",
                office.OfficeGuid, companyId, office.Type, office.Name, office.ContactName, office.Address.Street1, office.Address.Street2,
                office.Address.City, office.Address.State, office.Address.PostalCode, office.Address.Country, office.TimeZone.Id,
                office.ToBeRegistered, office.ExternalId, office.LastUpdateTime);
            // This must follow the row insert, and it relies on office.OfficeGuid, which is never
            // empty by this point.
            ContactMethods.Insert(office.OfficeGuid, office.ContactMethods);
        }

        public void GetOfficeByGuid(int companyId, Office office)
        {
            // When no row matches, the passed office is left unchanged; when several rows match,
            // the last one read wins. Address and contact methods are not read.
            foreach (Office found in Database.Query("SELECT Id, OfficeType, Name, ContactName, TimeZoneId, ExternalId FROM Office WHERE CompanyId = @p0 AND Guid = @p1",
                reader => new Office((OfficeTypes)reader.GetInt32(1))
                {
                    Id = reader.GetInt32(0),
                    Name = reader.GetString(2),
                    ContactName = reader.IsDBNull(3) ? null : reader.GetString(3),
                    TimeZone = new EncoreTimeZone { Id = reader.GetInt32(4), TimeZoneOffset = reader.GetInt32(4) },
                    ExternalId = reader.IsDBNull(5) ? null : reader.GetString(5)
                }, companyId, office.OfficeGuid))
            {
                office.Id = found.Id;
                office.Type = found.Type;
                office.Name = found.Name;
                office.ContactName = found.ContactName;
                office.TimeZone = found.TimeZone;
                office.ExternalId = found.ExternalId;
            }
        }

        public Guid GetOfficeGuidByExternalID(string externalId, OfficeTypes officeType, int companyId)
        {
            object guid = Database.Scalar("SELECT Guid FROM Office WHERE CompanyId = @p0 AND OfficeType = @p1 AND ExternalId = @p2",
                companyId, officeType, externalId);
            // The Guid column is read as a string and parsed; no match gives Guid.Empty.
            return guid == null ? Guid.Empty : new Guid((string)guid);
        }

        public int GetGroupPracticeId(string name, int companyId)
        {
            object id = Database.Scalar("SELECT Id FROM Office WHERE CompanyId = @p0 AND OfficeType = @p1 AND Name = @p2",
                companyId, OfficeTypes.GroupPractice, name);
            return id == null ? 0 : Convert.ToInt32(id);
        }

        public void RemoveOffice(int officeId)
        {
            // Only deactivates the row; the office and its contact methods stay stored.
            Database.Execute("UPDATE Office SET Active = 0 WHERE Id = @p0", officeId);
        }

        public EncoreTimeZone GetTimeZoneByPatient(int patientId)
        {
            // The time zone is that of the patient's DME office; with no such patient or office,
            // the id falls back to 0.
            object timeZoneId = Database.Scalar("SELECT o.TimeZoneId FROM Patient pa JOIN Office o ON o.Id = pa.DmeOfficeId WHERE pa.Id = @p0", patientId);
            int id = timeZoneId == null ? 0 : Convert.ToInt32(timeZoneId);
            return new EncoreTimeZone { Id = id, TimeZoneOffset = id };
        }
    }
}
