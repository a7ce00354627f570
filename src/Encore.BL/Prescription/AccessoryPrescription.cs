using Encore.BL.Infrastructure;
using Encore.BL.Interface.Prescription;
using Encore.DataContainers.Prescription;

namespace Encore.BL.Prescription
{
    /// <summary>
    /// Business object of a patient's accessory prescription (rules and storage: EquipmentPrescriptionBase).
    /// </summary>
    public class AccessoryPrescription : EquipmentPrescriptionBase<AccessoryPrescriptionData>, IAccessoryPrescription
    {
    }
}
