using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One clinician of the entity list.
    /// </summary>
    public class ClinicianListItem
    {
        public Guid ClinicianGuid { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid OfficeGuid { get; set; }
        public string ExternalId { get; set; }
        public bool Active { get; set; }
    }
}
