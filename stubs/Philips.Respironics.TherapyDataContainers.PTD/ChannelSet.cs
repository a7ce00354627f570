// Stand-in for the Philips Respironics therapy data containers (a library of another product, not served by any registry): only what this project calls.
using System;
using System.Collections.Generic;

namespace Philips.Respironics.TherapyDataContainers.PTD
{
    /// <summary>
    /// A named series of values recorded by the device (e.g. pressure or leak).
    /// </summary>
    public class ChannelSet
    {
        public ChannelSet()
        {
            Name = string.Empty;
            Values = new List<decimal>();
        }

        public string Name { get; set; }

        public List<decimal> Values { get; set; }
    }
}
