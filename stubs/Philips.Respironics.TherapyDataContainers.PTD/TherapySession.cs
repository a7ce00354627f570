// Stand-in for the Philips Respironics therapy data containers (a library of another product, not served by any registry): only what this project calls.
using System;
using System.Collections.Generic;

namespace Philips.Respironics.TherapyDataContainers.PTD
{
    /// <summary>
    /// One therapy session: when it started (UTC), how long it ran and its waveform samples.
    /// </summary>
    public class TherapySession
    {
        public TherapySession()
        {
            Waveform = new List<short>();
        }

        public DateTime StartTime { get; set; }

        public int DurationMinutes { get; set; }

        public List<short> Waveform { get; set; }
    }
}
