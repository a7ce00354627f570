namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Prescription of a mask for a patient.
    /// </summary>
    public class MaskPrescriptionData : EquipmentPrescriptionData
    {
        public MaskPrescriptionData()
            : base(InteractionTypes.Masks, EquipmentType.Mask)
        {
        }
    }
}
