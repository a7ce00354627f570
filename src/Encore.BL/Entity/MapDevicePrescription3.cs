using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    /// <summary>
    /// This class will map the device prescription container of a third-generation device to Encore's InteractionData:
    /// like a 2.x prescription, plus a second settings set for the device's second therapy mode when it is sent.
    /// </summary>
    public class MapDevicePrescription3 : MapDevicePrescription2
    {
        #region Public Properties

        public new DevicePrescription3DT DevicePrescriptionContainer
        {
            get { return (DevicePrescription3DT)base.DevicePrescriptionContainer; }
            set { base.DevicePrescriptionContainer = value; }
        }

        #endregion
    }
}
