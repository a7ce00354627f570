using System;
using Encore.CoreExceptions;
using Encore.DAL.Serialization;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.Exception;
using Encore.Logger;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapyParsing.Main;

namespace Encore.BulkImport
{
    /// <summary>
    /// MapTherapyDeviceData Class
    /// Purpose:Mapping Therapy Device data from Download Interaction Container
    /// </summary>
    public class MapTDD
    {
        #region Data Members

        private DownloadDT _downloadInteractionContainer;
        private PatientTherapyDeviceData _therapyDeviceData;

        #endregion

        #region Properties

        public DownloadDT DownloadInteractionContainer
        {
            get { return _downloadInteractionContainer; }
            set { _downloadInteractionContainer = value; }
        }

        public PatientTherapyDeviceData TherapyDeviceData
        {
            get { return _therapyDeviceData; }
            set { _therapyDeviceData = value; }
        }
        #endregion

        #region public Methods

        public void Execute()
        {
            if (_downloadInteractionContainer != null)
            {
                try
                {
                    MapPTDD();
                }
                catch (System.Exception)
                {
                    throw;
                }
            }
        }

        #endregion

        #region Private Methods
        private void MapPTDD()
        {
            //Changed to support integrated therapy device data.
            if (_downloadInteractionContainer.SerialzedType == Philips.Respironics.TherapyDataContainers.Base.StoredTherapyDataTypes.PTD)
            {
                _therapyDeviceData = null;

                EncoreTypeSerializer.DeSerializePTD(new Encore.DAL.Serialization.ImEncoreVersioned()
                {
                    SerializedData = _downloadInteractionContainer.TherapyData,
                    Version = _downloadInteractionContainer.Version,
                    VersionedType = Philips.Respironics.TherapyDataContainers.Base.StoredTherapyDataTypes.PTD
                }, out _therapyDeviceData);                
            }
            //Changed to support integrated therapy device data.
            else
            {
                _therapyDeviceData =
                        TherapyDataConversion.ConvertByteArrayToPTD(_downloadInteractionContainer.TherapyData, _downloadInteractionContainer.SerialzedType);

                // Patch the values into the therapy device data
                _therapyDeviceData.TransportSource = _downloadInteractionContainer.TransportSource;
                _therapyDeviceData.SerialNumber = _downloadInteractionContainer.DeviceSerial;
                _therapyDeviceData.ModelNumber = _downloadInteractionContainer.DeviceModel;
                _therapyDeviceData.DeviceFirmwareVersion = _downloadInteractionContainer.DeviceFirmwareVersion;
                _therapyDeviceData.ModemEncoreID = null;
            }

            _therapyDeviceData.ChannelSets = _downloadInteractionContainer.Channels;

            //Changed to support integrated therapy device data.
            if (_downloadInteractionContainer.SerialzedType != Philips.Respironics.TherapyDataContainers.Base.StoredTherapyDataTypes.PTD)
            {
                //Gets any integrated waveform data stored within the therapy device data
                //Integrates it into the therapy session.
                TherapyDataConversion.IntegrateWaveformDataIntoPTDSessions(_therapyDeviceData);
            }

            // anyThing coming via this method is from an email
            _therapyDeviceData.TransportSource = Philips.Respironics.TherapyDataContainers.Base.TransportTypes.Email;

            var results = TherapyDataValidation.ValidateTherapyDeviceData(_therapyDeviceData);
            if (!results.IsValid)
            {
                EncoreIdentity identity = (EncoreIdentity)System.Threading.Thread.CurrentPrincipal.Identity;
                Log.LogError("Error Mapping Download Interaction - username:" + identity.Name + ", companyid: " + identity.CompanyId + ", entityID: " + _therapyDeviceData.DownloadInteractionID, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
                foreach (var validateResult in results)
                    Log.LogDebug(validateResult.Message, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
                // if message type is not valid than we should fault, don't save a bad message and to allow
                // EncoreMessenger to retry
                throw new EncoreNetException("Created TherapyDeviceData from DownloadInteraction Container is not valid");
            }
        }
        #endregion
    }
}
