using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One physician of the entity list.
    /// </summary>
    public class PhysicianListItem
    {
        public Guid PhysicianGuid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ExternalId { get; set; }
        public bool Active { get; set; }
    }
}
