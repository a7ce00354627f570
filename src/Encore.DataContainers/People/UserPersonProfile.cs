using System.Collections.Generic;
using Encore.DataContainers.Security;

namespace Encore.DataContainers.People
{
    /// <summary>
    /// An Encore user account: the person behind it, user name, roles and state.
    /// </summary>
    public class UserPersonProfile
    {
        public UserPersonProfile()
        {
            WhoAmI = new Person();
            Roles = new List<EncoreRoleType>();
        }

        public Person WhoAmI { get; set; }

        public string Username { get; set; }

        public List<EncoreRoleType> Roles { get; set; }

        public bool Active { get; set; }

        public string ExternalId { get; set; }
    }
}
