using System;
using System.Collections.Generic;
using Encore.DataContainers.Security;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// EDI data container of a clinical assistant (a user with the clinical assistant role).
    /// </summary>
    public class ClinicalAssistant
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClinicalAssistant"/> class with no roles.
        /// </summary>
        public ClinicalAssistant()
        {
            UserRoles = new List<EncoreRoleType>();
        }

        public string EntityId { get; set; }
        public string ExternalID { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public Guid OfficeGuid { get; set; }
        public List<EncoreRoleType> UserRoles { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool Active { get; set; }
    }
}
