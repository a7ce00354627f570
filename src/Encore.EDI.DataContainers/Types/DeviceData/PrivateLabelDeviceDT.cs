namespace Encore.EDI.DataContainers.Types.DeviceData
{
    /// <summary>
    /// EDI data container of a private-label device: its device code and its device definition file.
    /// </summary>
    public class PrivateLabelDeviceDT
    {
        public string DeviceCode { get; set; }
        public byte[] DeviceFile { get; set; }
    }
}
