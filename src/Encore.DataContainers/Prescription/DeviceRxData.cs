using System;
using System.Collections.Generic;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Prescription of a therapy device for a patient: the device, its state and its settings.
    /// </summary>
    public class DeviceRxData : InteractionData
    {
        public DeviceRxData()
        {
            InteractionType = InteractionTypes.Device;
            Equipment = new EquipmentData(EquipmentType.None);
            DeviceRxSettings = new List<Dictionary<string, DeviceRxSetting>>();
        }

        /// <summary>
        /// Id of the stored prescription; a device prescription is stored under its interaction id.
        /// </summary>
        public int ID
        {
            get { return InteractionID; }
            set { InteractionID = value; }
        }

        public int PrescribedByPersonID { get; set; }

        public Guid PrescribedByPersonGuid { get; set; }

        public string Comments { get; set; }

        /// <summary>The prescribed device (serial number).</summary>
        public EquipmentData Equipment { get; set; }

        /// <summary>Device code, e.g. "REMstarAuto".</summary>
        public string Device { get; set; }

        public PrescriptionState RxState { get; set; }

        public PrescriptionTypes PrescriptionType { get; set; }

        public string CircuitType { get; set; }

        public string CheckSum { get; set; }

        /// <summary>Setting sets of the prescription, each keyed by setting id.</summary>
        public List<Dictionary<string, DeviceRxSetting>> DeviceRxSettings { get; set; }

        /// <summary>
        /// Adds a new, empty setting set to the prescription.
        /// </summary>
        public void CreatePrescription()
        {
            DeviceRxSettings.Add(new Dictionary<string, DeviceRxSetting>());
        }
    }
}
