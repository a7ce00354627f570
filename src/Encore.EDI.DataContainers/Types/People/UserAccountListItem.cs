using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// The fields shared by the entity-list items of user accounts (users, clinicians, clinical assistants).
    /// </summary>
    public abstract class UserAccountListItem
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid OfficeGuid { get; set; }
        public string ExternalId { get; set; }
        public bool Active { get; set; }
    }
}
