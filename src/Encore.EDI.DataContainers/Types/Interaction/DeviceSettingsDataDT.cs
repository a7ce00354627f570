namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// One setting of a device prescription: the setting definition and its value as text.
    /// </summary>
    public class DeviceSettingsDataDT
    {
        public DeviceSettingsTypes DeviceSettingDefinition { get; set; }
        public string Value { get; set; }
    }
}
