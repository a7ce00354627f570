using System;

using Encore.DAL.Interface.Interaction;
using Encore.DAL.Interface.People;
using Encore.DataContainers;
using Encore.DI;

namespace Encore.BL
{
    /// <summary>
    /// PatientTherapyDataFacade handles the Business Logic operations for patient therapy data:
    /// phone-in compliance, VIC and VIC90 data, and excluded (inactive) days.
    /// </summary>
    public class PatientTherapyDataFacade
    {
        #region Member Variables

        private IPatientDataAccess _patientDataAccess;
        private IInteractionDataAccess _interactionDataAccess;

        #endregion

        #region Construction / Dispose

        private PatientTherapyDataFacade()
        {
            _patientDataAccess = (IPatientDataAccess)DIContext.GetObject("PatientDataAccess");
            _interactionDataAccess = (IInteractionDataAccess)DIContext.GetObject("InteractionDataAccess");
        }

        public static PatientTherapyDataFacade Factory()
        {
            return new PatientTherapyDataFacade();
        }

        #endregion

        #region Compliance Data

        /// <summary>
        /// Inserts phone-in compliance data as an interaction of the patient.
        /// </summary>
        public void InsertPhoneInData(PhoneInComplianceInteractionData phoneInData, string userName)
        {
            _interactionDataAccess.InsertInteraction(phoneInData, userName);
            _interactionDataAccess.InsertPhoneInCompliance(phoneInData);
        }

        /// <summary>
        /// Inserts compliance VIC data as an interaction of the patient.
        /// </summary>
        public void InsertComplianceVICData(ComplianceVICInteractionData complianceVICData, string userName)
        {
            _interactionDataAccess.InsertInteraction(complianceVICData, userName);
            _interactionDataAccess.InsertComplianceVIC(complianceVICData);
        }

        /// <summary>
        /// Inserts compliance VIC90 data as an interaction of the patient.
        /// </summary>
        public void InsertComplianceVIC90Data(ComplianceVIC90InteractionData complianceVIC90Data, string userName)
        {
            _interactionDataAccess.InsertInteraction(complianceVIC90Data, userName);
            _interactionDataAccess.InsertComplianceVIC90(complianceVIC90Data);
        }

        #endregion

        #region Inactive Days

        /// <summary>
        /// Excludes a day from the patient's therapy data.
        /// </summary>
        public void ExcludeDay(int patientId, DateTime day)
        {
            _patientDataAccess.ExcludeDay(patientId, day);
        }

        #endregion
    }
}
