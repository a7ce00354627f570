using System;

using Encore.DataContainers.Prescription;

namespace Encore.DAL.Interface.Prescription
{
    /// <summary>
    /// Data access for prescriptions (device and equipment prescriptions) and their histories. A prescription
    /// belongs to a stored interaction and is kept under the interaction's id.
    /// </summary>
    public interface IDeviceRxDataAccess
    {
        /// <summary>
        /// Records that the prescription was handled now (e.g. imported from a smart card) by the user.
        /// </summary>
        void InsertPrescriptionHistory(int prescriptionId, PrescriptionTypes type, string userName);

        /// <summary>
        /// Records that the prescription was handled at the given time by the given person.
        /// </summary>
        void InsertPrescriptionHistory(int prescriptionId, PrescriptionTypes type, DateTime historyDate, string performedBy);

        /// <summary>
        /// Stores the stored device prescription interaction's device, state and every settings set.
        /// </summary>
        void InsertDevicePrescription(DeviceRxData prescription);

        /// <summary>
        /// Stores the stored equipment prescription interaction's equipment item, prescriber and comments.
        /// </summary>
        void InsertEquipmentPrescription(EquipmentPrescriptionData prescription);
    }
}
