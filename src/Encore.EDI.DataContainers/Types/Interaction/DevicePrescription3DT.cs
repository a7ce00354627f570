using System.Collections.Generic;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// Device prescription of a third-generation device: like a 2.x prescription, plus a second set of
    /// settings for the device's second therapy mode (empty when the prescription has one mode only).
    /// </summary>
    public class DevicePrescription3DT : DevicePrescription2DT
    {
        public DevicePrescription3DT()
        {
            SecondarySettings = new List<DeviceRxSettingDT>();
        }

        public List<DeviceRxSettingDT> SecondarySettings { get; set; }
    }
}
