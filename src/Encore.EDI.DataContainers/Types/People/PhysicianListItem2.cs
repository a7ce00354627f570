using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One physician of the entity list, newer version: adds the group practice and the last update time.
    /// </summary>
    public class PhysicianListItem2 : PhysicianListItem
    {
        public string GroupPractice { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
