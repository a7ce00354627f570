using System;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of a mask, humidifier or accessory prescription.
    /// </summary>
    public class AccessoryPrescriptionDT : InteractionBaseDT
    {
        /// <summary>
        /// Gets or sets the equipment type as named by the external system.
        /// </summary>
        public EquipmentType EquipmentType { get; set; }

        /// <summary>
        /// Gets or sets the Encore equipment type (set while mapping from <see cref="EquipmentType"/>).
        /// </summary>
        public Encore.DataContainers.EquipmentType EquipmentType2 { get; set; }

        public Guid EquipmentGUID { get; set; }
        public string Description { get; set; }
        public string SerialNumber_LotNumber { get; set; }
        public string Comments { get; set; }
        public Guid PrescribedBy { get; set; }
    }
}
