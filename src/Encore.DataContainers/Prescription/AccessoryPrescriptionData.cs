namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Prescription of an accessory for a patient.
    /// </summary>
    public class AccessoryPrescriptionData : EquipmentPrescriptionData
    {
        public AccessoryPrescriptionData()
            : base(InteractionTypes.Accessories, EquipmentType.Accessories)
        {
        }
    }
}
