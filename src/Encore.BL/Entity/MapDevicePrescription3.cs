using System;

using Encore.DataContainers;
using Encore.BulkImport;
using Encore.DataContainers.Prescription;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    /// <summary>
    /// This class will map the device prescription container of a third-generation device to Encore's InteractionData:
    /// like a 2.x prescription, plus a second settings set for the device's second therapy mode when it is sent.
    /// </summary>
    public class MapDevicePrescription3
    {
        private DevicePrescription3DT _devicePrescriptionContainer;
        private InteractionData _interactionBase;
        private BulkImportFacade _bulkImportFacade;
        private int companyId;

        #region Constructors

        public MapDevicePrescription3()
        {
            _bulkImportFacade = BulkImportFacade.Factory();
        }

        #endregion

        #region Public Properties

        public int CompanyID
        {
            get { return companyId; }
            set { companyId = value; }
        }

        public DevicePrescription3DT DevicePrescriptionContainer
        {
            get { return _devicePrescriptionContainer; }
            set { _devicePrescriptionContainer = value; }
        }

        public InteractionData InteractionBase
        {
            get { return _interactionBase; }
            set { _interactionBase = value; }
        }

        #endregion

        #region Public Methods

        public void Execute()
        {
            try
            {
                if (_devicePrescriptionContainer != null)
                {
                    DeviceRxData deviceRxData = (DeviceRxData)_interactionBase;
                    MapDevicePrescription2.MapPrescription(_devicePrescriptionContainer, deviceRxData, _bulkImportFacade, companyId);
                    MapDevicePrescription2.FinishPrescription(deviceRxData);
                    this._interactionBase = deviceRxData;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
