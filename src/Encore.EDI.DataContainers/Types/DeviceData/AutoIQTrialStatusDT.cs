/*
 * Carries a device's serial number, model and firmware, which trial and check features it
 * supports, whether it is in trial or check mode, and trial day counts.
 */
namespace Encore.EDI.DataContainers.Types.DeviceData
{
    /// <summary>
    /// EDI data container of the AutoIQ trial status of a therapy device.
    /// </summary>
    public class AutoIQTrialStatusDT
    {
        public string SerialNumber { get; set; }
        public string UnitModel { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public bool AutoTrialCapable { get; set; }
        public bool AutoBiLevelTrialCapable { get; set; }
        public bool BiLevelTrialCapable { get; set; }
        public bool AutoCheckCapable { get; set; }
        public bool IsInAutoTrialMode { get; set; }
        public bool IsInAutoCheckMode { get; set; }
        /// <summary>
        /// A count that is never set reads as 0, the same as a zero that was sent.
        /// </summary>
        public int AutoTrialRxDaysIssued { get; set; }
        public int AutoTrialRxdaysUsed { get; set; }
        public int TotalAutoTrialDays { get; set; }
        public bool MinimumTherapyHoursAchieved { get; set; }
        public bool ContinuousTherapyHoursAchieved { get; set; }
    }
}
