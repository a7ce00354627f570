using System;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Base of the prescriptions of an equipment item (mask, humidifier, accessory) for a patient.
    /// </summary>
    public abstract class EquipmentPrescriptionData : InteractionData
    {
        protected EquipmentPrescriptionData(InteractionTypes interactionType, EquipmentType equipmentType)
        {
            InteractionType = interactionType;
            Equipment = new EquipmentData(equipmentType);
        }

        public int PrescribedByPersonID { get; set; }

        public Guid PrescribedByPersonGuid { get; set; }

        public string Comments { get; set; }

        /// <summary>The prescribed equipment item.</summary>
        public EquipmentData Equipment { get; set; }
    }
}
