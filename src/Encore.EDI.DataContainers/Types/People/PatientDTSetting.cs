namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One patient setting sent by the external system: the setting definition id and its value.
    /// </summary>
    public class PatientDTSetting
    {
        public int SettingDefinitionId { get; set; }
        public object SettingValue { get; set; }
    }
}
