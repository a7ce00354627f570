using System;

namespace Encore.EDI.DataContainers.Types.Prescription
{
    /// <summary>
    /// EDI data container of an equipment item (mask, humidifier or accessory).
    /// </summary>
    public class Equipment
    {
        public Guid EquipmentGUID { get; set; }
        public EquipmentType EquipmentType { get; set; }
        public string Description { get; set; }
        public string ExternalID { get; set; }
        public bool Deleted { get; set; }
    }
}
