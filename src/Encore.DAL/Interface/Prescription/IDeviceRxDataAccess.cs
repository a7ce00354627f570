using System;

using Encore.DataContainers.Prescription;

namespace Encore.DAL.Interface.Prescription
{
    /// <summary>
    /// Data access for device prescriptions.
    /// </summary>
    public interface IDeviceRxDataAccess
    {
        void InsertPrescriptionHistory(int prescriptionId, PrescriptionTypes type, string userName);
    }
}
