using System;
using System.Threading;

using Encore.DataContainers;
using Encore.DataContainers.BusinessUnits;
using Encore.DataContainers.Security;
using Encore.DAL.Interface.Administration;
using Encore.DI;

namespace Encore.BL
{
    /// <summary>
    /// OfficeFacade handles the Business Logic operations for offices.
    /// </summary>
    public class OfficeFacade
    {
        #region Member Variables

        private IOfficeDataAccess _officeDataAccess;

        #endregion

        #region Construction / Dispose

        private OfficeFacade()
        {
            _officeDataAccess = (IOfficeDataAccess)DIContext.GetObject("OfficeDataAccess");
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
            _officeDataAccess.InsertOffice(office, ((EncoreIdentity)Thread.CurrentPrincipal.Identity).CompanyId);
        }

        /// <summary>
        /// Gets the time zone of the patient's DME office.
        /// </summary>
        public EncoreTimeZone GetTzOffsetByPatient(int patientId)
        {
            return _officeDataAccess.GetTimeZoneByPatient(patientId);
        }

        #endregion
    }
}
