/*
 * Turns a 2.x device prescription container into the DeviceRxData held in InteractionBase. The
 * caller sets CompanyID, DevicePrescriptionContainer and InteractionBase, then calls Execute; with
 * no container, Execute does nothing. MapPrescription copies the device, serial number, prescriber
 * and state. It then fills one settings set per container settings list, converting each value by
 * its declared type. FinishPrescription adds the default settings, validates the result and stores
 * its checksum. Bad input ends the mapping with an EncoreException, and changes already made stay
 * on the object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Encore.BL.Interface.Prescription;
using Encore.BL.Infrastructure;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DI;
using Encore.BulkImport;
using Encore.DataContainers.Prescription;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.EDI.DataContainers;

namespace Encore.BL.Entity
{
    /// <summary>
    /// This class will map the 2.x device prescription container to Encore's InteractionData. The container already
    /// carries Encore's own device code, setting ids and values, so each setting is taken over as it is.
    /// </summary>
    public class MapDevicePrescription2
    {
        private DevicePrescription2DT _devicePrescriptionContainer;
        private InteractionData _interactionBase;
        private BulkImportFacade _bulkImportFacade;
        /// <summary>
        /// Company used to resolve the prescriber's external GUID.
        /// </summary>
        private int companyId;

        #region Constructors

        /// <summary>
        /// One bulk import facade per mapper, reused for prescriber lookups.
        /// </summary>
        public MapDevicePrescription2()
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

        public DevicePrescription2DT DevicePrescriptionContainer
        {
            get { return _devicePrescriptionContainer; }
            set { _devicePrescriptionContainer = value; }
        }

        /// <summary>
        /// Must hold a DeviceRxData, because Execute casts it and changes it in place.
        /// </summary>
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
                    // The cast throws InvalidCastException for any other InteractionData type.
                    DeviceRxData deviceRxData = (DeviceRxData)_interactionBase;
                    MapPrescription(_devicePrescriptionContainer, deviceRxData, _bulkImportFacade, companyId);
                    FinishPrescription(deviceRxData);
                    // The same object is assigned back, so callers read the mapped prescription
                    // through InteractionBase.
                    this._interactionBase = deviceRxData;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps device, serial number, prescriber, state and the settings sets of the container onto the prescription.
        /// </summary>
        private static void MapPrescription(DevicePrescription2DT container, DeviceRxData deviceRxData,
            BulkImportFacade bulkImportFacade, int companyId)
        {
            // A blank or whitespace device is rejected before anything is changed, and the message
            // carries the container's entity id.
            if (String.IsNullOrWhiteSpace(container.Device))
            {
                throw new EncoreException("Device prescription without device. Entity ID : " + container.EntityId);
            }

            deviceRxData.Device = container.Device;
            deviceRxData.Equipment.SerialNumber = container.SerialNumber;
            // Guid.Empty means no prescriber; otherwise the external GUID is turned into the
            // Encore id mapped to it for PrescriberPerson.
            if (container.PrescribedBy != Guid.Empty)
            {
                deviceRxData.PrescribedByPersonID = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.PrescriberPerson, container.PrescribedBy.ToString());
            }

            // A prescription sent via smart card is recorded as uploaded and downloaded; any other
            // starts as new and unsent.
            if (container.SentViaSmartCard)
            {
                deviceRxData.RxState = PrescriptionState.Uploaded;
                deviceRxData.PrescriptionType = PrescriptionTypes.Downloaded;
            }
            else
            {
                deviceRxData.RxState = PrescriptionState.NewOrUnsent;
                deviceRxData.PrescriptionType = PrescriptionTypes.New;
            }
            deviceRxData.CircuitType = "NA";

            deviceRxData.CreatePrescription();
            // Settings go into the last set in the list, the one just created.
            AssignDeviceSettings(container.Settings, deviceRxData.DeviceRxSettings[deviceRxData.DeviceRxSettings.Count - 1]);
            // The as cast lets MapDevicePrescription3 reuse this path. A 2.x container gives null
            // and only one set, and a second set is created only when secondary settings are
            // present and not empty.
            DevicePrescription3DT container3 = container as DevicePrescription3DT;
            if (container3 != null && container3.SecondarySettings != null && container3.SecondarySettings.Count > 0)
            {
                deviceRxData.CreatePrescription();
                AssignDeviceSettings(container3.SecondarySettings, deviceRxData.DeviceRxSettings[deviceRxData.DeviceRxSettings.Count - 1]);
            }
        }

        /// <summary>
        /// Adds one DeviceRxSetting per container setting to the settings set.
        /// </summary>
        private static void AssignDeviceSettings(List<DeviceRxSettingDT> settings, Dictionary<string, DeviceRxSetting> target)
        {
            // A null list leaves the set empty, but a null entry or a blank id aborts the whole
            // mapping.
            if (settings == null)
            {
                return;
            }
            foreach (DeviceRxSettingDT setting in settings)
            {
                if (setting == null || String.IsNullOrWhiteSpace(setting.SettingId))
                {
                    throw new EncoreException("Device setting without setting id.");
                }
                Type valueType = GetValueType(setting);
                // AddDeviceSetting replaces by id, so with two "CPAP" entries of "10" and "12" the
                // set keeps 12.
                DevicePrescriptionUtilities.AddDeviceSetting(target, new DeviceRxSetting(setting.SettingId, valueType, ConvertValue(setting, valueType)));
            }
        }

        /// <summary>
        /// Adds the default settings, then checks the prescription and sets its checksum.
        /// </summary>
        private static void FinishPrescription(DeviceRxData deviceRxData)
        {
            // Defaults go into DeviceRxSettings[0]. They are added before validation and the
            // checksum so that both include them.
            DevicePrescriptionUtilities.AddDeviceSettings(deviceRxData);
            // The business object from DI must be a BusinessLogicObject<DeviceRxData>; it checks
            // and hashes the data assigned to it.
            IDeviceRxBO deviceRxBO = (IDeviceRxBO)DIContext.GetObject("DeviceRxBO");
            ((BusinessLogicObject<DeviceRxData>)deviceRxBO).Data = deviceRxData;
            if (!deviceRxBO.IsValid)
            {
                throw new EncoreException("Device prescription is invalid");
            }
            // The checksum is taken last, after every setting is in place.
            deviceRxData.CheckSum = deviceRxBO.CalculateChecksum();
        }

        private static Type GetValueType(DeviceRxSettingDT setting)
        {
            // Names must match exactly, including case, so "int" or "decimal" are rejected.
            switch (setting.ValueType)
            {
                case "Int32":
                    return typeof(System.Int32);
                case "Decimal":
                    return typeof(System.Decimal);
                case "String":
                    return typeof(System.String);
                default:
                    throw new EncoreException("Unsupported value type '" + setting.ValueType + "' of device setting " + setting.SettingId + ".");
            }
        }

        private static object ConvertValue(DeviceRxSettingDT setting, Type valueType)
        {
            // String values keep their whitespace, and null becomes an empty string.
            if (valueType == typeof(System.String))
            {
                return setting.Value ?? String.Empty;
            }

            // Numeric text is trimmed and parsed with the invariant culture. " 10.5 " gives the
            // decimal 10.5, while "10.0" fails as Int32 because NumberStyles.Integer allows no
            // decimal point.
            string value = setting.Value == null ? String.Empty : setting.Value.Trim();
            if (valueType == typeof(System.Int32))
            {
                int intValue;
                if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                {
                    return intValue;
                }
            }
            else
            {
                decimal decimalValue;
                if (Decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalValue))
                {
                    return decimalValue;
                }
            }
            // Reached for null, empty or unparsable numeric values.
            throw new EncoreException("Invalid value '" + setting.Value + "' of device setting " + setting.SettingId + ".");
        }

        #endregion
    }
}
