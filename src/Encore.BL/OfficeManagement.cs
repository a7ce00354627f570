using System;

using Encore.DataContainers;

namespace Encore.BL
{
    /// <summary>
    /// OfficeManagement manages the offices of a company: external ids and removal.
    /// </summary>
    public class OfficeManagement
    {
        /// <summary>
        /// Creates the office management.
        /// </summary>
        public OfficeManagement()
        {
        }

        /// <summary>
        /// Checks whether no office of the type uses the external id.
        /// </summary>
        public bool IsOfficeExternalIDUnique(string externalId, OfficeTypes officeType, int companyId)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Gets the GUID of the office of the type with the external id.
        /// </summary>
        public Guid GetOfficeGuidByExternalID(string externalId, OfficeTypes officeType, int companyId)
        {
            throw new NotImplementedException("#4");
        }

        /// <summary>
        /// Removes (deactivates) an office.
        /// </summary>
        public void RemoveOffice(int officeId)
        {
            throw new NotImplementedException("#4");
        }
    }
}
