/*
 * Converts one imported device prescription record into Encore's DeviceRxData. A caller sets
 * CompanyID, DevicePrescriptionContainer and InteractionBase, which must already hold a
 * DeviceRxData, and then calls Execute, which fills that same object in place. Execute works out
 * the device name, the therapy mode and its attribute, the prescriber ID and the prescription
 * state, then passes the setting list to AssignDeviceSettings. That method uses
 * GetDeviceSettingsDefinition to turn each imported setting definition into an Encore setting ID
 * and type, converts the raw value with ConvertValueType, applies per-device and per-setting
 * adjustments, and stores the results in the first settings collection. The checksum is computed
 * last, over the finished data, and an unsupported device type, unit mode or setting definition
 * stops the mapping with an EncoreException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Encore.BL.Interface.Prescription;
using Encore.BL.Infrastructure;
using Encore.Utilities;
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
    /// This class will map the custom devicePrescriptionContainer to Encore's InteractionData.
    /// </summary>
    public class MapDevicePrescription
    {
        /// <summary>
        /// Imported record that Execute reads. When it is null, Execute leaves InteractionBase
        /// untouched.
        /// </summary>
        private DevicePrescriptionDT _devicePrescriptionContainer;
        /// <summary>
        /// Target of the mapping. Execute casts it to DeviceRxData, fills it in place and assigns
        /// it back, so the same instance comes out through InteractionBase.
        /// </summary>
        private InteractionData _interactionBase;
        /// <summary>
        /// Resolves the prescriber's imported ID to an Encore person ID during Execute.
        /// </summary>
        private BulkImportFacade _bulkImportFacade;
        /// <summary>
        /// Company scope for the prescriber lookup. It stays 0 unless CompanyID is set before
        /// Execute.
        /// </summary>
        private int companyId;     

        #region Constructors

        /// <summary>
        /// Obtains the bulk-import facade once per instance, so repeated Execute calls on the same
        /// object share it.
        /// </summary>
        public MapDevicePrescription()
        {
            _bulkImportFacade = BulkImportFacade.Factory();            
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Must be set before Execute for records that name a prescriber, because it scopes the
        /// prescriber lookup.
        /// </summary>
        public int CompanyID
        {
            get { return companyId; }
            set { companyId = value; }
        }

        /// <summary>
        /// Input for Execute. If it is null, Execute does nothing.
        /// </summary>
        public DevicePrescriptionDT DevicePrescriptionContainer
        {
            get { return _devicePrescriptionContainer; }
            set { _devicePrescriptionContainer = value; }
        }

        /// <summary>
        /// Must hold a DeviceRxData before Execute. After Execute it returns that same object, now
        /// mapped and checksummed.
        /// </summary>
        public InteractionData InteractionBase
        {
            get { return _interactionBase; }
            set { _interactionBase = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the DeviceRxData held in InteractionBase from the container. The dictionary
        /// collects the EntityIds of records marked as sent by smart card and is touched only for
        /// those records. Dictionary.Add throws ArgumentException if the same EntityId is already
        /// present, for example when one dictionary is passed through a batch that contains a
        /// record twice.
        /// </summary>
        public void Execute(Dictionary<string, bool> devicePrescriptionsSentViaSmartCard)
        {
            try
            {
                // A null container skips all work, including the checksum, and returns without
                // error.
                if (_devicePrescriptionContainer != null)
                {
                    // The cast throws InvalidCastException if InteractionBase holds another
                    // InteractionData subtype. A null InteractionBase passes the cast and then
                    // fails on the next line.
                    DeviceRxData deviceRxData = (DeviceRxData)_interactionBase;
                    deviceRxData.Equipment.SerialNumber = _devicePrescriptionContainer.SerialNumber;
                    // The device string set here drives the SV-specific branch in
                    // AssignDeviceSettings, so the names in GetDevicePrescriptionType must agree
                    // with those case labels. An unsupported type throws after the serial number
                    // has already been written to the target object.
                    deviceRxData.Device = GetDevicePrescriptionType(_devicePrescriptionContainer.DeviceType);
                    string mode = string.Empty;
                    string modeAttribute = string.Empty;
                    // Mode and attribute are decided once, before any settings are written.
                    // GetTherapyMode scans the same settings list for a pressure-support flag, and
                    // AssignDeviceSettings later stores both values as the Mode and ModeAttribute
                    // settings.
                    GetTherapyMode(_devicePrescriptionContainer.UnitMode, _devicePrescriptionContainer.Settings, out mode, out modeAttribute);
                    // An empty Guid means no prescriber. PrescribedByPersonID then keeps whatever
                    // value the target object already had.
                    if (_devicePrescriptionContainer.PrescribedBy != Guid.Empty)
                    {
                        // The Guid is passed in its default ToString form, lowercase with hyphens,
                        // as the imported entity key within the company.
                        deviceRxData.PrescribedByPersonID = _bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.PrescriberPerson, _devicePrescriptionContainer.PrescribedBy.ToString());
                    }

                    // A smart-card record gets state Uploaded and type Downloaded and is also
                    // recorded in the caller's dictionary. Every other record gets NewOrUnsent and
                    // New.
                    if (_devicePrescriptionContainer.SentViaSmartCard)
                    {
                        devicePrescriptionsSentViaSmartCard.Add(_devicePrescriptionContainer.EntityId, true);
                        deviceRxData.RxState = PrescriptionState.Uploaded;
                        deviceRxData.PrescriptionType = PrescriptionTypes.Downloaded;
                    }
                    else
                    {
                        deviceRxData.RxState = PrescriptionState.NewOrUnsent;
                        deviceRxData.PrescriptionType = PrescriptionTypes.New;
                    }
                    // CircuitType is set to NA for every imported record, whatever the device.
                    deviceRxData.CircuitType = "NA";

                    // A null list skips all per-setting mapping, including the Mode and
                    // ModeAttribute entries. An empty list is also skipped, inside
                    // AssignDeviceSettings.
                    if (_devicePrescriptionContainer.Settings != null)
                    {
                        AssignDeviceSettings(_devicePrescriptionContainer.Settings, deviceRxData, mode, modeAttribute);
                    }
                    // Runs whether or not any imported settings were mapped, and after the
                    // imported ones are in place.
                    DevicePrescriptionUtilities.AddDeviceSettings(deviceRxData);
                    // The business object is resolved from the DI container by name. Its Data must
                    // be assigned before CalculateChecksum, because the checksum is computed from
                    // that data.
                    IDeviceRxBO deviceRxBO = (IDeviceRxBO)DIContext.GetObject("DeviceRxBO");
                    ((BusinessLogicObject<DeviceRxData>)deviceRxBO).Data = deviceRxData;
                    // The checksum comes last so that it covers every field and setting written
                    // above. A change to the prescription after this point would leave it stale.
                    deviceRxData.CheckSum = deviceRxBO.CalculateChecksum();
                    // Assigns back the same instance that was cast from InteractionBase, so the
                    // property and the field stay in step.
                    this._interactionBase = deviceRxData;
                }
            }
            catch (System.Exception)
            {
                // A bare throw rethrows with the original stack trace, so EncoreExceptions from
                // the helpers reach the caller unchanged.
                throw;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Translates the imported device enum into the device name stored on DeviceRxData.Device.
        /// Most names equal the enum member's name, but several are spelled differently; for
        /// example, BiPAPautoSV becomes BiPAPAutoSVSmartCard. Any enum value without a case throws
        /// an EncoreException naming the value, so a newly added device type needs a case here
        /// before it can be imported.
        /// </summary>
        private static string GetDevicePrescriptionType(DeviceTypes importedDeviceType)
        {
            string deviceRxType = string.Empty;
            switch (importedDeviceType)
            {
                case DeviceTypes.AriaLX:
                    deviceRxType = "AriaLX";
                    break;

                case DeviceTypes.BiPAPAuto:
                    deviceRxType = "BiPAPAuto";
                    break;
                case DeviceTypes.BiPAPAutoMSeries:
                    deviceRxType = "BiPAPAutoMSeries";
                    break;
                // This string and BiPAPAutoSV_HeartPAP are matched literally in
                // AssignDeviceSettings to switch on the SV breath-rate and inspiration-time
                // handling.
                case DeviceTypes.BiPAPautoSV:
                    deviceRxType = "BiPAPAutoSVSmartCard";
                    break;
                case DeviceTypes.BiPAPAutoSVHeartPAP:
                    deviceRxType = "BiPAPAutoSV_HeartPAP";
                    break;
                case DeviceTypes.BiPAPAVAPS:
                    deviceRxType = "BiPAPAVAPS";
                    break;
                case DeviceTypes.BiPAPHarmony:
                    deviceRxType = "BiPAPHarmony";
                    break;
                // The output name here is not derived from the enum member's name, so searching
                // for one will not find the other.
                case DeviceTypes.BiPAPHarmonyMSeries:
                    deviceRxType = "BiPAPSynchrony";
                    break;
                case DeviceTypes.BiPAPPlus:
                    deviceRxType = "BiPAPPlus";
                    break;
                case DeviceTypes.BiPAPPlusMSeries:
                    deviceRxType = "BiPAPPlusMSeries";
                    break;
                case DeviceTypes.BiPAPPro:
                    deviceRxType = "BiPAPPro";
                    break;
                case DeviceTypes.BiPAPPro2:
                    deviceRxType = "BiPAPPro2"; 
                    break;
                case DeviceTypes.BiPAPST:
                    deviceRxType = "BiPAPST";
                    break;
                case DeviceTypes.BiPAPSynchronyAVAPS:
                    deviceRxType = "BiPAPSynchronyAVAPS";
                    break;
                case DeviceTypes.BiPAPSynchronyS:
                    deviceRxType = "BiPAPSynchronyS";
                    break;
                case DeviceTypes.BiPAPSynchronyST:
                    deviceRxType = "BiPAPSynchronyST";
                    break;
                case DeviceTypes.DuetLX:
                    deviceRxType = "DuetLX";
                    break;
                case DeviceTypes.GenericAutoCPAP:
                    deviceRxType = "GenericAutoCPAP";
                    break;
                case DeviceTypes.GenericBiLevel:
                    deviceRxType = "GenericBiLevel";
                    break;
                case DeviceTypes.GenericCPAP:
                    deviceRxType = "GenericCPAP";
                    break;
                case DeviceTypes.REMstar:
                    deviceRxType = "REMstar";
                    break;
                case DeviceTypes.REMstarAuto:
                    deviceRxType = "REMstarAuto";
                    break;
                case DeviceTypes.REMstarAutoMSeries:
                    deviceRxType = "REMstarAutoMSeries";
                    break;
                case DeviceTypes.REMstarAutoWithCFlexMSeries:
                    deviceRxType = "REMstarAutoWithAFlexMSeries";
                    break;
                case DeviceTypes.REMstarAutoWithCFlex:
                    deviceRxType = "REMstarAutoWithCFlex";
                    break;
                case DeviceTypes.REMstarCFlex:
                    deviceRxType = "REMstarCFlex";
                    break;
                case DeviceTypes.REMstarCFlex2:
                    deviceRxType = "REMstarCFlex2";
                    break;
                case DeviceTypes.REMstarLite:
                    deviceRxType = "REMstarLite";
                    break;
                case DeviceTypes.REMstarMSeries:
                    deviceRxType = "REMstarMSeries";
                    break;
                case DeviceTypes.REMstarNova:
                    deviceRxType = "REMstarNova";
                    break;
                case DeviceTypes.REMstarPhonix:
                    deviceRxType = "REMstarPhonix";
                    break;
                case DeviceTypes.REMstarPlus:
                    deviceRxType = "REMstarPlus";
                    break;
                case DeviceTypes.REMstarPlusMSeries:
                    deviceRxType = "REMstarPlusMSeries";
                    break;
                case DeviceTypes.REMstarPlusWithCFlex:
                    deviceRxType = "REMstarPlusWithCFlex";
                    break;
                case DeviceTypes.REMstarPlusWithSC:
                    deviceRxType = "REMstarPlusWithSC";
                    break;
                case DeviceTypes.REMstarPro:
                    deviceRxType = "REMstarPro";
                    break;
                case DeviceTypes.REMstarPro2WithCFlex:
                    deviceRxType = "REMstarPro2WithCFlex";
                    break;
                case DeviceTypes.REMstarProMSeries:
                    deviceRxType = "REMstarProMSeries";
                    break;
                case DeviceTypes.REMstarProWithCFlex:
                    deviceRxType = "REMstarProWithCFlex";
                    break;
                case DeviceTypes.REMstarSomnia:
                    deviceRxType = "REMstarSomnia";
                    break;
                case DeviceTypes.TravelPAP:
                    deviceRxType = "TravelPAP";
                    break;
                case DeviceTypes.VirtuosoLX:
                    deviceRxType = "VirtuosoLX";
                    break;
                case DeviceTypes.SleepEasy:
                    deviceRxType = "SleepEasy";
                    break;
                case DeviceTypes.REMstarPhonixMSeries:
                    deviceRxType = "REMstarPhonixMSeries";
                    break;
                case DeviceTypes.REMstarSomniaMSeries:
                    deviceRxType = "REMstarSomniaMSeries";
                    break;
                case DeviceTypes.REMstarProEMSeries:
                    deviceRxType = "REMstarProEMSeries";
                    break;
                case DeviceTypes.BiPAPHome:
                    deviceRxType = "BiPAPHome";
                    break;
                case DeviceTypes.BiPAPPVAVAPS:
                    deviceRxType = "BiPAPPVAVAPS";
                    break;
                default:
                    // Reached by any device type not listed above, including enum members added
                    // later.
                    throw new EncoreException("Unsupported Device Type: " + importedDeviceType.ToString() + ".");
            }
            return deviceRxType;
        }

        /// <summary>
        /// Chooses the therapy mode string and its attribute from the imported unit mode. Most unit
        /// modes map to a fixed pair. The BiPAP S, ST, T and PC modes instead read a
        /// pressure-support setting to choose between AVAPS and None. The out values start empty
        /// and are overwritten by every case that does not throw.
        /// </summary>
        private static void GetTherapyMode(UnitModes importedUnitModeID, List<DeviceSettingsDataDT> deviceSettings, out string mode, 
            out string modeAttribute)
        {
            mode = string.Empty;
            modeAttribute = string.Empty;

            DeviceSettingsDataDT pressureSupportSetting = null;
            // A null settings list is treated as empty. That leaves pressureSupportSetting null
            // and yields None for the four conditional modes.
            foreach (DeviceSettingsDataDT d in deviceSettings ?? new List<DeviceSettingsDataDT>())
            {
                // Only these four definitions are consulted here. GetDeviceSettingsDefinition maps
                // four more definitions to AVAPS, and those take effect only later, through the
                // AVAPS override in AssignDeviceSettings.
                if (d.DeviceSettingDefinition == DeviceSettingsTypes.SettingPressureSupport ||
                    d.DeviceSettingDefinition == DeviceSettingsTypes.SettingPressureSupport2 ||
                    d.DeviceSettingDefinition == DeviceSettingsTypes.SettingPressureSupport3 ||
                    d.DeviceSettingDefinition == DeviceSettingsTypes.SettingVSRPressureSupport)
                {
                    pressureSupportSetting = d;
                    // The first match wins, and later pressure-support entries in the list are
                    // ignored for this decision.
                    break;
                }
            }

            switch (importedUnitModeID)
            {
                // Grouped cases share one result; for example, both CPAP and CPAPMSeries yield
                // ModeCPAP with attribute None.
                case UnitModes.CPAP:
                case UnitModes.ModeTBiPAP:
                case UnitModes.ModePCBiPAP:
                case UnitModes.CPAPPatientModeSV:
                case UnitModes.ModePCBiPAPAuto:
                case UnitModes.REMStarAutoConstantMode:
                case UnitModes.TimedSBiPAPMandatory:
                case UnitModes.TimedSBiPAPAssisted:
                case UnitModes.ModeCPAPAuto:
                case UnitModes.ModeTBiPAPAuto:
                case UnitModes.CPAPMSeries:
                case UnitModes.CPAPPatientModeSVMSeries:
                case UnitModes.REMStarAutoConstantModeMSeries:
                    mode = "ModeCPAP";
                    modeAttribute = "None";
                    break;
                // The adaptive and validation modes listed here report AutoCPAP with no attribute.
                case UnitModes.AutoCPAP:
                case UnitModes.amAuto:
                case UnitModes.CPAPValidationModeSV:
                case UnitModes.REMStarAutoAdaptive:
                case UnitModes.VariablePressureSupportCPAPMode:
                    mode = "AutoCPAP";
                    modeAttribute = "None";
                    break;
                case UnitModes.BiLevel:
                case UnitModes.BiLevelPatientModeSV:
                case UnitModes.BiLevelValidationModeSV:
                case UnitModes.ModeSBiPAPST:
                case UnitModes.BiLevelMSeries:
                case UnitModes.BiLevelPatientModeSVMSeries:
                    mode = "BiLevel";
                    modeAttribute = "None";
                    break;
                // Flex variants keep the base mode and carry the comfort feature in the attribute,
                // here BiFlex.
                case UnitModes.BiLevelFlex:
                case UnitModes.BiLevelFlexMSeries:
                case UnitModes.BiLevelPatientModeSVFlex:
                case UnitModes.BiLevelValidationModeSVFlex:
                    mode = "BiLevel";
                    modeAttribute = "BiFlex";
                    break;
                // These map to S without checking pressure support. Among the S results, only
                // ModeSBiPAP consults that setting.
                case UnitModes.ModeSBiPAPAuto:
                case UnitModes.TimedSBiPAPMandatoryMSeries:
                case UnitModes.ModeCPAPAutoMSSeries:
                    mode = "S";
                    modeAttribute = "None";
                    break;
                case UnitModes.ModeTBiPAPSTMSeries:
                case UnitModes.ModeTBiPAPAutoMSSeries:
                case UnitModes.TimedTBiPAPMandatoryMSeries:
                    mode = "ST";
                    modeAttribute = "None";
                    break;
                case UnitModes.ModeTBiPAPTMSeries:
                case UnitModes.ModeTBiPAPAutoVS:
                    mode = "T";
                    modeAttribute = "None";
                    break;
                case UnitModes.ModePCBiPAPPCMSeries:
                case UnitModes.ModePCBiPAPAutoVS:
                    mode = "PC";
                    modeAttribute = "None";
                    break;
                case UnitModes.CPAPPSFlex:
                case UnitModes.REMStarAutoConstantFlex:
                case UnitModes.CPAPPatientModeSVFlex:
                case UnitModes.CPAPValidationModeSVFlex:
                    mode = "ModeCPAP";
                    modeAttribute = "CFlex";
                    break;
                // Gives mode S with attribute BiFlex. A later AVAPS setting that is on replaces
                // BiFlex with AVAPS, because S is one of the modes the override accepts.
                case UnitModes.BiLevelFlexPVAvapsMSeries:
                case UnitModes.BiLevelFlexPVAvaps:
                    mode = "S";
                    modeAttribute = "BiFlex";
                    break;
                case UnitModes.AutoCPAPFlex:
                case UnitModes.amAutoPT:
                    mode = "AutoCPAP";
                    modeAttribute = "CFlex";
                    break;
                case UnitModes.BIPAPAutoBiLevel:
                case UnitModes.BiPAPAutoBiLevelMSeries:
                    mode = "AutoBiLevel";
                    modeAttribute = "None";
                    break;
                case UnitModes.BiPAPAutoBiLevelFlex:
                case UnitModes.BiPAPAutoBiLevelFlexMSeries:
                    mode = "AutoBiLevel";
                    modeAttribute = "BiFlex";
                    break;
                // The only unit mode mapped to the AFlex attribute.
                case UnitModes.AutoCPAPAFlex:
                    mode = "AutoCPAP";
                    modeAttribute = "AFlex";
                    break;
                // Both of these unit modes map to ASV, which the AVAPS override in
                // AssignDeviceSettings does not accept.
                case UnitModes.SBiPAPST:
                case UnitModes.ModeSBiPAPSTVS:
                    mode = "ASV";
                    modeAttribute = "None";
                    break;
                // The attribute depends on the pressure-support value. For example, ModeSBiPAP
                // with a SettingPressureSupport entry whose Value is the string 1 gives S and
                // AVAPS. A Value of on or 0, or no such entry, gives S and None, because the
                // comparison is an exact string match.
                case UnitModes.ModeSBiPAP:
                    mode = "S";

                    if(pressureSupportSetting != null && pressureSupportSetting.Value == "1")
                    {
                        modeAttribute = "AVAPS";
                    }
                    else
                    {
                        modeAttribute = "None";
                    }
                    break;
                // Same rule as ModeSBiPAP, but the mode is ST.
                case UnitModes.ModeTBiPAPST:
                    mode = "ST";
                    if (pressureSupportSetting != null && pressureSupportSetting.Value == "1")
                    {
                        modeAttribute = "AVAPS";
                    }
                    else
                    {
                        modeAttribute = "None";
                    }
                    break;
                // Same rule again, with mode T.
                case UnitModes.ModeTBiPAPT:
                    mode = "T";
                    if (pressureSupportSetting != null && pressureSupportSetting.Value == "1")
                    {
                        modeAttribute = "AVAPS";
                    }
                    else
                    {
                        modeAttribute = "None";
                    }
                    break;
                // Same rule again, with mode PC.
                case UnitModes.ModePCBiPAPPC:
                    mode = "PC";
                    if (pressureSupportSetting != null && pressureSupportSetting.Value == "1")
                    {
                        modeAttribute = "AVAPS";
                    }
                    else
                    {
                        modeAttribute = "None";
                    }
                    break;
                default:
                    // Unknown unit modes throw. By this point Execute has already set the serial
                    // number and device on the target.
                    throw new EncoreException("Unit mode not supported.");
            }
        }

        /// <summary>
        /// Writes the imported settings into DeviceRxSettings[0]. It first creates the prescription
        /// and adds Mode and ModeAttribute. For each setting it then resolves the Encore ID and
        /// type, converts the value, and either stores it or, for AVAPS, uses it only to adjust
        /// ModeAttribute. Some settings add dependent entries: an SV breath rate adds
        /// BackupBreathSetting, a linear RampShape adds RampTime, and AutoOff adds AutoOn when it
        /// is missing.
        /// </summary>
        private static void AssignDeviceSettings(List<DeviceSettingsDataDT> deviceSettings,
            DeviceRxData devicePrescription, string mode, string modeAttribute)
        { 
            object deviceSettingValue;
            DeviceRxSetting deviceRxSetting = null;
            string settingID = string.Empty;
            DeviceRxSetting backUpSetting = null;
            // An empty list does nothing at all: no prescription is created and no Mode or
            // ModeAttribute entries are added.
            if (deviceSettings.Count > 0)
            {
                // Called before any access to DeviceRxSettings[0], which every write in this
                // method targets.
                devicePrescription.CreatePrescription();
                // Mode and ModeAttribute go in before the loop so that UpdateModeAttribute can
                // find ModeAttribute when an AVAPS setting turns up.
                AssignModeAndModeAttributeSettings(devicePrescription, mode, modeAttribute);

                foreach (DeviceSettingsDataDT setting in deviceSettings)
                {
                    // Check if the device type is supported by the local version of the Encore (if supported, 
                    // GetDeviceSettingsDefinition function will return a supported definition)
                    Type settingType;
                    // Maps the imported definition to an Encore setting ID and the CLR type its
                    // value is converted to. An unsupported definition throws inside this call, so
                    // one bad setting aborts the whole record.
                    settingID = GetDeviceSettingsDefinition(
                        setting.DeviceSettingDefinition, out settingType);

                    if (String.IsNullOrEmpty(settingID))
                    {
                        throw new EncoreException("Unsupported Device Setting Definition");
                    }

                    // Only the two SV device names get special handling for BreathRate and
                    // TimedInspiration. Every other device converts every setting the same way.
                    switch (devicePrescription.Device)
                    {
                        case "BiPAPAutoSV_HeartPAP":
                        case "BiPAPAutoSVSmartCard":
                            switch (settingID)
                            {
                                case "BreathRate":
                                    // A numeric rate keeps its own value, looked up and converted,
                                    // and is paired with BackupBreathSetting 2.
                                    if (Utility.IsNumeric(setting.Value))
                                    {
                                        deviceSettingValue = ConvertValueType(DeviceSettingUtilities.GetDeviceSettingValue(settingID, setting.Value), settingType);
                                        deviceRxSetting = new DeviceRxSetting(settingID, settingType, deviceSettingValue);
                                        // For BiPap SV: When the Min. Respiratory Rate setting is not zero (Off),
                                        // the backup breath will be always On (ST).
                                        backUpSetting = new DeviceRxSetting("BackupBreathSetting", typeof(int), 2);
                                        // The backup entry is added at once, before the breath
                                        // rate itself is stored after the switch.
                                        DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], backUpSetting);
                                    }
                                    else if (setting.Value.ToLower() == "auto") //Possible values for Breath Rate are 0-50,AUTO,OFF, So auto should be mapped to minValue i.e is 4
                                    {
                                        // Auto and off both store the rate 4 and differ only in
                                        // BackupBreathSetting: 1 for auto and 0 for off. The text
                                        // check is case-insensitive, so AUTO and Auto match as
                                        // well.
                                        deviceSettingValue = ConvertValueType(DeviceSettingUtilities.GetDeviceSettingValue(settingID, 4), settingType);
                                        deviceRxSetting = new DeviceRxSetting(settingID, settingType, deviceSettingValue);
                                        backUpSetting = new DeviceRxSetting("BackupBreathSetting", typeof(int), 1);
                                        DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], backUpSetting);
                                    }
                                    else if (setting.Value.ToLower() == "off")
                                    {
                                        // Off keeps the same rate value as auto. The off state is
                                        // carried by BackupBreathSetting 0, not by the rate.
                                        deviceSettingValue = ConvertValueType(DeviceSettingUtilities.GetDeviceSettingValue(settingID, 4), settingType);
                                        deviceRxSetting = new DeviceRxSetting(settingID, settingType, deviceSettingValue);
                                        backUpSetting = new DeviceRxSetting("BackupBreathSetting", typeof(int), 0);
                                        DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], backUpSetting);
                                    }
                                    break;
                                // A non-numeric inspiration time, for example AUTO, falls back to
                                // 5.0 before lookup and conversion to decimal.
                                case "TimedInspiration":
                                    if (Utility.IsNumeric(setting.Value))
                                    {
                                        deviceSettingValue = ConvertValueType(DeviceSettingUtilities.GetDeviceSettingValue(settingID, setting.Value), settingType);
                                    }
                                    else
                                    {
                                        deviceSettingValue = ConvertValueType(DeviceSettingUtilities.GetDeviceSettingValue(settingID, 5.0m), settingType);
                                    }

                                    deviceRxSetting = new DeviceRxSetting(settingID, settingType, ConvertValueType(deviceSettingValue, settingType));
                                    break;
                                default:
                                    deviceSettingValue = ConvertValueType(DeviceSettingUtilities.GetDeviceSettingValue(settingID, setting.Value), settingType);
                                    deviceRxSetting = new DeviceRxSetting(settingID, settingType, ConvertValueType(deviceSettingValue, settingType));
                                    break;
                            }
                            break;
                        default:
                            // Default path for all other devices: the value goes through
                            // GetDeviceSettingValue and then through ConvertValueType to the type
                            // chosen by GetDeviceSettingsDefinition.
                            deviceSettingValue = ConvertValueType(DeviceSettingUtilities.GetDeviceSettingValue(settingID, setting.Value), settingType);
                            deviceRxSetting = new DeviceRxSetting(settingID, settingType, ConvertValueType(deviceSettingValue, settingType));
                            break;

                    }
                    if (deviceRxSetting != null)
                    {
                        // AVAPS is never stored as a setting of its own. It only acts on
                        // ModeAttribute.
                        if (deviceRxSetting.ID == "AVAPS")
                        {
                            // Overwrite ModeAttribute to AVAPS if AVAPS is On. This logic is originated for BiPAP S, ST
                            // PC, others will do not need to do overwriting.
                            if (deviceRxSetting.CurrentValue.ToString() == "1" ||
                                deviceRxSetting.CurrentValue.ToString().ToLower() == "on")
                            {
                                // Only overwrite ModeAttribute to AVAPS if mode is S, PC, ST, or T.
                                switch (mode)
                                {
                                    // For example, mode S with attribute None from GetTherapyMode
                                    // plus an AVAPS setting of 1 ends as S with AVAPS. The same
                                    // setting under ModeCPAP or ASV leaves the attribute
                                    // unchanged.
                                    case "S":
                                    case "ST":
                                    case "T":
                                    case "PC":
                                        UpdateModeAttribute(devicePrescription, "AVAPS");
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Every setting except AVAPS is added to the first settings collection
                            // through the shared utility.
                            DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], deviceRxSetting);
                        }
                    }

                    //need to map RampTime=5 if ramp Shape is 0 i.e is linear
                    if (settingID == "RampShape" && Convert.ToInt32(deviceRxSetting.CurrentValue) == 0)
                    {
                        // For example, a RampShape that converts to 0 adds RampTime 5 right after
                        // it. The check reads the setting just built, which for RampShape is
                        // always produced by a default branch, so it is the RampShape entry.
                        deviceRxSetting = new DeviceRxSetting("RampTime", typeof(int), 5);
                        DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], deviceRxSetting);
                    }
                    else if (settingID == "AutoOff")  //auto on is a child of auto off in M2 import.
                    {
                        DeviceRxSetting autoOnSetting = null;
                        // Only an AutoOn entry already stored, from earlier in the list, prevents
                        // the default of 0 here.
                        if (!devicePrescription.DeviceRxSettings[0].TryGetValue("AutoOn", out autoOnSetting))
                        {
                            deviceRxSetting = new DeviceRxSetting("AutoOn", typeof(int), 0);
                            DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], deviceRxSetting);
                        }
                    }
                }
                // Runs once, after every setting and dependent entry is in place, so it sees the
                // complete set.
                LegacyPrescriptionMapper.HandleSettingConversionIssues(ref devicePrescription);
            }
        }

        /// <summary>
        /// Converts a raw setting value to the CLR type chosen by GetDeviceSettingsDefinition.
        /// Int32 accepts the words on, off and auto in any case. Decimal accepts N/A and either
        /// decimal separator. A type other than Boolean, Int32, Decimal or String yields null.
        /// </summary>
        private static object ConvertValueType(object value, Type type)
        {
            object convertedValue = null;
            if (type == typeof(System.Boolean))
            {
                // Convert.ToBoolean accepts True or False text, or a number, where any nonzero
                // value is true.
                convertedValue = Convert.ToBoolean(value);
            }
            else if (type == typeof(System.Int32))
            {
                // Words are compared in lowercase, so On, OFF and Auto all match.
                if (value.ToString().ToLower() == "on")
                {
                    convertedValue = 1;  // On
                }
                else if (value.ToString().ToLower() == "off")
                {
                    convertedValue = 0;  // Off
                }
                else if (value.ToString().ToLower() == "auto")
                {
                    // Auto counts as on, giving 1.
                    convertedValue = 1;  // On
                }
                else
                {
                    // Other input goes to Convert.ToInt32. Numeric text such as 12 parses, while
                    // text with a decimal point throws FormatException. A decimal value such as
                    // 2.5 rounds to even, giving 2, while 3.5 gives 4.
                    convertedValue = Convert.ToInt32(value);
                }
            }
            else if (type == typeof(System.Decimal))
            {
                if (value.ToString().ToUpper() == "N/A")
                {
                    // N/A becomes decimal 1.
                    convertedValue = Convert.ToDecimal(1.0f);
                }
                else
                {
                    // The following logic was needed for Spanish Language 
                    NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
                    // Both . and , are rewritten to the current culture's decimal separator, and
                    // the text is then parsed with that culture. For example, under a culture that
                    // uses a comma, 12.5 becomes 12,5 and parses as twelve and a half. Under a
                    // culture that uses a point, 12,5 becomes 12.5 with the same result.
                    string tmpValue = value.ToString().Replace(".", numberFormatInfo.NumberDecimalSeparator);
                    tmpValue = tmpValue.Replace(",", numberFormatInfo.NumberDecimalSeparator);
                    value = tmpValue;
                    convertedValue = Convert.ToDecimal(value);
                }
            }
            else if (type == typeof(System.String))
            {
                // String targets, such as MaskReminderText and ComfortType, pass through
                // Convert.ToString with no on, off or separator handling.
                convertedValue = Convert.ToString(value);
            }
            // Null when the type is none of the four handled above.
            return convertedValue;
        }
        /// <summary>
        /// Assign the Mode and ModeAttribute settings.
        /// </summary>
        /// <param name="devicePrescription">Device prescription under implementation.</param>
        /// <param name="mode">Mode</param>
        /// <param name="modeAttribute">Mode attribute</param>
        private static void AssignModeAndModeAttributeSettings(DeviceRxData devicePrescription, string mode, 
            string modeAttribute)
        {
            // Both entries are typed as string. ModeAttribute must exist here so that
            // UpdateModeAttribute can change it later.
            DeviceRxSetting deviceRxModeSetting = new DeviceRxSetting("Mode", typeof(System.String), mode);
            DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], deviceRxModeSetting);
            DeviceRxSetting deviceRxModeAttributeSetting = new DeviceRxSetting("ModeAttribute", typeof(System.String), modeAttribute);
            DevicePrescriptionUtilities.AddDeviceSetting(devicePrescription.DeviceRxSettings[0], deviceRxModeAttributeSetting);
        }

        /// <summary>
        /// Update Mode attribute for a prescription of BiPAP S, ST, PC, and T prescription.
        /// </summary>
        /// <param name="devicePrescription"></param>
        /// <param name="newModeAttribute"></param>
        private static void UpdateModeAttribute(DeviceRxData devicePrescription, string newModeAttribute)
        {
            DeviceRxSetting modeAttributeSetting = null;
            // If ModeAttribute was never added, the update is silently skipped. Otherwise the
            // existing setting object is changed in place, and no new entry is added.
            if (devicePrescription.DeviceRxSettings[0].TryGetValue("ModeAttribute", out modeAttributeSetting))
            {
                modeAttributeSetting.CurrentValue = newModeAttribute;
            }
        }

        /// <summary>
        /// Collapses the many imported setting definitions into the Encore setting IDs that
        /// AssignDeviceSettings understands, and picks the CLR type for ConvertValueType: Decimal
        /// for pressures, Int32 for switches, levels and times, and String for text. Several IDs
        /// trigger extra handling later, among them BreathRate, TimedInspiration, AVAPS, RampShape
        /// and AutoOff. An unlisted definition throws an EncoreException, which aborts the whole
        /// record.
        /// </summary>
        private static string GetDeviceSettingsDefinition(DeviceSettingsTypes importedDeviceSettingsDefinition,
                                                          out Type settingType)
        {
            string deviceSettingDefinition = string.Empty;
            switch (importedDeviceSettingsDefinition)
            {
                case DeviceSettingsTypes.CPAP:                       // CPAP settings
                case DeviceSettingsTypes.SettingClampCPAP:
                case DeviceSettingsTypes.SettingStandardPressure:
                case DeviceSettingsTypes.PressurizingMin:
                case DeviceSettingsTypes.SettingBasePressure:
                case DeviceSettingsTypes.SettingEssentialTreatmentPressure:
                case DeviceSettingsTypes.TreatmentPressure:
                case DeviceSettingsTypes.Pressure:
                case DeviceSettingsTypes.SettingTreatPressure:
                case DeviceSettingsTypes.SettingPressure:
                case DeviceSettingsTypes.FixedPressure:
                case DeviceSettingsTypes.SettingAutoPressure:
                case DeviceSettingsTypes.SettingVPTStart:
                case DeviceSettingsTypes.SettingTargetPressure:
                case DeviceSettingsTypes.SettingVPSStart:
                case DeviceSettingsTypes.SettingYPrescription:
                case DeviceSettingsTypes.SettingPressureRequest:
                    // Pressure values are decimal, so they go through the culture-aware separator
                    // handling in ConvertValueType.
                    deviceSettingDefinition = "CPAP";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingPRShape:             // RampShape settings
                case DeviceSettingsTypes.PRCategory:
                case DeviceSettingsTypes.SettingPRShape1:
                case DeviceSettingsTypes.PRShape:
                case DeviceSettingsTypes.PRShape1:
                case DeviceSettingsTypes.SettingVSRPRShape:
                case DeviceSettingsTypes.SettingPRVelvetCategory:
                case DeviceSettingsTypes.SettingPRShape2:
                case DeviceSettingsTypes.PRShape2:
                case DeviceSettingsTypes.SettingVSRPRShape1:
                case DeviceSettingsTypes.SettingIPRShape:
                case DeviceSettingsTypes.SettingPRVelvetShape:
                case DeviceSettingsTypes.SettingPRVelvetShape1:
                case DeviceSettingsTypes.PRVelvetShape:
                case DeviceSettingsTypes.SettingPRShapeDF:
                    // A RampShape that converts to 0 makes AssignDeviceSettings add RampTime 5.
                    deviceSettingDefinition = "RampShape";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingPRTime:              //  RampTime settings
                case DeviceSettingsTypes.SettingPRTime1:
                case DeviceSettingsTypes.PRTime:
                case DeviceSettingsTypes.PRTime1:
                case DeviceSettingsTypes.PRTimePatientAccess:
                case DeviceSettingsTypes.SettingVSRPRTime:
                case DeviceSettingsTypes.SettingIPRTime:
                case DeviceSettingsTypes.SettingInitialRampTime:
                case DeviceSettingsTypes.SettingStepRampTime:
                case DeviceSettingsTypes.SettingREMRampTime:
                case DeviceSettingsTypes.SettingWASORampTime:
                case DeviceSettingsTypes.SettingPASORampPeriod:
                case DeviceSettingsTypes.SettingRampTime:
                case DeviceSettingsTypes.SettingRampPeriod:
                case DeviceSettingsTypes.SettingVSSRampPeriod:
                case DeviceSettingsTypes.SettingRampPeriod2:
                case DeviceSettingsTypes.SettingRampTime1:
                case DeviceSettingsTypes.SettingRampRate:
                case DeviceSettingsTypes.SettingRampPeriod1:
                case DeviceSettingsTypes.SettingVSRRampTime:
                case DeviceSettingsTypes.SettingInitialRamp:
                case DeviceSettingsTypes.SettingRiseTime:
                case DeviceSettingsTypes.RampPeriodPB:
                case DeviceSettingsTypes.SettingIPRRampPeriod:
                case DeviceSettingsTypes.SettingPRVelvetTime:
                case DeviceSettingsTypes.SettingPRVelvetTime1:
                case DeviceSettingsTypes.SettingPRVelvetTimePatientAccess:
                case DeviceSettingsTypes.SettingIPRVelvetTime:
                case DeviceSettingsTypes.SettingVSRPRVelvetTime:
                case DeviceSettingsTypes.SettingInitialRampVelvetTime:
                case DeviceSettingsTypes.SettingStepRampVelvetTime:
                case DeviceSettingsTypes.SettingREMRampVelvetTime:
                case DeviceSettingsTypes.SettingRampVelvetTime:
                case DeviceSettingsTypes.SettingRampVelvetPeriod:
                case DeviceSettingsTypes.SettingVSSRampVelvetPeriod:
                case DeviceSettingsTypes.SettingRampVelvetTime1:
                case DeviceSettingsTypes.SettingVSRRampVelvetTime:
                case DeviceSettingsTypes.SettingInitialRampVelvetRamp:
                    deviceSettingDefinition = "RampTime";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingAutoOn:            // AutoOn settings
                case DeviceSettingsTypes.SettingAutoOn1:
                case DeviceSettingsTypes.SettingAutoTPT:
                case DeviceSettingsTypes.SettingAutoOn2:
                case DeviceSettingsTypes.SettingWASOAutoOn:
                case DeviceSettingsTypes.SettingPVCAutoOn:
                case DeviceSettingsTypes.SettingAutoOn3:
                    deviceSettingDefinition = "AutoOn";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.MachineOffTime:           // AutoOff settings
                case DeviceSettingsTypes.SettingAutoOff:
                case DeviceSettingsTypes.SettingAutoOff1:
                case DeviceSettingsTypes.SettingLinkRemoteTime:
                case DeviceSettingsTypes.SettingAutoOff3:
                case DeviceSettingsTypes.SettingWASOAutoOff:
                case DeviceSettingsTypes.SettingAutoOff2:
                case DeviceSettingsTypes.SettingAutoOff4:
                case DeviceSettingsTypes.SettingVSRAutoOff:
                case DeviceSettingsTypes.SettingPVCAutoOff:
                case DeviceSettingsTypes.SettingAutoOffPB:
                case DeviceSettingsTypes.SettingIPRAutoOff:
                case DeviceSettingsTypes.MachineOffTime1:
                    // AutoOff also makes AssignDeviceSettings add AutoOn 0 when no AutoOn has been
                    // stored yet.
                    deviceSettingDefinition = "AutoOff";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingAutoOffMaskAlert:  // AutoOffMaskAlert settings
                case DeviceSettingsTypes.SettingBiPAPAutoOffMaskAlert:
                case DeviceSettingsTypes.AutoOffMaskAlert:
                case DeviceSettingsTypes.SettingWASOAutoOffMaskAlert:
                case DeviceSettingsTypes.SettingAutoOffMaskAlert1:
                    deviceSettingDefinition = "AutoOffMaskAlert";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingMinClamp:       // MinPressure settings
                case DeviceSettingsTypes.SettingAutoMinPressure:
                case DeviceSettingsTypes.SettingMinPressure:
                case DeviceSettingsTypes.SettingVSRAutoMinPressure:
                case DeviceSettingsTypes.SettingMinPressurePB:
                case DeviceSettingsTypes.SettingMinPressure1:
                case DeviceSettingsTypes.SettingMinPressure2:
                case DeviceSettingsTypes.SettingAutoMinPressure1:
                    deviceSettingDefinition = "MinPressure";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingMaxClamp:       // MaxPressure settings
                case DeviceSettingsTypes.SettingAutoMaxPressure:
                case DeviceSettingsTypes.SettingMaxPressure:
                case DeviceSettingsTypes.SettingVSRAutoMaxPressure:
                case DeviceSettingsTypes.SettingMaxPressurePB:
                case DeviceSettingsTypes.SettingMaxPressure1:
                case DeviceSettingsTypes.SettingMaxPressure2:
                case DeviceSettingsTypes.SettingAutoMaxPressure1:
                    deviceSettingDefinition = "MaxPressure";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingTreatmentPressureIPAP:     // IPAP settings
                case DeviceSettingsTypes.SettingIPAP:
                case DeviceSettingsTypes.IPAP:
                case DeviceSettingsTypes.SettingIpap1:
                case DeviceSettingsTypes.SettingIPAP1:
                case DeviceSettingsTypes.SettingVSRIPAP:
                case DeviceSettingsTypes.SettingVSRIpap1:
                case DeviceSettingsTypes.SettingVSRIPAP1:
                case DeviceSettingsTypes.SettingVSIpap1:
                case DeviceSettingsTypes.SettingVSSIPAP:
                case DeviceSettingsTypes.SettingSetPressure:
                case DeviceSettingsTypes.SettingVeryFastIPAP:
                case DeviceSettingsTypes.SettingAverageIPAP:
                case DeviceSettingsTypes.SettingIPAPPB:
                case DeviceSettingsTypes.SettingVSIPAP:
                case DeviceSettingsTypes.SettingAvgIPAP:
                case DeviceSettingsTypes.SettingWASOIPAP:
                case DeviceSettingsTypes.SettingIPAP2:
                case DeviceSettingsTypes.SettingIpap2:
                case DeviceSettingsTypes.SettingVSRIPAP2:
                case DeviceSettingsTypes.SettingVSSIPAP1:
                case DeviceSettingsTypes.SettingVSIPAP2:
                case DeviceSettingsTypes.SettingAvgIPAP1:
                case DeviceSettingsTypes.SettingIPAPPB1:
                case DeviceSettingsTypes.IPAP1:
                case DeviceSettingsTypes.SettingWASOIPAP1:
                    deviceSettingDefinition = "IPAP";
                    settingType = typeof(System.Decimal);
                    break;

                case DeviceSettingsTypes.SettingEPAP:           // EPAP settings
                case DeviceSettingsTypes.SettingTreatmentPressureEPAP:
                case DeviceSettingsTypes.SettingAveragePressure:
                case DeviceSettingsTypes.SettingEpap:
                case DeviceSettingsTypes.SettingTreatmentPressureEpap:
                case DeviceSettingsTypes.SettingEPAP1:
                case DeviceSettingsTypes.SettingEPAP2:
                case DeviceSettingsTypes.SettingEpap1:
                case DeviceSettingsTypes.SettingVSREpap:
                case DeviceSettingsTypes.SettingVSREpap1:
                case DeviceSettingsTypes.SettingVSSEpap1:
                case DeviceSettingsTypes.SettingSetEpap:
                case DeviceSettingsTypes.SettingBiLevelEpap:
                case DeviceSettingsTypes.SettingVeryFastEPAP:
                case DeviceSettingsTypes.SettingAveragePressureEPAP:
                case DeviceSettingsTypes.SettingEPAPPB:
                case DeviceSettingsTypes.SettingIPAPMinEPAP:
                case DeviceSettingsTypes.SettingVSEpap1:
                case DeviceSettingsTypes.SettingAvgEPAP:
                case DeviceSettingsTypes.SettingWASOEPAP:
                case DeviceSettingsTypes.EPAP1:
                case DeviceSettingsTypes.SettingEPAP3:
                case DeviceSettingsTypes.SettingEpap2:
                case DeviceSettingsTypes.SettingVSREPAP2:
                case DeviceSettingsTypes.SettingVSSEpap2:
                case DeviceSettingsTypes.SettingAvgEPAP1:
                case DeviceSettingsTypes.SettingEPAPPB1:
                case DeviceSettingsTypes.SettingWASOEPAP1:
                    deviceSettingDefinition = "EPAP";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingAheadPressure:      // RiseTimeSetting settings
                case DeviceSettingsTypes.SettingAheadPressure2:
                case DeviceSettingsTypes.SettingAheadPressure1:
                case DeviceSettingsTypes.SettingVSRAheadPressure:
                case DeviceSettingsTypes.SettingRiseTime1:
                case DeviceSettingsTypes.SettingPressureAhead:
                case DeviceSettingsTypes.SettingTargetPressurePB:
                case DeviceSettingsTypes.SettingAheadPressure3:
                case DeviceSettingsTypes.SettingRiseTime2:
                case DeviceSettingsTypes.SettingVSRRiseTime:
                    deviceSettingDefinition = "RiseTimeSetting";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingEPR:                // VentRamp
                case DeviceSettingsTypes.SettingEPR1:
                case DeviceSettingsTypes.SettingEPR2:
                case DeviceSettingsTypes.SettingVentRamp:
                case DeviceSettingsTypes.SettingVent1:
                case DeviceSettingsTypes.SettingEPR3:
                case DeviceSettingsTypes.SettingVentRamp1:
                case DeviceSettingsTypes.SettingVent2:
                case DeviceSettingsTypes.SettingVSRVentRamp:
                    deviceSettingDefinition = "VentRamp";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.Frequency:                 // BreathRate
                case DeviceSettingsTypes.Frequency2:
                case DeviceSettingsTypes.SettingFrequency:
                case DeviceSettingsTypes.SettingFrequency1:
                case DeviceSettingsTypes.SettingFrequency2:
                case DeviceSettingsTypes.Frequency1:
                case DeviceSettingsTypes.SettingFrequencyPB:
                case DeviceSettingsTypes.MinFrequency:
                case DeviceSettingsTypes.Frequency3:
                case DeviceSettingsTypes.SettingFrequency3:
                case DeviceSettingsTypes.SettingVSRFrequency:
                case DeviceSettingsTypes.MinFrequency1:
                    // With type Int32, only numeric text, on, off or auto convert. For SV devices,
                    // auto and off are intercepted earlier with their own BackupBreathSetting
                    // values.
                    deviceSettingDefinition = "BreathRate";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingInspTime:           // TimedInspiration
                case DeviceSettingsTypes.InspTime:
                case DeviceSettingsTypes.InspTime2:
                case DeviceSettingsTypes.SettingInspTime1:
                case DeviceSettingsTypes.SettingInspTime2:
                case DeviceSettingsTypes.SettingSetTinsp:
                case DeviceSettingsTypes.InspTime1:
                case DeviceSettingsTypes.SettingInspTimePB:
                case DeviceSettingsTypes.MinInspTime:
                case DeviceSettingsTypes.InspTime3:
                case DeviceSettingsTypes.SettingInspTime3:
                case DeviceSettingsTypes.MinInspTime1:
                    deviceSettingDefinition = "TimedInspiration";
                    // Decimal. For SV devices, a non-numeric value is replaced by 5.0 before
                    // conversion.
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingPressureSupport:    // AVAPS
                case DeviceSettingsTypes.SettingPressureSupport2:
                case DeviceSettingsTypes.SettingPressureSupport3:
                case DeviceSettingsTypes.SettingVSRPressureSupport:
                case DeviceSettingsTypes.SettingPressureSupport1:
                case DeviceSettingsTypes.SettingAVAPS:
                case DeviceSettingsTypes.SettingAVAPS1:
                case DeviceSettingsTypes.SettingAVAPS2:
                    // The first four cases are also the ones GetTherapyMode scans for. All eight
                    // feed the AVAPS override, and none of them is stored as a setting.
                    deviceSettingDefinition = "AVAPS";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingMinPressureSupport: // MinIPAP
                case DeviceSettingsTypes.SettingIPAPMinPressureSupport:
                case DeviceSettingsTypes.SettingBiPAPMinPressureSupport:
                case DeviceSettingsTypes.SettingMinPeakPressureSupport:
                case DeviceSettingsTypes.MinPeakPressureSupport:
                case DeviceSettingsTypes.SettingPVCMinPressureSupport:
                case DeviceSettingsTypes.MinVolumeSupport:
                case DeviceSettingsTypes.SettingMinPressureSupport1:
                case DeviceSettingsTypes.SettingVSRMinPressureSupport:
                case DeviceSettingsTypes.MinPressureSupport:
                    deviceSettingDefinition = "MinIPAP";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingMaxPressureSupport: //  MaxIPAP
                case DeviceSettingsTypes.SettingIPAPMaxPressureSupport:
                case DeviceSettingsTypes.SettingBiPAPMaxPressureSupport:
                case DeviceSettingsTypes.SettingMaxPWPeakPressureSupport:
                case DeviceSettingsTypes.SettingMaxPeakPressureSupport:
                case DeviceSettingsTypes.SettingMaxVolumeSupport:
                case DeviceSettingsTypes.MaxPWMaxPressureSupport:
                case DeviceSettingsTypes.MaxVolumeSupport:
                case DeviceSettingsTypes.SettingVSSupportRampTime:
                case DeviceSettingsTypes.MaxPressureSupport:
                case DeviceSettingsTypes.MaxPeakPressureSupport:
                case DeviceSettingsTypes.MaxTidalVolume:
                case DeviceSettingsTypes.SettingMaxPressureSupport2:
                case DeviceSettingsTypes.SettingMaxPressureSupport1:
                    deviceSettingDefinition = "MaxIPAP";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingMaxVT:          // TidalVolume
                case DeviceSettingsTypes.SettingMinVT:
                case DeviceSettingsTypes.SettingVTLimit:
                case DeviceSettingsTypes.VtTarget:
                case DeviceSettingsTypes.SettingMaxVT1:
                case DeviceSettingsTypes.SettingMinVT1:
                case DeviceSettingsTypes.SettingVTLimit1:
                case DeviceSettingsTypes.VtTarget1:
                    // Max, min and limit variants all collapse to TidalVolume, so a list holding
                    // several of them writes that ID more than once.
                    deviceSettingDefinition = "TidalVolume";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingPRMode:         // RampEnabled
                case DeviceSettingsTypes.SettingPRActive:
                case DeviceSettingsTypes.SettingPressureRelief:
                case DeviceSettingsTypes.PrOff:
                case DeviceSettingsTypes.SettingPR:
                case DeviceSettingsTypes.SettingPR1:
                case DeviceSettingsTypes.RampEnabled:
                case DeviceSettingsTypes.SettingRAMP:
                case DeviceSettingsTypes.SettingRAMPType1:
                case DeviceSettingsTypes.SettingPRVelvetMode:
                case DeviceSettingsTypes.SettingPRVelvetActive:
                case DeviceSettingsTypes.SettingPressureRelief1:
                case DeviceSettingsTypes.PressureRelief:
                case DeviceSettingsTypes.Renaissance:
                case DeviceSettingsTypes.SettingPRStatus:
                case DeviceSettingsTypes.SettingPRMode1:
                case DeviceSettingsTypes.SettingPRActive1:
                    deviceSettingDefinition = "RampEnabled";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingMinClampIPAP:   // MinEPAP
                case DeviceSettingsTypes.SettingMinEPAP:
                case DeviceSettingsTypes.SettingMinIPAP:
                case DeviceSettingsTypes.SettingMinEPAP1:
                    deviceSettingDefinition = "MinEPAP";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingMaxClampIPAP:      // MaxPressureSupport
                case DeviceSettingsTypes.SettingMaxPressurePS:
                case DeviceSettingsTypes.SettingMaxIPAP:
                case DeviceSettingsTypes.SettingMaxIPAP1:
                    deviceSettingDefinition = "MaxPressureSupport";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.PatientReminderPeriod:     // MaskReminderPeriod
                case DeviceSettingsTypes.SettingMaskTime:
                case DeviceSettingsTypes.MaskFittingMode:
                case DeviceSettingsTypes.SettingMaskTimeDescent:
                case DeviceSettingsTypes.SettingConfigTreatmentHoursThreshold:
                case DeviceSettingsTypes.SettingMaskOnTimeText:
                case DeviceSettingsTypes.AdminMaskOnTimeReminderType:
                case DeviceSettingsTypes.PatientReminderPeriod1:
                case DeviceSettingsTypes.SettingMaskTime1:
                case DeviceSettingsTypes.SettingMaskOnTime:
                case DeviceSettingsTypes.AdminMaskOnTimeReminderPeriod:
                    deviceSettingDefinition = "MaskReminderPeriod";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.PatientReminderText:    // MaskReminderText
                case DeviceSettingsTypes.SettingMaskMessage:
                case DeviceSettingsTypes.SettingMaskAfterDescentMessage:
                case DeviceSettingsTypes.SettingConfigTreatmentHoursMessage:
                case DeviceSettingsTypes.SettingPatientReminderText:
                case DeviceSettingsTypes.AdminMaskOnTimeReminderMessage:
                case DeviceSettingsTypes.PatientReminderText1:
                case DeviceSettingsTypes.SettingMaskMessage1:
                case DeviceSettingsTypes.SettingMaskOnTimeMessage:
                case DeviceSettingsTypes.SettingPatientReminderText1:
                case DeviceSettingsTypes.AdminMaskOnTimeReminderText:
                    deviceSettingDefinition = "MaskReminderText";
                    // Text settings are kept as strings, with no separator or on/off handling.
                    settingType = typeof(System.String);
                    break;
                case DeviceSettingsTypes.SettingCFlexLockOut:   // CFlexLock
                case DeviceSettingsTypes.CFlexLockOut:
                case DeviceSettingsTypes.SettingCFlexLockOut1:
                    deviceSettingDefinition = "CFlexLock";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingAFlexLockOut:      // CFlexSetting
                case DeviceSettingsTypes.SettingCFlexLevel:
                case DeviceSettingsTypes.SettingCFlexLevel1:
                    deviceSettingDefinition = "CFlexSetting";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingMask:           // AHILeakDisplay
                case DeviceSettingsTypes.SettingMaskResistance:
                case DeviceSettingsTypes.SettingLeakAlert:
                case DeviceSettingsTypes.MaskType:
                case DeviceSettingsTypes.SettingIPAPAdaptive:
                case DeviceSettingsTypes.SettingAHIProtect:
                case DeviceSettingsTypes.SettingLeakDis:
                case DeviceSettingsTypes.MaskResistance:
                case DeviceSettingsTypes.SettingLeakDis1:
                    // Several imported definitions share the AHILeakDisplay ID, so a list holding
                    // more than one of them produces repeated AHILeakDisplay writes.
                    deviceSettingDefinition = "AHILeakDisplay";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingBFlexLockOut:      // BiFlexLock
                case DeviceSettingsTypes.SettingBFlexLockOut1:
                    deviceSettingDefinition = "BiFlexLock";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingBFlexLevel:                      //BiFlexSetting
                case DeviceSettingsTypes.SettingBFlexLevel1:
                    deviceSettingDefinition = "BiFlexSetting";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingRampStartPressure:          // RampStartPressure
                    deviceSettingDefinition = "RampStartPressure";
                    settingType = typeof(System.Decimal);
                    break;
                case DeviceSettingsTypes.SettingAFlexLevel:                      //AFlexLock
                    deviceSettingDefinition = "AFlexLock";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingAFlexLevel2:                      //AFlexSetting
                    deviceSettingDefinition = "AFlexSetting";
                    settingType = typeof(System.Int32);
                    break;
                case DeviceSettingsTypes.SettingComfortControl:          // ComfortType
                    deviceSettingDefinition = "ComfortType";
                    settingType = typeof(System.String);
                    break;
                case DeviceSettingsTypes.SettingHumidifierAttached:            //  Humidifier Attached
                    // The imported HumidifierAttached definition maps to the Encore ID
                    // HumidifierEnabled.
                    deviceSettingDefinition = "HumidifierEnabled";
                    settingType = typeof(System.Int32);
                    break;
                default:
                    // Unlisted definitions, including enum members added later, end the record's
                    // mapping here.
                    throw new EncoreException("Device setting type not supported.");
            }
            return deviceSettingDefinition;
        }
        #endregion
    }
}
