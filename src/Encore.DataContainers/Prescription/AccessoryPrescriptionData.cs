using System;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Prescription of an accessory for a patient.
    /// </summary>
    public class AccessoryPrescriptionData : InteractionData
    {
        public AccessoryPrescriptionData()
        {
            InteractionType = InteractionTypes.Accessories;
            Equipment = new EquipmentData(EquipmentType.Accessories);
        }

        public int PrescribedByPersonID { get; set; }

        public Guid PrescribedByPersonGuid { get; set; }

        public string Comments { get; set; }

        /// <summary>The prescribed equipment item.</summary>
        public EquipmentData Equipment { get; set; }
    }
}
