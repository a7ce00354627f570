using Encore.BL.Infrastructure;
using Encore.BL.Interface.Prescription;
using Encore.DataContainers.Prescription;

namespace Encore.BL.Prescription
{
    /// <summary>
    /// Business object of a patient's mask prescription (rules and storage: EquipmentPrescriptionBase).
    /// </summary>
    public class MaskPrescription : EquipmentPrescriptionBase<MaskPrescriptionData>, IMaskPrescription
    {
    }
}
