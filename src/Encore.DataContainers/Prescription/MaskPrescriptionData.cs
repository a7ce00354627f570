using System;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Prescription of a mask for a patient.
    /// </summary>
    public class MaskPrescriptionData : InteractionData
    {
        public MaskPrescriptionData()
        {
            InteractionType = InteractionTypes.Masks;
            Equipment = new EquipmentData(EquipmentType.Mask);
        }

        public int PrescribedByPersonID { get; set; }

        public Guid PrescribedByPersonGuid { get; set; }

        public string Comments { get; set; }

        /// <summary>The prescribed equipment item.</summary>
        public EquipmentData Equipment { get; set; }
    }
}
