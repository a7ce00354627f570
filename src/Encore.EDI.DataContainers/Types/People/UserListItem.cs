using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One user of the entity list.
    /// </summary>
    public class UserListItem : UserAccountListItem
    {
        public Guid UserGuid { get; set; }
    }
}
