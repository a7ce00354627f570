using System;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Prescription of a humidifier for a patient.
    /// </summary>
    public class HumidifierPrescriptionData : InteractionData
    {
        public HumidifierPrescriptionData()
        {
            InteractionType = InteractionTypes.Humidifiers;
            Equipment = new EquipmentData(EquipmentType.Humidifier);
        }

        public int PrescribedByPersonID { get; set; }

        public Guid PrescribedByPersonGuid { get; set; }

        public string Comments { get; set; }

        /// <summary>The prescribed equipment item.</summary>
        public EquipmentData Equipment { get; set; }
    }
}
