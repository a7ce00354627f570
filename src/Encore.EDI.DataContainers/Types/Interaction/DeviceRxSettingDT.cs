namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// One setting of a 2.x device prescription, already in Encore's own terms: the Encore setting id
    /// (e.g. "CPAP"), its value as text in invariant culture (e.g. "10.5") and the value's type name
    /// ("Int32", "Decimal" or "String").
    /// </summary>
    public class DeviceRxSettingDT
    {
        public string SettingId { get; set; }

        public string Value { get; set; }

        public string ValueType { get; set; }
    }
}
