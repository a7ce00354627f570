/*
 * Reads and stores a company's imported device definitions through the shared Database helper,
 * whose statements bind their trailing arguments to @p0, @p1 and so on in order. Storing writes
 * the device row and then one row per setting, each with INSERT OR IGNORE, so a row that breaks a
 * uniqueness constraint is skipped instead of raising an error.
 */
using System;
using System.Collections.Generic;
using Encore.DAL.Interface;
using Encore.DataContainers;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for the private-label device definitions imported for a company and their settings.
    /// </summary>
    public class DeviceDefinitionDataAccess : IDeviceDefinitionDataAccess
    {
        public IList<ImportedDevice> GetImportedDevices(string userName, int companyId)
        {
            // Only DeviceCode is read back, so every other property of each returned device keeps
            // its default; rows come sorted by DeviceCode.
            return Database.Query("SELECT DeviceCode FROM ImportedDevice WHERE CompanyId = @p0 ORDER BY DeviceCode",
                reader => new ImportedDevice { DeviceCode = reader.GetString(0) }, companyId);
        }

        public void InsertImportedDevice(ImportedDevice device, string userName, int companyId)
        {
            // CreatedOn takes the current UTC time.
            Database.Execute("INSERT OR IGNORE INTO ImportedDevice (CompanyId, DeviceCode, Name, Manufacturer, CreatedBy, CreatedOn) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                companyId, device.DeviceCode, device.Name, device.Manufacturer, userName, DateTime.UtcNow);
            // Settings are written even when the device row itself was ignored, and each is keyed
            // by company and device code, not by a generated device id.
            foreach (ImportedDeviceSetting setting in device.Settings)
            {
                Database.Execute("INSERT OR IGNORE INTO ImportedDeviceSetting (CompanyId, DeviceCode, SettingId, ValueType, MinValue, MaxValue) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    companyId, device.DeviceCode, setting.Id, setting.ValueType, setting.MinValue, setting.MaxValue);
            }
        }
    }
}
