using System.Collections.Generic;

namespace Encore.DataContainers
{
    /// <summary>
    /// A device definition already imported into Encore.
    /// </summary>
    public class ImportedDevice
    {
        public string DeviceCode { get; set; }

        public string Name { get; set; }

        public string Manufacturer { get; set; }

        /// <summary>
        /// Not set by any constructor, so it is null until assigned.
        /// </summary>
        public List<ImportedDeviceSetting> Settings { get; set; }
    }

    /// <summary>
    /// A setting that an imported device definition defines: id, value type and limits (empty for text).
    /// </summary>
    public class ImportedDeviceSetting
    {
        public string Id { get; set; }

        public string ValueType { get; set; }

        public string MinValue { get; set; }

        public string MaxValue { get; set; }
    }
}
