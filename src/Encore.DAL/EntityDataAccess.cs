/*
 * Fills lists the caller supplies with a company's offices, sleep labs, physicians, insurance
 * providers, equipment, users and patients, as EDI list items. Each method appends to the list it
 * is given and does not clear it first. Sleep labs, physicians, insurance providers and equipment
 * each have two overloads that share one SQL string and one generic fill helper: the plain item
 * gets the common columns, and the item with a 2 in its name adds trailing ones such as
 * LastUpdate. The user-type lists all go through QueryUsers, which extends one base query with an
 * optional role test and office filter, numbering the extra parameters through InList.
 */
using System;
using System.Collections.Generic;
using Encore.DAL.Interface.Entity;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.BusinessUnits;
using Encore.EDI.DataContainers.Types.Insurance;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Prescription;
using Microsoft.Data.Sqlite;

namespace Encore.DAL
{
    /// <summary>
    /// Reads the lists of a company's stored entities; removed (inactive) ones are listed with Active false.
    /// </summary>
    public class EntityDataAccess : IEntityDataAccess
    {
        #region Offices

        public void GetOfficeList(int companyId, List<OfficeListItem> officeList, EncoreListItemSerializationVersion serializationVersion)
        {
            // Only Dealer and SleepLab offices are read. A stored SleepLab maps to the EDI
            // SleepLab, and every other row read, which the filter limits to Dealer, maps to
            // Dealer.
            officeList.AddRange(Database.Query("SELECT Guid, Name, OfficeType, ExternalId, Active FROM Office WHERE CompanyId = @p0 AND OfficeType IN (@p1, @p2) ORDER BY Id",
                reader => new OfficeListItem
                {
                    OfficeGuid = reader.GetGuid(0),
                    Name = reader.GetString(1),
                    OfficeType = (OfficeTypes)reader.GetInt32(2) == OfficeTypes.SleepLab ? OfficeType.SleepLab : OfficeType.Dealer,
                    ExternalId = Text(reader, 3),
                    Active = reader.GetBoolean(4)
                }, companyId, OfficeTypes.Dealer, OfficeTypes.SleepLab));
        }

        /// <summary>
        /// FillSleepLab reads ordinals 0 to 3. TimeZoneId and LastUpdate (4 and 5) are read only by
        /// the SleepLabListItem2 overload.
        /// </summary>
        private const string SleepLabSql = "SELECT Guid, Name, ExternalId, Active, TimeZoneId, LastUpdate FROM Office WHERE CompanyId = @p0 AND OfficeType = @p1 ORDER BY Id";

        public void GetSleepLabList(int companyId, List<SleepLabListItem> sleepLabList)
        {
            sleepLabList.AddRange(Database.Query(SleepLabSql, reader => FillSleepLab(new SleepLabListItem(), reader), companyId, OfficeTypes.SleepLab));
        }

        public void GetSleepLabList(int companyId, List<SleepLabListItem2> sleepLabList, EncoreListItemSerializationVersion serializationVersion)
        {
            sleepLabList.AddRange(Database.Query(SleepLabSql, reader =>
            {
                SleepLabListItem2 item = FillSleepLab(new SleepLabListItem2(), reader);
                // TimeZoneId is read as an integer and must not be NULL. LastUpdate may be NULL
                // and then becomes DateTime.MinValue.
                item.TimeZone = reader.GetInt32(4);
                item.LastUpdate = Date(reader, 5);
                return item;
            }, companyId, OfficeTypes.SleepLab));
        }

        private static T FillSleepLab<T>(T item, SqliteDataReader reader) where T : SleepLabListItem
        {
            item.SleepLabGuid = reader.GetGuid(0);
            item.Name = reader.GetString(1);
            item.ExternalId = Text(reader, 2);
            item.Active = reader.GetBoolean(3);
            return item;
        }

        #endregion

        #region Physicians

        /// <summary>
        /// The inner joins list only physicians that have both a Person row and a group-practice
        /// Office row. The second overload fills GroupPractice with that office's name.
        /// </summary>
        private const string PhysicianSql = "SELECT p.Guid, p.FirstName, p.LastName, ph.ExternalId, ph.Active, o.Name, p.LastUpdate FROM Physician ph " +
            "JOIN Person p ON p.Id = ph.PersonId JOIN Office o ON o.Id = ph.GroupPracticeId WHERE p.CompanyId = @p0 ORDER BY p.Id";

        public void GetPhysicianList(int companyId, List<PhysicianListItem> physicianList)
        {
            physicianList.AddRange(Database.Query(PhysicianSql, reader => FillPhysician(new PhysicianListItem(), reader), companyId));
        }

        public void GetPhysicianList(int companyId, List<PhysicianListItem2> physicianList, EncoreListItemSerializationVersion serializationVersion)
        {
            physicianList.AddRange(Database.Query(PhysicianSql, reader =>
            {
                PhysicianListItem2 item = FillPhysician(new PhysicianListItem2(), reader);
                item.GroupPractice = reader.GetString(5);
                item.LastUpdate = Date(reader, 6);
                return item;
            }, companyId));
        }

        private static T FillPhysician<T>(T item, SqliteDataReader reader) where T : PhysicianListItem
        {
            item.PhysicianGuid = reader.GetGuid(0);
            item.FirstName = Text(reader, 1);
            item.LastName = Text(reader, 2);
            item.ExternalId = Text(reader, 3);
            item.Active = reader.GetBoolean(4);
            return item;
        }

        #endregion

        #region Insurance Providers

        private const string InsuranceProviderSql = "SELECT Guid, ProviderName, ExternalId, Active, PlanName, LastUpdate FROM InsuranceProvider WHERE CompanyId = @p0 ORDER BY Id";

        public void GetInsuranceProviderList(int companyId, List<InsuranceProviderListItem> insuranceProviderList)
        {
            insuranceProviderList.AddRange(Database.Query(InsuranceProviderSql, reader => FillInsuranceProvider(new InsuranceProviderListItem(), reader), companyId));
        }

        public void GetInsuranceProviderList(int companyId, List<InsuranceProviderListItem2> insuranceProviderList, EncoreListItemSerializationVersion serializationVersion)
        {
            insuranceProviderList.AddRange(Database.Query(InsuranceProviderSql, reader =>
            {
                InsuranceProviderListItem2 item = FillInsuranceProvider(new InsuranceProviderListItem2(), reader);
                // PlanName is read with GetString and no NULL check, so the column must hold a
                // value; ExternalId may be NULL.
                item.PlanName = reader.GetString(4);
                item.LastUpdate = Date(reader, 5);
                return item;
            }, companyId));
        }

        private static T FillInsuranceProvider<T>(T item, SqliteDataReader reader) where T : InsuranceProviderListItem
        {
            item.InsuranceProviderGuid = reader.GetGuid(0);
            item.Name = reader.GetString(1);
            item.ExternalId = Text(reader, 2);
            item.Active = reader.GetBoolean(3);
            return item;
        }

        #endregion

        #region Equipment

        // Encore.DataContainers.EquipmentType and the EDI EquipmentType share the values of Mask, Humidifier and Accessories.
        private const string EquipmentSql = "SELECT Guid, Description, EquipmentType, ExternalId, Deleted, LastUpdate FROM Equipment WHERE CompanyId = @p0 ORDER BY Id";

        public void GetEquipmentList(int companyId, List<EquipmentListItem> equipmentList)
        {
            equipmentList.AddRange(Database.Query(EquipmentSql, reader => FillEquipment(new EquipmentListItem(), reader), companyId));
        }

        public void GetEquipmentList(int companyId, List<EquipmentListItem2> equipmentList, EncoreListItemSerializationVersion serializationVersion)
        {
            equipmentList.AddRange(Database.Query(EquipmentSql, reader =>
            {
                EquipmentListItem2 item = FillEquipment(new EquipmentListItem2(), reader);
                item.LastUpdate = Date(reader, 5);
                return item;
            }, companyId));
        }

        private static T FillEquipment<T>(T item, SqliteDataReader reader) where T : EquipmentListItem
        {
            item.EquipmentGuid = reader.GetGuid(0);
            item.Description = reader.GetString(1);
            item.EquipmentType = (Encore.EDI.DataContainers.EquipmentType)reader.GetInt32(2);
            item.ExternalId = Text(reader, 3);
            // Equipment carries Deleted instead of Active, and it is copied straight from the row.
            item.Deleted = reader.GetBoolean(4);
            return item;
        }

        #endregion

        #region Users and Patients

        /// <summary>
        /// The office join is a LEFT join, so a user with no office is still listed, with
        /// OfficeGuid Guid.Empty. Any office filter drops such users, because NULL matches no GUID
        /// in an IN list. There is no ORDER BY here: QueryUsers appends it after any filters.
        /// </summary>
        private const string UserSql = "SELECT p.Guid, u.UserName, p.FirstName, p.LastName, o.Guid, u.ExternalId, u.Active FROM UserAccount u " +
            "JOIN Person p ON p.Id = u.PersonId LEFT JOIN Office o ON o.Id = p.OfficeId WHERE p.CompanyId = @p0";

        public void GetClinicianList(int companyId, List<ClinicianListItem> clinicianList, EncoreListItemSerializationVersion serializationVersion)
        {
            // A null office list means no office filter, so every clinician of the company is
            // listed.
            GetClinicianList(companyId, null, clinicianList, serializationVersion);
        }

        public void GetClinicianList(int companyId, List<Guid> officeGuids, List<ClinicianListItem> clinicianList, EncoreListItemSerializationVersion serializationVersion)
        {
            clinicianList.AddRange(QueryUsers(companyId, EncoreRoleType.Clinician, officeGuids, reader => new ClinicianListItem { ClinicianGuid = reader.GetGuid(0) }));
        }

        /// <summary>
        /// Both joins are inner joins, so only patients with a Person row and a DME office row are
        /// listed. That is why OfficeGuid is read without a NULL check.
        /// </summary>
        private const string PatientSql = "SELECT p.Guid, p.FirstName, p.LastName, pa.CompanyPatientId, o.Guid, pa.Active FROM Patient pa " +
            "JOIN Person p ON p.Id = pa.PersonId JOIN Office o ON o.Id = pa.DmeOfficeId WHERE pa.CompanyId = @p0";

        public void GetPatientList(int companyId, List<PatientListItem> patientList, EncoreListItemSerializationVersion serializationVersion)
        {
            GetPatientList(companyId, null, patientList, serializationVersion);
        }

        public void GetPatientList(int companyId, List<Guid> officeGuids, List<PatientListItem> patientList, EncoreListItemSerializationVersion serializationVersion)
        {
            // The company id takes @p0, and InList appends each office GUID after it.
            List<object> args = new List<object> { companyId };
            string sql = PatientSql;
            if (officeGuids != null)
            {
                // Filters must come before ORDER BY, which is why the ordering is added only after
                // this step.
                sql += " AND o.Guid IN (" + InList(args, officeGuids) + ")";
            }

            patientList.AddRange(Database.Query(sql + " ORDER BY pa.Id", reader => new PatientListItem
            {
                PatientGuid = reader.GetGuid(0),
                FirstName = Text(reader, 1),
                LastName = Text(reader, 2),
                FacilityPatientId = Text(reader, 3),
                OfficeGuid = reader.GetGuid(4),
                Active = reader.GetBoolean(5)
            }, args.ToArray()));
        }

        public void GetUserList(int companyId, List<UserListItem> userList, EncoreListItemSerializationVersion serializationVersion)
        {
            // With no role there is no UserRole test, so every user account of the company is
            // listed.
            userList.AddRange(QueryUsers(companyId, null, null, reader => new UserListItem { UserGuid = reader.GetGuid(0) }));
        }

        public void GetClinicalAssistantList(int companyId, List<ClinicalAssistantListItem> clinicalAssistantList, EncoreListItemSerializationVersion serializationVersion)
        {
            clinicalAssistantList.AddRange(QueryUsers(companyId, EncoreRoleType.ClinicalAssistant, null,
                reader => new ClinicalAssistantListItem { ClinicalAssistantGuid = reader.GetGuid(0) }));
        }

        /// <summary>
        /// Lists the company's user accounts, only those with the role when one is given and only those of the
        /// offices when a list is given.
        /// </summary>
        private static List<T> QueryUsers<T>(int companyId, EncoreRoleType? role, List<Guid> officeGuids, Func<SqliteDataReader, T> create) where T : UserAccountListItem
        {
            List<object> args = new List<object> { companyId };
            string sql = UserSql;
            // The role, when given, takes @p1, so office GUIDs added later start at @p2. Without a
            // role they start at @p1.
            if (role != null)
            {
                // EXISTS lists each account once, even when the person holds the role in several
                // UserRole rows.
                sql += " AND EXISTS (SELECT 1 FROM UserRole r WHERE r.PersonId = u.PersonId AND r.RoleType = @p1)";
                args.Add(role.Value);
            }
            if (officeGuids != null)
            {
                sql += " AND o.Guid IN (" + InList(args, officeGuids) + ")";
            }

            return Database.Query(sql + " ORDER BY p.Id", reader =>
            {
                // create sets only the GUID field specific to its type. The shared account fields
                // are filled here, so each caller passes a one-line factory.
                T item = create(reader);
                item.Username = reader.GetString(1);
                item.FirstName = Text(reader, 2);
                item.LastName = Text(reader, 3);
                item.OfficeGuid = reader.IsDBNull(4) ? Guid.Empty : reader.GetGuid(4);
                item.ExternalId = Text(reader, 5);
                item.Active = reader.GetBoolean(6);
                return item;
            }, args.ToArray());
        }

        /// <summary>
        /// Adds the values to the parameters and returns their names, comma separated.
        /// </summary>
        private static string InList(List<object> args, IEnumerable<Guid> values)
        {
            // Example: when args holds only the company id and there are two GUIDs, this returns
            // "@p1, @p2" and leaves three arguments, so each name matches its value's position.
            List<string> names = new List<string>();
            foreach (Guid value in values)
            {
                names.Add("@p" + args.Count);
                args.Add(value);
            }
            return string.Join(", ", names);
        }

        #endregion

        #region Readers

        private static string Text(SqliteDataReader reader, int ordinal)
        {
            // NULL becomes null; used for optional text such as ExternalId and names.
            return reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);
        }

        private static DateTime Date(SqliteDataReader reader, int ordinal)
        {
            // NULL dates become DateTime.MinValue instead of failing the read.
            return reader.IsDBNull(ordinal) ? DateTime.MinValue : reader.GetDateTime(ordinal);
        }

        #endregion
    }
}
