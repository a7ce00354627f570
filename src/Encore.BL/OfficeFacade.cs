using System;

using Encore.DataContainers;
using Encore.DataContainers.BusinessUnits;

namespace Encore.BL
{
    /// <summary>
    /// OfficeFacade handles the Business Logic operations for offices.
    /// </summary>
    public class OfficeFacade
    {
        #region Construction / Dispose

        private OfficeFacade()
        {
        }

        public static OfficeFacade Factory()
        {
            return new OfficeFacade();
        }

        #endregion

        #region Offices

        /// <summary>
        /// Adds an office.
        /// </summary>
        public void AddOffice(Office office)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Gets the time zone of the patient's office.
        /// </summary>
        public EncoreTimeZone GetTzOffsetByPatient(int patientId)
        {
            throw new NotImplementedException("#7");
        }

        #endregion
    }
}
