using System;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// One setting of a device prescription: its id (e.g. "CPAP"), value type and value.
    /// </summary>
    public class DeviceRxSetting
    {
        public DeviceRxSetting()
        {
        }

        public DeviceRxSetting(string id, Type valueType, object currentValue)
        {
            ID = id;
            ValueType = valueType;
            CurrentValue = currentValue;
        }

        public string ID { get; set; }

        public Type ValueType { get; set; }

        public object CurrentValue { get; set; }
    }
}
