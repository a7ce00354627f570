using System;

using Encore.DataContainers;
using Encore.DataContainers.People;

namespace Encore.BL
{
    /// <summary>
    /// PatientFacade handles the Business Logic operations for patients and their interactions.
    /// </summary>
    public class PatientFacade
    {
        #region Construction / Dispose

        private PatientFacade()
        {
        }

        public static PatientFacade Factory()
        {
            return new PatientFacade();
        }

        #endregion

        #region Patients

        /// <summary>
        /// Adds a patient.
        /// </summary>
        public void AddPatient(Patient patient, string userName, int companyId)
        {
            throw new NotImplementedException("#6");
        }

        /// <summary>
        /// Sets the photo of a patient.
        /// </summary>
        public void SetPatientPhoto(int patientId, byte[] photo, string userName, int companyId)
        {
            throw new NotImplementedException("#6");
        }

        /// <summary>
        /// Gets the patient id of the patient's person GUID.
        /// </summary>
        public int GetPatientIDByGuid(Guid personGuid)
        {
            throw new NotImplementedException("#6");
        }

        /// <summary>
        /// Gets the company id of a patient.
        /// </summary>
        public int GetPatientCompanyId(int patientId)
        {
            throw new NotImplementedException("#8");
        }

        #endregion

        #region Interactions

        /// <summary>
        /// Adds a patient contact.
        /// </summary>
        public void AddPatientContact(ContactData contact, int companyId)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Adds a patient contact on behalf of a user.
        /// </summary>
        public void AddPatientContact(ContactData contact, string userName, int companyId)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Adds an interaction.
        /// </summary>
        public void AddInteraction(InteractionData interaction)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Adds an interaction on behalf of a user.
        /// </summary>
        public void AddInteraction(InteractionData interaction, string userName, int companyId)
        {
            throw new NotImplementedException("#7");
        }

        #endregion
    }
}
