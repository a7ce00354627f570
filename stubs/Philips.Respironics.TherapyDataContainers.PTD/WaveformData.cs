// Stand-in for the Philips Respironics therapy data containers (a library of another product, not served by any registry): only what this project calls.
using System;
using System.Collections.Generic;

namespace Philips.Respironics.TherapyDataContainers.PTD
{
    /// <summary>
    /// Waveform samples of a raw download not yet placed into their session (SessionIndex into Sessions).
    /// </summary>
    public class WaveformData
    {
        public WaveformData()
        {
            Samples = new List<short>();
        }

        public int SessionIndex { get; set; }

        public List<short> Samples { get; set; }
    }
}
