namespace Encore.DataContainers
{
    /// <summary>
    /// A device definition already imported into Encore.
    /// </summary>
    public class ImportedDevice
    {
        public string DeviceCode { get; set; }
    }
}
