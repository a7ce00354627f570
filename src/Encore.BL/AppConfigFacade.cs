using System;
using System.Threading;

using Encore.BulkImport;
using Encore.CoreExceptions;
using Encore.DAL.Interface;
using Encore.DAL.Interface.Administration;
using Encore.DAL.Interface.Interaction;
using Encore.DAL.Interface.People;
using Encore.DataContainers;
using Encore.DataContainers.BusinessUnits;
using Encore.DataContainers.ConfigurationData;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;
using Encore.DataContainers.Security;
using Encore.DI;
using Encore.EDI.DataContainers;

namespace Encore.BL
{
    /// <summary>
    /// AppConfigFacade handles the Business Logic operations for the company configuration: offices, sleep labs,
    /// physicians, insurance providers, external ids, contact reasons and types, and entity settings.
    /// </summary>
    public class AppConfigFacade
    {
        #region Member Variables

        private IAppConfigDataAccess _appConfigDataAccess;
        private IOfficeDataAccess _officeDataAccess;
        private IPersonDataAccess _personDataAccess;
        private IPatientDataAccess _patientDataAccess;
        private IInteractionDataAccess _interactionDataAccess;

        /// <summary>
        /// The company of the calling user.
        /// </summary>
        private static int CompanyId
        {
            get { return ((EncoreIdentity)Thread.CurrentPrincipal.Identity).CompanyId; }
        }

        #endregion

        #region Construction / Dispose

        private AppConfigFacade()
        {
            _appConfigDataAccess = (IAppConfigDataAccess)DIContext.GetObject("AppConfigDataAccess");
            _officeDataAccess = (IOfficeDataAccess)DIContext.GetObject("OfficeDataAccess");
            _personDataAccess = (IPersonDataAccess)DIContext.GetObject("PersonDataAccess");
            _patientDataAccess = (IPatientDataAccess)DIContext.GetObject("PatientDataAccess");
            _interactionDataAccess = (IInteractionDataAccess)DIContext.GetObject("InteractionDataAccess");
        }

        public static AppConfigFacade Factory()
        {
            return new AppConfigFacade();
        }

        #endregion

        #region Offices / Sleep Labs

        /// <summary>
        /// Fills the office whose OfficeGuid is set with the stored office data.
        /// </summary>
        public void GetOfficeByGuid(int companyId, Office office)
        {
            // the GUID may be the external system's own: find the Encore office mapped to it
            Guid mappedGuid = BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(companyId, EntityType.Office, office.OfficeGuid.ToString());
            if (mappedGuid != Guid.Empty)
            {
                office.OfficeGuid = mappedGuid;
            }
            _officeDataAccess.GetOfficeByGuid(companyId, office);
        }

        /// <summary>
        /// Adds a sleep lab.
        /// </summary>
        public void AddSleepLab(Office office)
        {
            _officeDataAccess.InsertOffice(office, CompanyId);
        }

        #endregion

        #region Physicians / Insurance Providers

        /// <summary>
        /// Adds an unregistered physician.
        /// </summary>
        public void AddUnregisteredPhysician(Physician physician)
        {
            int companyId = CompanyId;
            physician.GroupPractice.Id = _officeDataAccess.GetGroupPracticeId(physician.GroupPractice.Name, companyId);
            if (physician.GroupPractice.Id == 0)
            {
                _officeDataAccess.InsertOffice(physician.GroupPractice, companyId);
            }
            _personDataAccess.InsertPerson(physician.AssociatedPerson, companyId);
            _appConfigDataAccess.InsertPhysician(physician);
        }

        /// <summary>
        /// Removes (deactivates) a physician.
        /// </summary>
        public void RemovePhysician(int personId)
        {
            _appConfigDataAccess.RemovePhysician(personId);
        }

        /// <summary>
        /// Adds an insurance provider.
        /// </summary>
        public void AddInsuranceProvider(InsurancePlan insurancePlan)
        {
            _appConfigDataAccess.InsertInsuranceProvider(insurancePlan, CompanyId);
        }

        /// <summary>
        /// Removes (deactivates) an insurance provider.
        /// </summary>
        public void RemoveInsuranceProvider(int providerId)
        {
            _appConfigDataAccess.RemoveInsuranceProvider(providerId);
        }

        #endregion

        #region External IDs / List Types

        /// <summary>
        /// Checks whether an external id exists for the list type.
        /// </summary>
        public bool ExternalIDExists(string externalId, int listType)
        {
            int id;
            return _appConfigDataAccess.GetListTypeGuidByExternalId(listType, externalId, CompanyId, out id) != Guid.Empty;
        }

        /// <summary>
        /// Gets the GUID and id of the list item with the external id.
        /// </summary>
        public Guid GetListTypeGUIDByExternalID(int listType, string externalId, out int id)
        {
            return _appConfigDataAccess.GetListTypeGuidByExternalId(listType, externalId, CompanyId, out id);
        }

        /// <summary>
        /// Gets the GUID and id of the company's list item with the external id.
        /// </summary>
        public Guid GetListTypeGUIDByExternalID(int listType, string externalId, int companyId, ref int id)
        {
            return _appConfigDataAccess.GetListTypeGuidByExternalId(listType, externalId, companyId, out id);
        }

        #endregion

        #region Contact Reasons / Types

        /// <summary>
        /// Gets the id and GUID of the contact reason with the description (0 when none).
        /// </summary>
        public int GetContactReasonByDescription(string description, string userName, int companyId, ref Guid contactReasonGuid)
        {
            return _interactionDataAccess.GetContactListItemId(ListTypes.ContactReason, companyId, description, out contactReasonGuid);
        }

        /// <summary>
        /// Adds a contact reason (a description is required) and returns its id.
        /// </summary>
        public int AddContactReason(ContactReasonData contactReason, string userName, int companyId)
        {
            return AddContactListItem(ListTypes.ContactReason, contactReason, companyId);
        }

        /// <summary>
        /// Gets a contact reason by id.
        /// </summary>
        public ContactReasonData GetContactReason(int contactReasonId, string userName, int companyId)
        {
            return _interactionDataAccess.GetContactListItem<ContactReasonData>(ListTypes.ContactReason, contactReasonId, companyId);
        }

        /// <summary>
        /// Gets the id and GUID of the contact type with the description (0 when none).
        /// </summary>
        public int GetContactTypeByDescription(string description, string userName, int companyId, ref Guid contactTypeGuid)
        {
            return _interactionDataAccess.GetContactListItemId(ListTypes.ContactType, companyId, description, out contactTypeGuid);
        }

        /// <summary>
        /// Adds a contact type (a description is required) and returns its id.
        /// </summary>
        public int AddContactType(ContactTypeData contactType, string userName, int companyId)
        {
            return AddContactListItem(ListTypes.ContactType, contactType, companyId);
        }

        /// <summary>
        /// Gets a contact type by id.
        /// </summary>
        public ContactTypeData GetContactType(int contactTypeId, string userName, int companyId)
        {
            return _interactionDataAccess.GetContactListItem<ContactTypeData>(ListTypes.ContactType, contactTypeId, companyId);
        }

        private int AddContactListItem(ListTypes listType, ContactListItemData item, int companyId)
        {
            if (string.IsNullOrWhiteSpace(item.Description))
            {
                throw new EncoreException("An item of the " + listType + " list needs a description.");
            }
            _interactionDataAccess.InsertContactListItem(listType, item, companyId);
            return item.ID;
        }

        #endregion

        #region Company Data

        /// <summary>
        /// Gets the person id of the clinician with the clinician's person GUID (0 when none) and fills the
        /// clinician's person id and GUID.
        /// </summary>
        public int GetClinicianByGuid(int companyId, ClinicalUser clinician)
        {
            if (clinician == null || clinician.AssociatedPerson.GUID == Guid.Empty)
            {
                return 0;
            }

            // the GUID may be the external system's own: find the Encore person mapped to it
            Guid personGuid = BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(companyId, EntityType.Person, clinician.AssociatedPerson.GUID.ToString());
            if (personGuid == Guid.Empty)
            {
                personGuid = clinician.AssociatedPerson.GUID;
            }
            int personId = _personDataAccess.GetPersonIDByGuid(personGuid);
            if (personId > 0)
            {
                clinician.AssociatedPerson.Id = personId;
                clinician.AssociatedPerson.GUID = personGuid;
            }
            return personId;
        }

        /// <summary>
        /// Checks whether the company has a reminder with the GUID.
        /// </summary>
        public bool CompanyReminderExists(int companyId, Guid reminderGuid)
        {
            return _patientDataAccess.ReminderExists(companyId, reminderGuid);
        }

        /// <summary>
        /// Checks whether the company has a note with the GUID.
        /// </summary>
        public bool CompanyNoteExists(int companyId, Guid noteGuid)
        {
            return _patientDataAccess.NoteExists(companyId, noteGuid);
        }

        /// <summary>
        /// Checks whether the company has an interaction with the GUID.
        /// </summary>
        public bool CompanyInteractionExists(int companyId, Guid interactionGuid)
        {
            return _interactionDataAccess.InteractionExists(companyId, interactionGuid);
        }

        /// <summary>
        /// Saves entity settings.
        /// </summary>
        public void SaveEntitySettings(EntitySettings entitySettings)
        {
            _patientDataAccess.SaveEntitySettings(entitySettings);
        }

        #endregion
    }
}
