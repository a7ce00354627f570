/*
 * Holds a therapy device's identity (serial number, firmware, model), its trial and mode
 * capability flags, its current mode flags and auto-trial day counts, as plain settable properties
 * with no logic.
 */
namespace Encore.TherapyData
{
    /// <summary>
    /// Status and trial capabilities of a therapy device, by serial number.
    /// </summary>
    public class DeviceStatusDataContainer
    {
        public string DeviceSerialNumber { get; set; }

        public string DeviceFirmwareVersion { get; set; }

        public string UnitModelNumber { get; set; }

        public bool AutoTrialCapable { get; set; }

        public bool AutoBiLevelTrialCapable { get; set; }

        public bool BiLevelTrialCapable { get; set; }

        public bool CPAPCheckCapable { get; set; }

        public bool GPAPCapable { get; set; }

        public bool AutoModeCapable { get; set; }

        public bool SuperComplianceCapable { get; set; }

        public bool IsInAutoTrialMode { get; set; }

        public bool IsInCPAPCheckMode { get; set; }

        /// <summary>
        /// These counts are plain ints; nothing here checks that used days stay within issued days.
        /// </summary>
        public int AutoTrialRxDaysIssued { get; set; }

        public int AutoTrialRxDaysUsed { get; set; }

        public int TotalAutoIQTrialDays { get; set; }

        public bool MinimumTherapyHoursAchieved { get; set; }

        public bool ContinuousTherapyHoursAchieved { get; set; }
    }
}
