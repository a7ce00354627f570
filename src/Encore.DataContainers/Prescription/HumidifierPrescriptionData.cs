namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Prescription of a humidifier for a patient.
    /// </summary>
    public class HumidifierPrescriptionData : EquipmentPrescriptionData
    {
        public HumidifierPrescriptionData()
            : base(InteractionTypes.Humidifiers, EquipmentType.Humidifier)
        {
        }
    }
}
