/*!
* \file     EntityFacade.cs
* \brief    L3 class for entity list.
*/
using System;
using System.Collections.Generic;

using Encore.Logger;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.BusinessUnits;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Insurance;
using Encore.EDI.DataContainers.Types.Prescription;
using Encore.DI;
using Encore.DAL.Interface.Entity;

namespace Encore.BL.Entity
{
    /// <summary>
    /// EntityFacade handles the Business Logic operations for Entities (Offices, Physicians, Patients, etc).
    /// </summary>
    public class EntityFacade
    {
        #region Member Variables

        /// <summary>
        /// Data access object that every list method here delegates to. It is set once in the
        /// constructor and never reassigned, so each facade keeps the instance it resolved when it
        /// was created.
        /// </summary>
        private IEntityDataAccess _eda;

        #endregion

        #region Construction / Dispose

        /// <summary>
        /// The constructor is private, so instances come only from Factory. Each construction
        /// performs its own container lookup.
        /// </summary>
        private EntityFacade()
        {
            // The object is looked up by its registered string key. If the registered object does
            // not implement IEntityDataAccess, the explicit cast throws InvalidCastException, and
            // the facade is never built.
            _eda = (IEntityDataAccess)DIContext.GetObject("EntityDataAccess");
        }

        /// <summary>
        /// Each call builds a new facade, with no caching, and so makes a fresh container lookup.
        /// </summary>
        public static EntityFacade Factory()
        {
            return new EntityFacade();
        }

        #endregion

        #region Entity List

        /// <summary>
        /// Gets all entities of an entityType
        /// </summary>
        /// <param name="entityType">The available entity type</param>
        /// <param name="entityList">A list of Entities</param>
        /// <returns>void</returns>
        public void GetEntityList(int companyId, EntityType entityType, object entityList, EncoreListItemSerializationVersion serializationVersion)
        {
            // The method returns nothing. The caller passes an empty list typed as object, and the
            // data access layer fills it in place. entityList must be a List of the item type
            // matching entityType. For example, Office needs List<OfficeListItem>, and any other
            // list throws InvalidCastException at the cast. A null entityList passes the cast and
            // is handed on as null.
            switch (entityType)
            {
                case EntityType.Office:
                    {
                        List<OfficeListItem> officeList = (List<OfficeListItem>)entityList;
                        // Office, Clinician, Patient, User and ClinicalAssistant forward
                        // serializationVersion.
                        _eda.GetOfficeList(companyId, officeList, serializationVersion);
                        break;
                    }
                case EntityType.SleepLab:
                    {
                        List<SleepLabListItem> sleepLabList = (List<SleepLabListItem>)entityList;
                        // In this method, SleepLab, Physician, Insurance and Equipment call
                        // overloads without serializationVersion and use the original item types.
                        // Only GetEntityList2 sends the version for these four types.
                        _eda.GetSleepLabList(companyId, sleepLabList);
                        break;
                    }
                case EntityType.Physician:
                    {
                        List<PhysicianListItem> physicianList = (List<PhysicianListItem>)entityList;
                        _eda.GetPhysicianList(companyId, physicianList);
                        break;
                    }
                case EntityType.Insurance:
                    {
                        List<InsuranceProviderListItem> insuranceProviderList = (List<InsuranceProviderListItem>)entityList;
                        _eda.GetInsuranceProviderList(companyId, insuranceProviderList);
                        break;
                    }
                case EntityType.Equipment:
                    {
                        List<EquipmentListItem> EquipmentList = (List<EquipmentListItem>)entityList;
                        _eda.GetEquipmentList(companyId, EquipmentList);
                        break;
                    }
                case EntityType.Clinician:
                    {
                        List<ClinicianListItem> clinicianList = (List<ClinicianListItem>)entityList;
                        _eda.GetClinicianList(companyId, clinicianList, serializationVersion);
                        break;
                    }
                case EntityType.Patient:
                    {
                        List<PatientListItem> patientList = (List<PatientListItem>)entityList;
                        _eda.GetPatientList(companyId, patientList, serializationVersion);
                        break;
                    }
                case EntityType.User:
                    {
                        List<UserListItem> userList = (List<UserListItem>)entityList;
                        _eda.GetUserList(companyId, userList, serializationVersion);
                        break;
                    }
                case EntityType.ClinicalAssistant:
                    {
                        List<ClinicalAssistantListItem> clinicalAssistantList = (List<ClinicalAssistantListItem>)entityList;
                        _eda.GetClinicalAssistantList(companyId, clinicalAssistantList, serializationVersion);
                        break;
                    }
                default:
                    {
                        // Entity types not listed here fall through silently. The caller's list
                        // stays as passed, with no error raised.
                        break;
                    }
            }            
        }

        /// <summary>
        /// The dispatch matches GetEntityList, except for the SleepLab, Physician, Insurance and
        /// Equipment cases. Those expect the ListItem2 item types and forward serializationVersion.
        /// The other five cases are identical to GetEntityList.
        /// </summary>
        public void GetEntityList2(int companyId, EntityType entityType, object entityList, EncoreListItemSerializationVersion serializationVersion)
        {
            switch (entityType)
            {
                case EntityType.Office:
                    {
                        List<OfficeListItem> officeList = (List<OfficeListItem>)entityList;
                        _eda.GetOfficeList(companyId, officeList, serializationVersion);
                        break;
                    }
                case EntityType.SleepLab:
                    {
                        // The list must be a List<SleepLabListItem2>. Passing the
                        // List<SleepLabListItem> that GetEntityList expects throws
                        // InvalidCastException here.
                        List<SleepLabListItem2> sleepLabList = (List<SleepLabListItem2>)entityList;
                        _eda.GetSleepLabList(companyId, sleepLabList, serializationVersion);
                        break;
                    }
                case EntityType.Physician:
                    {
                        List<PhysicianListItem2> physicianList = (List<PhysicianListItem2>)entityList;
                        _eda.GetPhysicianList(companyId, physicianList, serializationVersion);
                        break;
                    }
                case EntityType.Insurance:
                    {
                        List<InsuranceProviderListItem2> InsuranceProviderList = (List<InsuranceProviderListItem2>)entityList;
                        _eda.GetInsuranceProviderList(companyId, InsuranceProviderList, serializationVersion);
                        break;
                    }
                case EntityType.Equipment:
                    {
                        List<EquipmentListItem2> EquipmentList = (List<EquipmentListItem2>)entityList;
                        _eda.GetEquipmentList(companyId, EquipmentList, serializationVersion);
                        break;
                    }
                case EntityType.Clinician:
                    {
                        // Clinician, Patient, User and ClinicalAssistant keep the same item types
                        // as GetEntityList, so one list type works with either method for these
                        // entities.
                        List<ClinicianListItem> clinicianList = (List<ClinicianListItem>)entityList;
                        _eda.GetClinicianList(companyId, clinicianList, serializationVersion);
                        break;
                    }
                case EntityType.Patient:
                    {
                        List<PatientListItem> patientList = (List<PatientListItem>)entityList;
                        _eda.GetPatientList(companyId, patientList, serializationVersion);
                        break;
                    }
                case EntityType.User:
                    {
                        List<UserListItem> userList = (List<UserListItem>)entityList;
                        _eda.GetUserList(companyId, userList, serializationVersion);
                        break;
                    }
                case EntityType.ClinicalAssistant:
                    {
                        List<ClinicalAssistantListItem> clinicalAssistantList = (List<ClinicalAssistantListItem>)entityList;
                        _eda.GetClinicalAssistantList(companyId, clinicalAssistantList, serializationVersion);
                        break;
                    }
                default:
                    {
                        // Unlisted entity types leave the caller's list untouched.
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets all entities of an entityType
        /// </summary>
        /// <param name="entityType">The available entity type</param>
        /// <param name="entityList">A list of Entities</param>
        /// <returns>void</returns>
        public void GetEntityList(int companyId, EntityType entityType, List<Guid> officeGuids, object entityList, EncoreListItemSerializationVersion serializationVersion)
        {
            // This overload narrows the query by officeGuids and handles only Patient and
            // Clinician. There is no default branch, so for any other entityType the method does
            // nothing and the list stays as passed.
            switch (entityType)
            {
                case EntityType.Patient:
                    {
                        List<PatientListItem> patientList = (List<PatientListItem>)entityList;
                        // officeGuids is forwarded unchanged. The data access layer decides how an
                        // empty or null list is treated.
                        _eda.GetPatientList(companyId, officeGuids, patientList, serializationVersion);
                        break;
                    }
                case EntityType.Clinician:
                    {
                        List<ClinicianListItem> clinicianList = (List<ClinicianListItem>)entityList;
                        _eda.GetClinicianList(companyId, officeGuids, clinicianList, serializationVersion);
                        break;
                    }
            }
        }
        #endregion
    }
}
