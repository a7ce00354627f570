// Stand-in for the Philips Respironics therapy data containers (a library of another product, not served by any registry): only what this project calls.
using System;
using System.Collections.Generic;
using Philips.Respironics.TherapyDataContainers.Base;

namespace Philips.Respironics.TherapyDataContainers.PTD
{
    /// <summary>
    /// Therapy data downloaded from one device: the device's identity, its therapy sessions and channel sets.
    /// </summary>
    public class PatientTherapyDeviceData
    {
        public PatientTherapyDeviceData()
        {
            SerialNumber = string.Empty;
            ModelNumber = string.Empty;
            DeviceFirmwareVersion = string.Empty;
            ChannelSets = new List<ChannelSet>();
            Sessions = new List<TherapySession>();
            PendingWaveforms = new List<WaveformData>();
        }

        public TransportTypes TransportSource { get; set; }

        public string SerialNumber { get; set; }

        public string ModelNumber { get; set; }

        public string DeviceFirmwareVersion { get; set; }

        public string ModemEncoreID { get; set; }

        public int DownloadInteractionID { get; set; }

        public List<ChannelSet> ChannelSets { get; set; }

        public List<TherapySession> Sessions { get; set; }

        /// <summary>
        /// Waveform blocks that a raw download stores apart from its sessions; moved into the sessions by
        /// TherapyDataConversion.IntegrateWaveformDataIntoPTDSessions.
        /// </summary>
        public List<WaveformData> PendingWaveforms { get; set; }
    }
}
