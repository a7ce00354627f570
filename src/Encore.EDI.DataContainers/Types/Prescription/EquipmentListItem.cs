using System;

namespace Encore.EDI.DataContainers.Types.Prescription
{
    /// <summary>
    /// One equipment item of the entity list.
    /// </summary>
    public class EquipmentListItem
    {
        public Guid EquipmentGuid { get; set; }
        public string Description { get; set; }
        public EquipmentType EquipmentType { get; set; }
        public string ExternalId { get; set; }
        public bool Deleted { get; set; }
    }
}
