using System;

namespace Encore.EDI.DataContainers.Types.BusinessUnits
{
    /// <summary>
    /// One sleep lab of the entity list.
    /// </summary>
    public class SleepLabListItem
    {
        public Guid SleepLabGuid { get; set; }
        public string Name { get; set; }
        public string ExternalId { get; set; }
        public bool Active { get; set; }
    }
}
