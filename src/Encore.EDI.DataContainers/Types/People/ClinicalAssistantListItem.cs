using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One clinical assistant of the entity list.
    /// </summary>
    public class ClinicalAssistantListItem
    {
        public Guid ClinicalAssistantGuid { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid OfficeGuid { get; set; }
        public string ExternalId { get; set; }
        public bool Active { get; set; }
    }
}
