using System;

using Encore.DataContainers;
using Encore.DAL.Interface.Administration;
using Encore.DI;

namespace Encore.BL
{
    /// <summary>
    /// OfficeManagement manages the offices of a company: external ids and removal.
    /// </summary>
    public class OfficeManagement
    {
        private IOfficeDataAccess _officeDataAccess;

        /// <summary>
        /// Creates the office management.
        /// </summary>
        public OfficeManagement()
        {
            _officeDataAccess = (IOfficeDataAccess)DIContext.GetObject("OfficeDataAccess");
        }

        /// <summary>
        /// Checks whether no office of the type uses the external id.
        /// </summary>
        public bool IsOfficeExternalIDUnique(string externalId, OfficeTypes officeType, int companyId)
        {
            return _officeDataAccess.GetOfficeGuidByExternalID(externalId, officeType, companyId) == Guid.Empty;
        }

        /// <summary>
        /// Gets the GUID of the office of the type with the external id.
        /// </summary>
        public Guid GetOfficeGuidByExternalID(string externalId, OfficeTypes officeType, int companyId)
        {
            return _officeDataAccess.GetOfficeGuidByExternalID(externalId, officeType, companyId);
        }

        /// <summary>
        /// Removes (deactivates) an office.
        /// </summary>
        public void RemoveOffice(int officeId)
        {
            _officeDataAccess.RemoveOffice(officeId);
        }
    }
}
