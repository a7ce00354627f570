using System.Collections.Generic;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of a therapy data download: the serialized therapy data, how it was
    /// serialized and transported, the device it came from and its channel sets.
    /// </summary>
    public class DownloadDT : InteractionBaseDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadDT"/> class with no channel sets.
        /// </summary>
        public DownloadDT()
        {
            InteractionType = InteractionTypes.Therapy;
            InteractionType2 = Encore.DataContainers.InteractionTypes.Therapy;
            Channels = new List<ChannelSet>();
        }

        public StoredTherapyDataTypes SerialzedType { get; set; }
        public int Version { get; set; }
        public byte[] TherapyData { get; set; }
        public TransportTypes TransportSource { get; set; }
        public string DeviceSerial { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public List<ChannelSet> Channels { get; set; }
    }
}
