using System;
using System.Collections.Generic;
using Encore.DataContainers.Prescription;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of a 1.8 device prescription: device, therapy mode and settings.
    /// </summary>
    public class DevicePrescriptionDT : InteractionBaseDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePrescriptionDT"/> class with no settings.
        /// </summary>
        public DevicePrescriptionDT()
        {
            InteractionType = InteractionTypes.DevicePrescription;
            InteractionType2 = Encore.DataContainers.InteractionTypes.DevicePrescription;
            Settings = new List<DeviceSettingsDataDT>();
        }

        public string SerialNumber { get; set; }
        public DeviceTypes DeviceType { get; set; }
        public UnitModes UnitMode { get; set; }
        public List<DeviceSettingsDataDT> Settings { get; set; }
        public Guid PrescribedBy { get; set; }
        public bool SentViaSmartCard { get; set; }
    }
}
