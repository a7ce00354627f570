using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// An equipment item (mask, humidifier, accessory) of a company, or the item of a prescription.
    /// </summary>
    public class EquipmentData
    {
        public EquipmentData(EquipmentType type)
        {
            Type = type;
            EquipmentGuid = Guid.NewGuid();
        }

        public int ID { get; set; }

        public Guid EquipmentGuid { get; set; }

        public EquipmentType Type { get; set; }

        public string Description { get; set; }

        public string SerialNumber { get; set; }

        public string ExternalId { get; set; }

        public bool Deleted { get; set; }
    }
}
