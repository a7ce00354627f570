using System;

using Encore.DataContainers;

namespace Encore.BL
{
    /// <summary>
    /// PatientTherapyDataFacade handles the Business Logic operations for patient therapy data:
    /// phone-in compliance, VIC and VIC90 data, and excluded (inactive) days.
    /// </summary>
    public class PatientTherapyDataFacade
    {
        #region Construction / Dispose

        private PatientTherapyDataFacade()
        {
        }

        public static PatientTherapyDataFacade Factory()
        {
            return new PatientTherapyDataFacade();
        }

        #endregion

        #region Compliance Data

        /// <summary>
        /// Inserts phone-in compliance data.
        /// </summary>
        public void InsertPhoneInData(PhoneInComplianceInteractionData phoneInData, string userName)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Inserts compliance VIC data.
        /// </summary>
        public void InsertComplianceVICData(ComplianceVICInteractionData complianceVICData, string userName)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Inserts compliance VIC90 data.
        /// </summary>
        public void InsertComplianceVIC90Data(ComplianceVIC90InteractionData complianceVIC90Data, string userName)
        {
            throw new NotImplementedException("#7");
        }

        #endregion

        #region Inactive Days

        /// <summary>
        /// Excludes a day from the patient's therapy data.
        /// </summary>
        public void ExcludeDay(int patientId, DateTime day)
        {
            throw new NotImplementedException("#6");
        }

        #endregion
    }
}
