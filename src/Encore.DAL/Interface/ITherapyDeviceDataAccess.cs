using System;

using Encore.TherapyData;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Data access for the status of therapy devices.
    /// </summary>
    public interface ITherapyDeviceDataAccess
    {
        /// <summary>
        /// Gets the status of the device with the serial number, or null when there is none.
        /// </summary>
        DeviceStatusDataContainer GetDeviceStatusBySerialNumber(string serialNumber);

        void InsertDeviceStatus(DeviceStatusDataContainer deviceStatus);
    }
}
