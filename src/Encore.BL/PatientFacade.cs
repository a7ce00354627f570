using System;
using System.Threading;

using Encore.DAL.Interface;
using Encore.DAL.Interface.Interaction;
using Encore.DAL.Interface.People;
using Encore.DataContainers;
using Encore.DataContainers.People;
using Encore.DI;

namespace Encore.BL
{
    /// <summary>
    /// PatientFacade handles the Business Logic operations for patients and their interactions.
    /// </summary>
    public class PatientFacade
    {
        #region Member Variables

        private IPersonDataAccess _personDataAccess;
        private IPatientDataAccess _patientDataAccess;
        private IInteractionDataAccess _interactionDataAccess;

        #endregion

        #region Construction / Dispose

        private PatientFacade()
        {
            _personDataAccess = (IPersonDataAccess)DIContext.GetObject("PersonDataAccess");
            _patientDataAccess = (IPatientDataAccess)DIContext.GetObject("PatientDataAccess");
            _interactionDataAccess = (IInteractionDataAccess)DIContext.GetObject("InteractionDataAccess");
        }

        public static PatientFacade Factory()
        {
            return new PatientFacade();
        }

        #endregion

        #region Patients

        /// <summary>
        /// Adds a patient: its person (with address and contact methods), the patient row and its insurance policies.
        /// </summary>
        public void AddPatient(Patient patient, string userName, int companyId)
        {
            _personDataAccess.InsertPerson(patient.AssociatedPerson, companyId);
            _patientDataAccess.InsertPatient(patient, companyId);
        }

        /// <summary>
        /// Sets the photo of a patient.
        /// </summary>
        public void SetPatientPhoto(int patientId, byte[] photo, string userName, int companyId)
        {
            _patientDataAccess.SetPatientPhoto(patientId, photo);
        }

        /// <summary>
        /// Gets the patient id of the patient's person GUID.
        /// </summary>
        public int GetPatientIDByGuid(Guid personGuid)
        {
            return _patientDataAccess.GetPatientIDByGuid(personGuid);
        }

        /// <summary>
        /// Gets the company id of a patient.
        /// </summary>
        public int GetPatientCompanyId(int patientId)
        {
            return _patientDataAccess.GetPatientCompanyId(patientId);
        }

        #endregion

        #region Interactions

        /// <summary>
        /// Adds a patient contact (its reason and type are stored already) on behalf of the calling user.
        /// </summary>
        public void AddPatientContact(ContactData contact, int companyId)
        {
            AddPatientContact(contact, Thread.CurrentPrincipal.Identity.Name, companyId);
        }

        /// <summary>
        /// Adds a patient contact (its reason and type are stored already) on behalf of a user.
        /// </summary>
        public void AddPatientContact(ContactData contact, string userName, int companyId)
        {
            _interactionDataAccess.InsertInteraction(contact, userName);
            _interactionDataAccess.InsertPatientContact(contact);
        }

        /// <summary>
        /// Adds an interaction that has no data of its own (e.g. a therapy download) on behalf of the calling user.
        /// </summary>
        public void AddInteraction(InteractionData interaction)
        {
            _interactionDataAccess.InsertInteraction(interaction, Thread.CurrentPrincipal.Identity.Name);
        }

        /// <summary>
        /// Adds an interaction that has no data of its own (e.g. a therapy download) on behalf of a user.
        /// </summary>
        public void AddInteraction(InteractionData interaction, string userName, int companyId)
        {
            _interactionDataAccess.InsertInteraction(interaction, userName);
        }

        #endregion
    }
}
