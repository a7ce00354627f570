using System;
using System.Collections.Generic;
using Encore.DAL.Interface.Entity;
using Encore.DataContainers;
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

        public void GetEquipmentList(int companyId, List<EquipmentListItem> equipmentList)
        {
            throw new NotImplementedException("#5");
        }

        public void GetEquipmentList(int companyId, List<EquipmentListItem2> equipmentList, EncoreListItemSerializationVersion serializationVersion)
        {
            throw new NotImplementedException("#5");
        }

        #endregion

        #region Users and Patients

        public void GetClinicianList(int companyId, List<ClinicianListItem> clinicianList, EncoreListItemSerializationVersion serializationVersion)
        {
            throw new NotImplementedException("#5");
        }

        public void GetClinicianList(int companyId, List<Guid> officeGuids, List<ClinicianListItem> clinicianList, EncoreListItemSerializationVersion serializationVersion)
        {
            throw new NotImplementedException("#5");
        }

        public void GetPatientList(int companyId, List<PatientListItem> patientList, EncoreListItemSerializationVersion serializationVersion)
        {
            throw new NotImplementedException("#5");
        }

        public void GetPatientList(int companyId, List<Guid> officeGuids, List<PatientListItem> patientList, EncoreListItemSerializationVersion serializationVersion)
        {
            throw new NotImplementedException("#5");
        }

        public void GetUserList(int companyId, List<UserListItem> userList, EncoreListItemSerializationVersion serializationVersion)
        {
            throw new NotImplementedException("#5");
        }

        public void GetClinicalAssistantList(int companyId, List<ClinicalAssistantListItem> clinicalAssistantList, EncoreListItemSerializationVersion serializationVersion)
        {
            throw new NotImplementedException("#5");
        }

        #endregion

        #region Readers

        private static string Text(SqliteDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);
        }

        private static DateTime Date(SqliteDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? DateTime.MinValue : reader.GetDateTime(ordinal);
        }

        #endregion
    }
}
