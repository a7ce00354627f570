/*
 * Holds the same identity, capability and trial fields as the AutoIQ trial status container, with
 * CPAP check in place of auto check, plus GPAP, auto mode and super compliance flags. The two
 * classes share no base type.
 */
namespace Encore.EDI.DataContainers.Types.DeviceData
{
    /// <summary>
    /// EDI data container of the status and capabilities of a therapy device.
    /// </summary>
    public class DeviceStatusDT
    {
        public string SerialNumber { get; set; }
        public string UnitModel { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        /// <summary>
        /// A flag that is never set reads as false, the same as not capable or not active.
        /// </summary>
        public bool AutoTrialCapable { get; set; }
        public bool AutoBiLevelTrialCapable { get; set; }
        public bool BiLevelTrialCapable { get; set; }
        public bool CPAPCheckCapable { get; set; }
        public bool GPAPCapable { get; set; }
        public bool AutoModeCapable { get; set; }
        public bool SuperComplianceCapable { get; set; }
        public bool IsInAutoTrialMode { get; set; }
        public bool IsInCPAPCheckMode { get; set; }
        public int AutoTrialRxDaysIssued { get; set; }
        public int AutoTrialRxdaysUsed { get; set; }
        public int TotalAutoTrialDays { get; set; }
        public bool MinimumTherapyHoursAchieved { get; set; }
        public bool ContinuousTherapyHoursAchieved { get; set; }
    }
}
