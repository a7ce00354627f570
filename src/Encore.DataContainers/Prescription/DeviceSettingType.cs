/*
 * Gives every device setting definition a fixed number from 1 to 47, with no gaps and no zero
 * member. The enum's default value 0 therefore names no setting, and casting an unknown number
 * still succeeds but yields an unnamed value.
 */
namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Device setting definition ids; same names and values as
    /// Zentevik.Obtedex.TherapyDataContainers.DTA.DeviceSettingDefinitionId, so one casts to the other.
    /// </summary>
    public enum DeviceSettingType
    {
        /// <summary>
        /// Both the names and the numbers must stay matched to the other enum. Changing either
        /// breaks the cast, or name lookups such as ToString.
        /// </summary>
        AutoOff = 1,
        AutoOffMaskAlert = 2,
        AutoOn = 3,
        AVAPS = 4,
        BreathRate = 5,
        CPAP = 6,
        EPAP = 7,
        IPAP = 8,
        MaxIPAP = 9,
        MaxPressure = 10,
        MinEPAP = 11,
        MinPressure = 12,
        RampEnabled = 13,
        RampShape = 14,
        RampTime = 15,
        RiseTimeSetting = 16,
        TimedInspiration = 17,
        VentRamp = 18,
        VolumeSetting = 19,
        ComfortLock = 20,
        ComfortSetting = 21,
        MaskReminderPeriod = 22,
        AHILeakDisplay = 23,
        AVAPSMaxPS = 24,
        AdditionalComfortControl = 25,
        AdditionalBiFlexControl = 26,
        MaskReminderDescription = 27,
        MinIPAP = 28,
        RampStartPressure = 29,
        ComfortType = 30,
        BackupBreathSetting = 31,
        HumidifierEnabled = 32,
        MaxEPAP = 33,
        MinPS = 34,
        HumidifierSetting = 35,
        AltitudeCompensation = 36,
        MaskResistanceLock = 37,
        MaskResistanceSetting = 38,
        MaskResistanceAlert = 39,
        ViewOptionalScreens = 40,
        TimeZoneOffset = 41,
        ComfortFeatureEnabled = 42,
        InstantMessageText = 43,
        ApneaAlarm = 44,
        DisconnectAlarm = 45,
        LowMinuteVentilationAlarm = 46,
        /// <summary>
        /// Append any new setting after 47.
        /// </summary>
        LowTidalVolumeAlarm = 47
    }
}
