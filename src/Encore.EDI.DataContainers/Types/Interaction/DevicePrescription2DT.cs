using System;
using System.Collections.Generic;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// Device prescription sent by a 2.x source: the device code and the settings already carry Encore's own
    /// ids and values. PrescriptionHistories holds the prescription's earlier states.
    /// </summary>
    public class DevicePrescription2DT : InteractionBaseDT
    {
        public DevicePrescription2DT()
        {
            InteractionType = InteractionTypes.DevicePrescription;
            InteractionType2 = Encore.DataContainers.InteractionTypes.DevicePrescription2;
            PrescriptionHistories = new List<PrescriptionHistoryDT>();
            Settings = new List<DeviceRxSettingDT>();
        }

        public Guid PrescribedBy { get; set; }

        public IList<PrescriptionHistoryDT> PrescriptionHistories { get; set; }

        /// <summary>Encore device code, e.g. "REMstarAuto".</summary>
        public string Device { get; set; }

        public string SerialNumber { get; set; }

        public bool SentViaSmartCard { get; set; }

        public List<DeviceRxSettingDT> Settings { get; set; }
    }
}
