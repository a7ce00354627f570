using System;

namespace Encore.EDI.DataContainers.Types.BusinessUnits
{
    /// <summary>
    /// One sleep lab of the entity list, newer version: adds the time zone and the last update time.
    /// </summary>
    public class SleepLabListItem2 : SleepLabListItem
    {
        public int TimeZone { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
