using System;

namespace Encore.EDI.DataContainers.Types.Prescription
{
    /// <summary>
    /// One equipment item of the entity list, newer version: adds the last update time.
    /// </summary>
    public class EquipmentListItem2 : EquipmentListItem
    {
        public DateTime LastUpdate { get; set; }
    }
}
