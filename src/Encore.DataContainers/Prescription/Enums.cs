namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// How a device prescription came into Encore.
    /// </summary>
    public enum PrescriptionTypes
    {
        New = 1,
        Downloaded = 2,
        SmartCardImport = 3
    }

    /// <summary>
    /// Transfer state of a device prescription.
    /// </summary>
    public enum PrescriptionState
    {
        NewOrUnsent = 1,
        Uploaded = 2
    }

    /// <summary>
    /// Legacy apnea alarm setting values (delay steps) of C-Series BiPAP devices.
    /// </summary>
    public enum ApneaAlarmSettingValues
    {
        Off = 0,
        Delay10sec = 1,
        Delay20sec = 2,
        Delay30sec = 3
    }

    /// <summary>
    /// Legacy disconnect alarm setting values (delay steps) of C-Series BiPAP devices.
    /// </summary>
    public enum DisconnectAlarmSettingValues
    {
        Off = 0,
        Delay15sec = 1,
        Delay60sec = 2
    }
}
