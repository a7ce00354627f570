using System;

using Encore.DataContainers;
using Encore.DataContainers.BusinessUnits;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;

namespace Encore.BL
{
    /// <summary>
    /// AppConfigFacade handles the Business Logic operations for the company configuration: offices, sleep labs,
    /// physicians, insurance providers, external ids, contact reasons and types, and entity settings.
    /// </summary>
    public class AppConfigFacade
    {
        #region Construction / Dispose

        private AppConfigFacade()
        {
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
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Adds a sleep lab.
        /// </summary>
        public void AddSleepLab(Office office)
        {
            throw new NotImplementedException("#4");
        }

        #endregion

        #region Physicians / Insurance Providers

        /// <summary>
        /// Adds an unregistered physician.
        /// </summary>
        public void AddUnregisteredPhysician(Physician physician)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Removes (deactivates) a physician.
        /// </summary>
        public void RemovePhysician(int personId)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Adds an insurance provider.
        /// </summary>
        public void AddInsuranceProvider(InsurancePlan insurancePlan)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Removes (deactivates) an insurance provider.
        /// </summary>
        public void RemoveInsuranceProvider(int providerId)
        {
            throw new NotImplementedException("#4");
        }

        #endregion

        #region External IDs / List Types

        /// <summary>
        /// Checks whether an external id exists for the list type.
        /// </summary>
        public bool ExternalIDExists(string externalId, int listType)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Gets the GUID and id of the list item with the external id.
        /// </summary>
        public Guid GetListTypeGUIDByExternalID(int listType, string externalId, out int id)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Gets the GUID and id of the company's list item with the external id.
        /// </summary>
        public Guid GetListTypeGUIDByExternalID(int listType, string externalId, int companyId, ref int id)
        {
            throw new NotImplementedException("#4");
        }

        #endregion

        #region Contact Reasons / Types

        /// <summary>
        /// Gets the id and GUID of the contact reason with the description.
        /// </summary>
        public int GetContactReasonByDescription(string description, string userName, int companyId, ref Guid contactReasonGuid)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Adds a contact reason and returns its id.
        /// </summary>
        public int AddContactReason(ContactReasonData contactReason, string userName, int companyId)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Gets a contact reason by id.
        /// </summary>
        public ContactReasonData GetContactReason(int contactReasonId, string userName, int companyId)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Gets the id and GUID of the contact type with the description.
        /// </summary>
        public int GetContactTypeByDescription(string description, string userName, int companyId, ref Guid contactTypeGuid)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Adds a contact type and returns its id.
        /// </summary>
        public int AddContactType(ContactTypeData contactType, string userName, int companyId)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Gets a contact type by id.
        /// </summary>
        public ContactTypeData GetContactType(int contactTypeId, string userName, int companyId)
        {
            throw new NotImplementedException("#7");
        }

        #endregion

        #region Company Data

        /// <summary>
        /// Gets the id of the clinician with the clinician's person GUID.
        /// </summary>
        public int GetClinicianByGuid(int companyId, ClinicalUser clinician)
        {
            throw new NotImplementedException("#6");
        }

        /// <summary>
        /// Checks whether the company has a reminder with the GUID.
        /// </summary>
        public bool CompanyReminderExists(int companyId, Guid reminderGuid)
        {
            throw new NotImplementedException("#6");
        }

        /// <summary>
        /// Checks whether the company has a note with the GUID.
        /// </summary>
        public bool CompanyNoteExists(int companyId, Guid noteGuid)
        {
            throw new NotImplementedException("#6");
        }

        /// <summary>
        /// Checks whether the company has an interaction with the GUID.
        /// </summary>
        public bool CompanyInteractionExists(int companyId, Guid interactionGuid)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Saves entity settings.
        /// </summary>
        public void SaveEntitySettings(EntitySettings entitySettings)
        {
            throw new NotImplementedException("#6");
        }

        #endregion
    }
}
