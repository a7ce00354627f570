/*
 * Reads and writes one DeviceStatus row per serial number as a DeviceStatusDataContainer, mapping
 * the same seventeen columns in the same order in both directions. On read, only the firmware
 * version and unit model number may be NULL; the flags and day counts are read without null
 * checks. Adding a column means extending the SELECT, the reader mapping and the INSERT at
 * matching positions.
 */
using System;
using Encore.DAL.Interface;
using Encore.TherapyData;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for the status of therapy devices, kept once per serial number.
    /// </summary>
    public class TherapyDeviceDataAccess : ITherapyDeviceDataAccess
    {
        public DeviceStatusDataContainer GetDeviceStatusBySerialNumber(string serialNumber)
        {
            // Reader indexes follow the SELECT list: index 0 is the serial number, 1 and 2 are the
            // nullable strings, 3 to 11 and 15 to 16 are flags, and 12 to 14 are day counts.
            foreach (DeviceStatusDataContainer status in Database.Query("SELECT SerialNumber, FirmwareVersion, UnitModelNumber, AutoTrialCapable, AutoBiLevelTrialCapable, " +
                "BiLevelTrialCapable, CPAPCheckCapable, GPAPCapable, AutoModeCapable, SuperComplianceCapable, IsInAutoTrialMode, IsInCPAPCheckMode, " +
                "AutoTrialRxDaysIssued, AutoTrialRxDaysUsed, TotalAutoIQTrialDays, MinimumTherapyHoursAchieved, ContinuousTherapyHoursAchieved " +
                "FROM DeviceStatus WHERE SerialNumber = @p0",
                reader => new DeviceStatusDataContainer
                {
                    DeviceSerialNumber = reader.GetString(0),
                    DeviceFirmwareVersion = reader.IsDBNull(1) ? null : reader.GetString(1),
                    UnitModelNumber = reader.IsDBNull(2) ? null : reader.GetString(2),
                    AutoTrialCapable = reader.GetBoolean(3),
                    AutoBiLevelTrialCapable = reader.GetBoolean(4),
                    BiLevelTrialCapable = reader.GetBoolean(5),
                    CPAPCheckCapable = reader.GetBoolean(6),
                    GPAPCapable = reader.GetBoolean(7),
                    AutoModeCapable = reader.GetBoolean(8),
                    SuperComplianceCapable = reader.GetBoolean(9),
                    IsInAutoTrialMode = reader.GetBoolean(10),
                    IsInCPAPCheckMode = reader.GetBoolean(11),
                    AutoTrialRxDaysIssued = reader.GetInt32(12),
                    AutoTrialRxDaysUsed = reader.GetInt32(13),
                    TotalAutoIQTrialDays = reader.GetInt32(14),
                    MinimumTherapyHoursAchieved = reader.GetBoolean(15),
                    ContinuousTherapyHoursAchieved = reader.GetBoolean(16)
                }, serialNumber))
            {
                // Returns on the first row, so any further row for the same serial number is
                // ignored.
                return status;
            }
            // Null when no row matches the serial number.
            return null;
        }

        public void InsertDeviceStatus(DeviceStatusDataContainer deviceStatus)
        {
            // Inserts without checking for an existing row first. The arguments bind to @p0
            // through @p16 in the order of the column list, so the list and the arguments must
            // change together.
            Database.Execute("INSERT INTO DeviceStatus (SerialNumber, FirmwareVersion, UnitModelNumber, AutoTrialCapable, AutoBiLevelTrialCapable, " +
                "BiLevelTrialCapable, CPAPCheckCapable, GPAPCapable, AutoModeCapable, SuperComplianceCapable, IsInAutoTrialMode, IsInCPAPCheckMode, " +
                "AutoTrialRxDaysIssued, AutoTrialRxDaysUsed, TotalAutoIQTrialDays, MinimumTherapyHoursAchieved, ContinuousTherapyHoursAchieved) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16)",
                deviceStatus.DeviceSerialNumber, deviceStatus.DeviceFirmwareVersion, deviceStatus.UnitModelNumber, deviceStatus.AutoTrialCapable,
                deviceStatus.AutoBiLevelTrialCapable, deviceStatus.BiLevelTrialCapable, deviceStatus.CPAPCheckCapable, deviceStatus.GPAPCapable,
                deviceStatus.AutoModeCapable, deviceStatus.SuperComplianceCapable, deviceStatus.IsInAutoTrialMode, deviceStatus.IsInCPAPCheckMode,
                deviceStatus.AutoTrialRxDaysIssued, deviceStatus.AutoTrialRxDaysUsed, deviceStatus.TotalAutoIQTrialDays,
                deviceStatus.MinimumTherapyHoursAchieved, deviceStatus.ContinuousTherapyHoursAchieved);
        }
    }
}
