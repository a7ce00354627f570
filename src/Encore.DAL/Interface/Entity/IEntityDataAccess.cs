/*
 * Declares look-ups of a company's stored entity lists. Every method returns void and fills a list
 * that the caller creates and passes in, so results arrive only through that list. Sleep labs,
 * physicians, insurance providers and equipment each have two overloads: one takes an older item
 * type and no serialization version, the other takes the matching ...2 item type together with an
 * EncoreListItemSerializationVersion. Offices, users and clinical assistants have one overload,
 * which takes the version. Clinicians and patients have two overloads, both versioned; the second
 * also takes a list of office GUIDs.
 */
using System;
using System.Collections.Generic;

using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.BusinessUnits;
using Encore.EDI.DataContainers.Types.Insurance;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Prescription;

namespace Encore.DAL.Interface.Entity
{
    /// <summary>
    /// Data access for the lists of stored entities (offices, sleep labs, physicians, insurance providers,
    /// equipment, clinicians, patients, users, clinical assistants). Each method fills the given list.
    /// </summary>
    public interface IEntityDataAccess
    {
        void GetOfficeList(int companyId, List<OfficeListItem> officeList, EncoreListItemSerializationVersion serializationVersion);

        void GetSleepLabList(int companyId, List<SleepLabListItem> sleepLabList);

        void GetSleepLabList(int companyId, List<SleepLabListItem2> sleepLabList, EncoreListItemSerializationVersion serializationVersion);

        void GetPhysicianList(int companyId, List<PhysicianListItem> physicianList);

        void GetPhysicianList(int companyId, List<PhysicianListItem2> physicianList, EncoreListItemSerializationVersion serializationVersion);

        void GetInsuranceProviderList(int companyId, List<InsuranceProviderListItem> insuranceProviderList);

        void GetInsuranceProviderList(int companyId, List<InsuranceProviderListItem2> insuranceProviderList, EncoreListItemSerializationVersion serializationVersion);

        void GetEquipmentList(int companyId, List<EquipmentListItem> equipmentList);

        void GetEquipmentList(int companyId, List<EquipmentListItem2> equipmentList, EncoreListItemSerializationVersion serializationVersion);

        void GetClinicianList(int companyId, List<ClinicianListItem> clinicianList, EncoreListItemSerializationVersion serializationVersion);

        /// <summary>
        /// Same item type and version as the overload above, with the office GUIDs as an extra list
        /// argument.
        /// </summary>
        void GetClinicianList(int companyId, List<Guid> officeGuids, List<ClinicianListItem> clinicianList, EncoreListItemSerializationVersion serializationVersion);

        void GetPatientList(int companyId, List<PatientListItem> patientList, EncoreListItemSerializationVersion serializationVersion);

        void GetPatientList(int companyId, List<Guid> officeGuids, List<PatientListItem> patientList, EncoreListItemSerializationVersion serializationVersion);

        void GetUserList(int companyId, List<UserListItem> userList, EncoreListItemSerializationVersion serializationVersion);

        void GetClinicalAssistantList(int companyId, List<ClinicalAssistantListItem> clinicalAssistantList, EncoreListItemSerializationVersion serializationVersion);
    }
}
