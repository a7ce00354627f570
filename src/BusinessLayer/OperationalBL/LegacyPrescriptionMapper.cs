/*
 * Turns setting-definition ids and unit-mode ids into the string keys and mode pairs that name
 * prescription settings, and repairs the settings dictionary of a DeviceRxData after conversion.
 * Two small helpers pick a target value type and convert a value to it.
 * HandleSettingConversionIssues is the only public entry to the repairs. It runs a fixed chain of
 * private steps, and each step reads and rewrites entries of DeviceRxSettings[0] in place, so
 * later steps see the renames, removals and additions made by earlier ones. Several steps change
 * values arithmetically, so running the chain twice on the same data shifts those values again.
 */
using System;
using Encore.CoreExceptions;
using Encore.BL.Security;
using Encore.DAL.Interface;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.Logger;
using System.Collections.Generic;
using Zentevik.Obtedex.TherapyDataContainers;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Holds no fields. Each method works only on its arguments, so the only state shared between
    /// calls is the DeviceRxData instance a caller passes in.
    /// </summary>
    public static class LegacyPrescriptionMapper
    {
        /// <summary>
        /// Reports the type a raw value should be stored as, judged by its exact runtime type.
        /// Subclasses are not a concern for these sealed primitives, but boxed enums or nullable
        /// wrappers are seen as their own types. The value must not be null, because GetType is
        /// called on it and would throw NullReferenceException.
        /// </summary>
        public static Type MapEP22DataType(object value)
        {
            // The typeof(object) start is replaced on every path below, so the method never
            // returns object.
            Type ValueType = typeof(object);

            if (value.GetType() == typeof(string))
            {
                ValueType = typeof(string);
            }
            else if (value.GetType() == typeof(Int32))
            {
                ValueType = typeof(Int32);
            }
            else if (value.GetType() == typeof(decimal))
            {
                // Decimal is kept, and the double and float branches below also report decimal. A
                // caller pairing this with ConvertValueType therefore stores every floating value
                // as decimal.
                ValueType = typeof(decimal);
            }
            else if (value.GetType() == typeof(double))
            {
                // convert to decimal
                ValueType = typeof(decimal);
            }
            else if (value.GetType() == typeof(float))
            {
                // convert to decimal
                ValueType = typeof(decimal);
            }
            else if (value.GetType() == typeof(float))
            {
                // convert to decimal
                ValueType = typeof(decimal);
            }
            else
            {
                // DEFAUTL TO INT32
                ValueType = typeof(Int32);
            }

            // Any type not matched above, such as bool, long, byte or DateTime, falls to the final
            // branch and reports Int32. Passed on to ConvertValueType, a bool true then becomes 1
            // and false becomes 0. Every type this method can return (string, Int32, decimal) has
            // a branch in ConvertValueType.
            return ValueType;
        }

        /// <summary>
        /// Maps a setting-definition id to the string key that names that setting in a
        /// prescription. The keys returned here are the same strings the Handle methods below look
        /// up in DeviceRxSettings[0], such as RampTime, AutoOff or MaskReminderText. Most ids map
        /// directly. The comfort lock and comfort setting ids also depend on the unit mode
        /// attribute and, when that is None, on the device code.
        /// </summary>
        public static string GetPrescriptionSettingCode(DeviceSettingType prescriptionSettingsDefinitionId, string unitModeAttribute, string device)
        {
            // Every case that does not throw assigns a code, including every branch of the nested
            // switches, so this empty initial value is never returned.
            string prescriptionSettingCode = string.Empty;

            // Each case label casts a definition id to DeviceSettingType, so matching is by
            // numeric value. The two enums must keep the same numbers for these labels to select
            // the intended case.
            switch (prescriptionSettingsDefinitionId)
            {
                // Most ids return a code equal to their own member name. The exceptions are
                // VolumeSetting, MaskReminderDescription, MaskResistanceSetting,
                // MaskResistanceAlert, ViewOptionalScreens and the two pressure-support ids, whose
                // codes differ from the id name. Callers matching on the code must use the
                // returned string, not the id name.
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AutoOff:
                    prescriptionSettingCode = "AutoOff";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AutoOffMaskAlert:
                    prescriptionSettingCode = "AutoOffMaskAlert";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AutoOn:
                    prescriptionSettingCode = "AutoOn";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AVAPS:
                    prescriptionSettingCode = "AVAPS";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.BreathRate:
                    prescriptionSettingCode = "BreathRate";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.CPAP:
                    prescriptionSettingCode = "CPAP";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.EPAP:
                    prescriptionSettingCode = "EPAP";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.IPAP:
                    prescriptionSettingCode = "IPAP";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaxIPAP:
                    prescriptionSettingCode = "MaxIPAP";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaxPressure:
                    prescriptionSettingCode = "MaxPressure";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MinEPAP:
                    prescriptionSettingCode = "MinEPAP";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MinPressure:
                    prescriptionSettingCode = "MinPressure";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.RampEnabled:
                    prescriptionSettingCode = "RampEnabled";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.RampShape:
                    prescriptionSettingCode = "RampShape";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.RampTime:
                    prescriptionSettingCode = "RampTime";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.RiseTimeSetting:
                    prescriptionSettingCode = "RiseTimeSetting";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.TimedInspiration:
                    prescriptionSettingCode = "TimedInspiration";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.VentRamp:
                    prescriptionSettingCode = "VentRamp";
                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.VolumeSetting:
                    prescriptionSettingCode = "TidalVolume";
                    break;
                // The lock code is chosen from the unit mode attribute, which
                // GetUnitModeAndAttributeFromID produces. Every attribute string that method can
                // produce has a case here, and one more (RiseTime) is accepted as well. An
                // attribute with no case throws instead of returning an empty code.
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.ComfortLock:
                    switch (unitModeAttribute)
                    {
                        case "CFlex":
                            prescriptionSettingCode = "CFlexLock";
                            break;
                        case "CFlexPlus":
                            prescriptionSettingCode = "CFlexPlusLock";
                            break;
                        case "BiFlex":
                            prescriptionSettingCode = "BiFlexLock";
                            break;
                        case "AFlex":
                            prescriptionSettingCode = "AFlexLock";
                            break;
                        // Two attribute strings share one case, so both yield RiseTimeLock.
                        case "RiseTime":
                        case "AVAPS":
                            prescriptionSettingCode = "RiseTimeLock";
                            break;
                        // With attribute None, the device code decides. A group of four device
                        // codes gets RiseTimeLock, a group of ten gets DropSetting, and any other
                        // device throws with the device name in the message.
                        case "None":
                            switch (device)
                            {
                                case "BiPAPAVAPSCSeries":
                                case "BiPAPSTCSeries":
                                case "BiPAPAutoPR":
                                case "BiPAPProPR":
                                    prescriptionSettingCode = "RiseTimeLock";
                                    break;
                                case "REMstarMSeries":
                                case "REMstarProEMSeries":
                                case "REMstarPlusMSeries":
                                case "REMstarAutoMSeries":
                                case "REMstarProMSeries":
                                case "REMstarAutoWithAFlexMSeries":
                                case "BiPAPAutoMSeries":
                                case "BiPAPPlusMSeries":
                                case "REMstarPhonixMSeries":
                                case "REMstarSomniaMSeries":
                                    prescriptionSettingCode = "DropSetting";
                                    break;
                                default:
                                    throw new EncoreException("Cannot Map Comfort lock. The Unit Mode Attribure: " + "None" + ", Device: " + device);
                            }
                            break;
                        default:
                            throw new EncoreException("Cannot Map Comfort lock. The Unit Mode Attribure is : " + unitModeAttribute);
                    }

                    break;
                // Mirrors the comfort lock branch, returning Setting keys instead of Lock keys.
                // The same two attributes that share the rise-time lock both return
                // RiseTimeSetting here. An unknown attribute again throws.
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.ComfortSetting:
                    switch (unitModeAttribute)
                    {
                        case "CFlex":
                            prescriptionSettingCode = "CFlexSetting";
                            break;
                        case "CFlexPlus":
                            prescriptionSettingCode = "CFlexPlusSetting";
                            break;
                        case "BiFlex":
                            prescriptionSettingCode = "BiFlexSetting";
                            break;
                        case "AFlex":
                            prescriptionSettingCode = "AFlexSetting";
                            break;
                        case "RiseTime":
                            prescriptionSettingCode = "RiseTimeSetting";
                            break;
                        case "AVAPS":
                            prescriptionSettingCode = "RiseTimeSetting";
                            break;
                        case "None":
                            switch (device)
                            {
                                case "BiPAPAVAPSCSeries":
                                case "BiPAPSTCSeries":
                                case "BiPAPAutoPR":
                                case "BiPAPProPR":
                                    prescriptionSettingCode = "RiseTimeSetting";
                                    break;
                                // This device code appears only in the setting branch, where it
                                // returns FlexSetting. With attribute None, the same device makes
                                // the lock branch above throw.
                                case "BiPAPAutoSVAdvanced":
                                    prescriptionSettingCode = "FlexSetting";
                                    break;
                                case "REMstarMSeries":
                                case "REMstarProEMSeries":
                                case "REMstarPlusMSeries":
                                case "REMstarAutoMSeries":
                                case "REMstarProMSeries":
                                case "REMstarAutoWithAFlexMSeries":
                                case "BiPAPAutoMSeries":
                                case "BiPAPPlusMSeries":
                                case "REMstarPhonixMSeries":
                                case "REMstarSomniaMSeries":
                                    // This is the same group of ten device codes as the lock
                                    // branch. HandleComfortLock and the final defaults in
                                    // HandleRamp also single out exactly this group.
                                    prescriptionSettingCode = "DropSetting";
                                    break;
                                default:
                                    throw new EncoreException("Cannot Map Comfort Setting. The Unit Mode Attribure: " + "None" + ", Device: " + device);
                            }
                            break;
                        default:
                            throw new EncoreException("Cannot Map Comfort Setting. The Unit Mode Attribure is : " + unitModeAttribute);
                    }

                    break;
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaskReminderPeriod:
                    prescriptionSettingCode = "MaskReminderPeriod";
                    break;

                // From here the cases map one to one again. The three mask-resistance ids return
                // MaskResistanceLock, MaskResistance and MaskAlert, so the last two do not repeat
                // their id names.
                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AHILeakDisplay:
                    prescriptionSettingCode = "AHILeakDisplay";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AVAPSMaxPS:
                    prescriptionSettingCode = "MaxPressureSupport";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AdditionalComfortControl:
                    prescriptionSettingCode = "AdditionalComfortControl";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AdditionalBiFlexControl:
                    prescriptionSettingCode = "AdditionalBiFlexControl";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaskReminderDescription:
                    prescriptionSettingCode = "MaskReminderText";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MinIPAP:
                    prescriptionSettingCode = "MinIPAP";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.RampStartPressure:
                    prescriptionSettingCode = "RampStartPressure";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.ComfortType:
                    prescriptionSettingCode = "ComfortType";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.BackupBreathSetting:
                    prescriptionSettingCode = "BackupBreathSetting";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.HumidifierEnabled:
                    prescriptionSettingCode = "HumidifierEnabled";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaxEPAP:
                    prescriptionSettingCode = "MaxEPAP";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MinPS:
                    prescriptionSettingCode = "MinPressureSupport";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.HumidifierSetting:
                    prescriptionSettingCode = "HumidifierSetting";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.AltitudeCompensation:
                    prescriptionSettingCode = "AltitudeCompensation";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaskResistanceLock:
                    prescriptionSettingCode = "MaskResistanceLock";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaskResistanceSetting:
                    prescriptionSettingCode = "MaskResistance";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.MaskResistanceAlert:
                    prescriptionSettingCode = "MaskAlert";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.ViewOptionalScreens:
                    prescriptionSettingCode = "ViewOptionalScreen";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.TimeZoneOffset:
                    prescriptionSettingCode = "TimeZoneOffset";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.ComfortFeatureEnabled:
                    prescriptionSettingCode = "ComfortFeatureEnabled";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.InstantMessageText:
                    prescriptionSettingCode = "InstantMessageText";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.ApneaAlarm:
                    prescriptionSettingCode = "ApneaAlarm";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.DisconnectAlarm:
                    prescriptionSettingCode = "DisconnectAlarm";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.LowMinuteVentilationAlarm:
                    prescriptionSettingCode = "LowMinuteVentilationAlarm";
                    break;

                case (DeviceSettingType)DTA.DeviceSettingDefinitionId.LowTidalVolumeAlarm:
                    prescriptionSettingCode = "LowTidalVolumeAlarm";
                    break;

                // An id with no case throws. ToString prints the member name, or the bare number
                // when the value has no named member, so the message shows which id failed.
                default:
                    throw new EncoreException("Invalid DeviceSetting Definition ID Encountered. " + prescriptionSettingsDefinitionId.ToString());
            }

            return prescriptionSettingCode;
        }

        /// <summary>
        /// Splits a unit mode id into a mode string and an attribute string, returned through two
        /// out parameters. The attribute is the value GetPrescriptionSettingCode expects for its
        /// comfort lock and comfort setting branches.
        /// </summary>
        public static void GetUnitModeAndAttributeFromID(UnitModes unitModeID, out string unitMode, out string unitModeAttribute)
        {
            // Both outs are set before the switch to satisfy definite assignment, so the compiler
            // accepts the throw path. Every case overwrites both values, so callers never see
            // these empty strings on a normal return.
            unitMode = String.Empty;
            unitModeAttribute = String.Empty;

            // Several ids collapse to one pair, so the mapping cannot be reversed. For example,
            // CPAP and CPAPWithSmartCard both give ModeCPAP/None, BiLevelSTPlus gives the same
            // ST/None as BiLevelST, and ASVAutoEPAP gives the same ASV/None as ASV.
            switch (unitModeID)
            {
                case UnitModes.CPAP:
                    unitMode = "ModeCPAP";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.AutoCPAP:
                    unitMode = "AutoCPAP";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.CPAPComfortCFlex:
                    unitMode = "AutoCPAP";
                    unitModeAttribute = "CFlex";
                    break;
                case UnitModes.BiLevel:
                    unitMode = "BiLevel";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.BiFlex:
                    unitMode = "BiLevel";
                    unitModeAttribute = "BiFlex";
                    break;
                case UnitModes.BiLevelS:
                    unitMode = "S";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.BiLevelST:
                    unitMode = "ST";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.BiLevelT:
                    unitMode = "T";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.BiLevelPC:
                    unitMode = "PC";
                    unitModeAttribute = "None";
                    break;
                // The id names ending in With… select a non-None attribute, while the base mode
                // string stays the same as in the plain id. For example, BiLevelSWithBiFlex gives
                // S plus an attribute, and BiLevelS gives S/None.
                case UnitModes.BiLevelSWithBiFlex:
                    unitMode = "S";
                    unitModeAttribute = "BiFlex";
                    break;
                case UnitModes.CPAPComfortBiFlex:
                    unitMode = "ModeCPAP";
                    unitModeAttribute = "CFlex";
                    break;
                case UnitModes.Oximetry:
                    unitMode = "Oximetry";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.AutoBiLevel:
                    unitMode = "AutoBiLevel";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.AutoBiLevelWithBiFlex:
                    unitMode = "AutoBiLevel";
                    unitModeAttribute = "BiFlex";
                    break;
                case UnitModes.BiLevelSTPlus:
                    unitMode = "ST";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.BiLevelSTPlusWithBiFlex:
                    unitMode = "ST";
                    unitModeAttribute = "BiFlex";
                    break;
                case UnitModes.BiLevelTPlus:
                    unitMode = "T";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.VAPS:
                    unitMode = "VAPS";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.BiLevelTPlusWithBiFlex:
                    unitMode = "T";
                    unitModeAttribute = "BiFlex";
                    break;
                case UnitModes.BiLevelPCPlusWithBiFlex:
                    unitMode = "PC";
                    unitModeAttribute = "BiFlex";
                    break;
                case UnitModes.BiLevelSWithAVAPS:
                    unitMode = "S";
                    unitModeAttribute = "AVAPS";
                    break;
                case UnitModes.BiLevelSTPlusWithAVAPS:
                    unitMode = "ST";
                    unitModeAttribute = "AVAPS";
                    break;
                case UnitModes.BiLevelTPlusWithAVAPS:
                    unitMode = "T";
                    unitModeAttribute = "AVAPS";
                    break;
                case UnitModes.BiLevelPCPlusWithAVAPS:
                    unitMode = "PC";
                    unitModeAttribute = "AVAPS";
                    break;
                case UnitModes.AutoCPAPWithAFlex:
                    unitMode = "AutoCPAP";
                    unitModeAttribute = "AFlex";
                    break;
                case UnitModes.ASV:
                    unitMode = "ASV";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.ASVAutoEPAP:
                    unitMode = "ASV";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.BiLevelWithSmartCard:
                    unitMode = "BiLevel";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.CPAPWithSmartCard:
                    unitMode = "ModeCPAP";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.ASVWithSmartCard:
                    unitMode = "ASV";
                    unitModeAttribute = "None";
                    break;
                // The smart-card ids map to the same mode family with attribute None, so no
                // comfort attribute is carried through for them.
                case UnitModes.BiLevelSTPlusWithSmartCard:
                    unitMode = "BiLevel";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.AutoBiLevelWithSmartCard:
                    unitMode = "AutoBiLevel";
                    unitModeAttribute = "None";
                    break;
                case UnitModes.CPAPComfortIntelliCycle:
                    unitMode = "ModeCPAP";
                    unitModeAttribute = "CFlexPlus";
                    break;
                // An id with no case throws, and the out values are left empty at that point.
                default:
                    throw new EncoreException("Invalid Unit Mode ID Encountered");
            }
        }

        /// <summary>
        /// Converts a value to one of four target types. Any other type, including object, leaves
        /// the result null. The Convert calls return the target's default when given null, but the
        /// decimal branch calls ToString first, so it throws on null.
        /// </summary>
        public static object ConvertValueType(object value, Type type)
        {
            object convertedValue = null;

            if (type == typeof(bool))
            {
                // Convert.ToBoolean accepts numbers (nonzero gives true) and the strings True or
                // False in any case. A string such as "1" throws FormatException.
                convertedValue = Convert.ToBoolean(value);
            }
            else if (type == typeof(Int32))
            {
                // Convert.ToInt32 rounds a decimal or double to the nearest even integer at the
                // midpoint. For example, 2.5 gives 2, 3.5 gives 4 and 2.6 gives 3. Strings are
                // parsed with the current culture.
                convertedValue = Convert.ToInt32(value);
            }
            else if (type == typeof(decimal))
            {
                // The placeholder test is case-insensitive through ToUpper, so n/a and N/a also
                // match. Such a placeholder becomes decimal 1, from the float 1f, instead of
                // failing to parse. Any other non-numeric string still throws in the decimal
                // conversion below.
                if (value.ToString().ToUpper() == "N/A")
                {
                    convertedValue = Convert.ToDecimal(1f);
                }
                else
                {
                    convertedValue = Convert.ToDecimal(value);
                }
            }
            else if (type == typeof(string))
            {
                // Convert.ToString turns a null value into an empty string, so this branch returns
                // "" for null rather than null.
                convertedValue = Convert.ToString(value);
            }

            // The result stays null when type matched none of the four branches.
            return convertedValue;
        }

        /// <summary>
        /// Runs the repair steps in a fixed order on the first settings dictionary of the
        /// prescription, so DeviceRxSettings must have at least one element. Each step looks keys
        /// up by name, renames or removes entries, and adds defaults. The order matters because
        /// later steps test keys and values that earlier steps have changed.
        /// </summary>
        public static void HandleSettingConversionIssues(ref DeviceRxData devicePrescriptionsX)
        {
            // Ramp runs first. Inside it, HandleRampStartPressure runs while RampShape may still
            // be present, before that same call removes RampShape for many devices.
            HandleRamp(ref devicePrescriptionsX);
            // Rise time runs before HandleComfortSetting. For four device codes it renames
            // RiseTimeSetting to RiseTimeSettingD, which the comfort step then cannot find. For
            // other devices it turns a decimal into an int before the comfort step tests for 0.
            HandleRiseTime(ref devicePrescriptionsX);
            // HandleMaskReminder runs before HandleMaskReminderText. For the one device it covers,
            // it adds both entries, so the text step then finds the text already present and adds
            // nothing.
            HandleMaskReminder(ref devicePrescriptionsX);
            HandleMaskReminderText(ref devicePrescriptionsX);
            // This step and HandleAltitudeCompensation are not idempotent. A timed inspiration of
            // 50 becomes 5 on one pass and 0.5 on a second, and altitude compensation drops by one
            // on every pass.
            HandleTimedInspiration(ref devicePrescriptionsX);
            HandleBackupBreathSetting(ref devicePrescriptionsX);
            HandleAutoOff(ref devicePrescriptionsX);
            // The lock step runs before the setting step. A lock value of 1 sets its setting to
            // -1, which the setting step's test for 0 leaves alone. A setting of 0 whose lock was
            // not 1 becomes -1 in the next step instead.
            HandleComfortLock(ref devicePrescriptionsX);
            HandleComfortSetting(ref devicePrescriptionsX);
            HandleApneaAlarm(ref devicePrescriptionsX);
            HandleDisconnectAlarm(ref devicePrescriptionsX);
            // Altitude compensation subtracts one every time the chain runs, so the chain must run
            // once per prescription.
            HandleAltitudeCompensation(ref devicePrescriptionsX);
        }

        /// <summary>
        /// Only the two listed device codes are changed. The stored value is an enumerated choice,
        /// and it is replaced by its delay in seconds. For example, Delay20sec becomes 20 and Off
        /// becomes 0.
        /// </summary>
        private static void HandleApneaAlarm(ref DeviceRxData devicePrescriptionX)
        {
            if ((devicePrescriptionX.Device == "BiPAPAVAPSCSeries") ||
                (devicePrescriptionX.Device == "BiPAPSTCSeries"))
            {
                DeviceRxSetting ApneaAlarm = null;
                bool ApneaAlarmFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("ApneaAlarm", out ApneaAlarm);
                if (ApneaAlarmFound == true)
                {
                    // The cast from object is an unboxing conversion, so CurrentValue must hold
                    // the enum or a boxed value of the enum's underlying type. A boxed decimal or
                    // long throws InvalidCastException. A value that matches no case stays as it
                    // was.
                    switch ((ApneaAlarmSettingValues)ApneaAlarm.CurrentValue)
                    {
                        case ApneaAlarmSettingValues.Off:
                            ApneaAlarm.CurrentValue = 0;
                            break;
                        case ApneaAlarmSettingValues.Delay10sec:
                            ApneaAlarm.CurrentValue = 10;
                            break;
                        case ApneaAlarmSettingValues.Delay20sec:
                            ApneaAlarm.CurrentValue = 20;
                            break;
                        case ApneaAlarmSettingValues.Delay30sec:
                            ApneaAlarm.CurrentValue = 30;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Works like HandleApneaAlarm for the same two device codes, with three choices. Off
        /// becomes 0, Delay15sec becomes 15 and Delay60sec becomes 60 seconds. The same unboxing
        /// rule applies to the cast below.
        /// </summary>
        private static void HandleDisconnectAlarm(ref DeviceRxData devicePrescriptionX)
        {
            if ((devicePrescriptionX.Device == "BiPAPAVAPSCSeries") ||
                (devicePrescriptionX.Device == "BiPAPSTCSeries"))
            {
                DeviceRxSetting DisconnectAlarm = null;
                bool DisconnectAlarmFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("DisconnectAlarm", out DisconnectAlarm);
                if (DisconnectAlarmFound == true)
                {
                    switch ((DisconnectAlarmSettingValues)DisconnectAlarm.CurrentValue)
                    {
                        case DisconnectAlarmSettingValues.Off:
                            DisconnectAlarm.CurrentValue = 0;
                            break;
                        case DisconnectAlarmSettingValues.Delay15sec:
                            DisconnectAlarm.CurrentValue = 15;
                            break;
                        case DisconnectAlarmSettingValues.Delay60sec:
                            DisconnectAlarm.CurrentValue = 60;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fixes the type of the rise time entry. Four device codes keep a fractional value under a
        /// new key. Every other device has a decimal rounded to an int.
        /// </summary>
        private static void HandleRiseTime(ref DeviceRxData devicePrescriptionX)
        {
            //check for fractional rise time setting
            DeviceRxSetting RiseTimeSettingFound = null;
            bool SettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RiseTimeSetting", out RiseTimeSettingFound);

            if (SettingFound == true)
            {
                //see if there are any devices that use a fractional number
                switch (devicePrescriptionX.Device)
                {
                    case "BiPAPSynchronyS":
                    case "BiPAPSynchronyST":
                    case "BiPAPSynchronyAVAPS":
                    case "BiPAPAutoSV_HeartPAP":
                        // For these four device codes, the value is copied as a decimal under the
                        // key RiseTimeSettingD and the original key is removed. Convert.ToDecimal
                        // keeps the fraction, so 1.5 stays 1.5. Because the old key is gone,
                        // HandleComfortSetting's last fallback no longer finds it for these
                        // devices.
                        DeviceRxSetting RiseTimeSettingFractionalFound = new DeviceRxSetting() { ID = "RiseTimeSettingD", ValueType = typeof(decimal), CurrentValue = Convert.ToDecimal(RiseTimeSettingFound.CurrentValue) };
                        devicePrescriptionX.DeviceRxSettings[0].Add("RiseTimeSettingD", RiseTimeSettingFractionalFound);
                        devicePrescriptionX.DeviceRxSettings[0].Remove("RiseTimeSetting");
                        break;

                    default:
                        //no issue. the Setting from the migration is a decimal and 
                        //is expected to be an int.
                        if (RiseTimeSettingFound.CurrentValue.GetType() == typeof(decimal))
                        {
                            RiseTimeSettingFound.CurrentValue = Convert.ToInt32(RiseTimeSettingFound.CurrentValue);
                            RiseTimeSettingFound.ValueType = typeof(Int32);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Applies only to the ten listed device codes, the same group GetPrescriptionSettingCode
        /// maps to DropSetting when the attribute is None. It rewrites the lock value and, in one
        /// case, the matching comfort setting.
        /// </summary>
        private static void HandleComfortLock(ref DeviceRxData devicePrescriptionX)
        {
            switch (devicePrescriptionX.Device)
            {
                case "BiPAPAutoMSeries":
                case "BiPAPPlusMSeries":
                case "REMstarAutoMSeries":
                case "REMstarAutoWithAFlexMSeries":
                case "REMstarMSeries":
                case "REMstarPhonixMSeries":
                case "REMstarPlusMSeries":
                case "REMstarProEMSeries":
                case "REMstarProMSeries":
                case "REMstarSomniaMSeries":
                    //find the specific ComfortLock
                    DeviceRxSetting ComfortLock = null;
                    // Three lock keys are tried in order, and the first one found is the only one
                    // rewritten. If none exists, nothing changes.
                    bool ComfortLockFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("CFlexLock", out ComfortLock);
                    if (!ComfortLockFound)
                    {
                        ComfortLockFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("BiFlexLock", out ComfortLock);
                        if (!ComfortLockFound)
                        {
                            ComfortLockFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("AFlexLock", out ComfortLock);
                        }
                    }
                    if (ComfortLockFound)
                    {
                        //3 maps to 1
                        if (Convert.ToInt32(ComfortLock.CurrentValue) == 3)
                        {
                            ComfortLock.CurrentValue = 1;
                        }
                        //1 maps to 0
                        else if (Convert.ToInt32(ComfortLock.CurrentValue) == 1)
                        {
                            //set the corresponding Comfrt Setting to -1
                            DeviceRxSetting ComfortSetting = null;
                            // The setting is found by its own lookup order, independent of which
                            // lock key matched. If more than one pair is present, a lock under one
                            // key can pair with a setting under another.
                            bool SettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("CFlexSetting", out ComfortSetting);
                            if (!SettingFound)
                            {
                                SettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("BiFlexSetting", out ComfortSetting);
                                if (!SettingFound)
                                {
                                    SettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("AFlexSetting", out ComfortSetting);
                                }
                            }
                            // The lock is set to 0 whether or not a comfort setting was found. The
                            // -1 is applied only when one exists.
                            ComfortLock.CurrentValue = 0;
                            if (SettingFound)
                            {
                                ComfortSetting.CurrentValue = -1;
                            }


                        }
                    }
                    break;

            }

        }

        /// <summary>
        /// Finds the first of five comfort setting keys in the order shown and marks a zero value
        /// as -1. Convert.ToInt32 rounds first, so 0.4 and 0.5 both count as 0 and become -1, while
        /// 0.6 rounds to 1 and is kept.
        /// </summary>
        private static void HandleComfortSetting(ref DeviceRxData devicePrescriptionX)
        {
            //find the specific ComfortSetting
            DeviceRxSetting ComfortSetting = null;
            bool ComfortSettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("CFlexSetting", out ComfortSetting);
            if (!ComfortSettingFound)
            {
                ComfortSettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("BiFlexSetting", out ComfortSetting);
                if (!ComfortSettingFound)
                {
                    ComfortSettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("AFlexSetting", out ComfortSetting);
                    if (!ComfortSettingFound)
                    {
                        ComfortSettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("CFlexPlusSetting", out ComfortSetting);
                        if (!ComfortSettingFound)
                        {
                            // This last fallback is the rise time key. For the four device codes
                            // that HandleRiseTime has already renamed, it is not found here.
                            ComfortSettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RiseTimeSetting", out ComfortSetting);
                        }
                    }
                }
            }

            if ((ComfortSettingFound) && (Convert.ToInt32(ComfortSetting.CurrentValue) == 0))
            {
                // A value of -1 is not 0, so a setting already set to -1 by HandleComfortLock
                // passes through this step unchanged.
                ComfortSetting.CurrentValue = -1;
            }
        }

        /// <summary>
        /// Scales the timed inspiration down by ten when it is 5 or more. For example, 12 becomes
        /// 1.2 and 5 becomes 0.5, while 4.9 is left exactly as stored, including its original
        /// runtime type.
        /// </summary>
        private static void HandleTimedInspiration(ref DeviceRxData devicePrescriptionX)
        {
            //if greater than or = 0.5 decimal
            DeviceRxSetting TimedInspiration = null;
            bool TimedInspirationFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("TimedInspiration", out TimedInspiration);
            if (TimedInspirationFound)
            {
                decimal TimedInspirationValue = Convert.ToDecimal(TimedInspiration.CurrentValue);

                if (TimedInspirationValue >= 5)
                {
                    // The quotient is a decimal, so a value that arrived as an int is stored as a
                    // decimal after this step.
                    TimedInspiration.CurrentValue = TimedInspirationValue / 10;
                }
            }
        }

        /// <summary>
        /// Folds the backup breath setting into BreathRate and drops the backup entry. Nothing
        /// happens unless both entries exist.
        /// </summary>
        private static void HandleBackupBreathSetting(ref DeviceRxData devicePrescriptionX)
        {
            //map backup breath setting to breath rate
            //suppossed to skip setting 2 or higher
            DeviceRxSetting BackupBreathSetting = null;
            DeviceRxSetting BreathRate = null;
            bool BackupBreathSettingFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("BackupBreathSetting", out BackupBreathSetting);
            bool BreathRateFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("BreathRate", out BreathRate);
            if (BackupBreathSettingFound)
            {
                if (BreathRateFound)
                {
                    int backupBreathSettingValue = Convert.ToInt32(BackupBreathSetting.CurrentValue);
                    // Only 0 or 1 is copied into BreathRate, as an int. Any other value, such as
                    // 2, leaves BreathRate as it was. The backup entry is removed in every case
                    // once both entries were found. Without BreathRate, the backup entry stays
                    // untouched.
                    if ((backupBreathSettingValue == 0) || (backupBreathSettingValue == 1))
                    {
                        //if backup breath setting is 0 or 1, simply add it as the breath rate
                        BreathRate.CurrentValue = backupBreathSettingValue;
                    }
                    //remove unmapped backup breath setting
                    devicePrescriptionX.DeviceRxSettings[0].Remove("BackupBreathSetting");
                }
            }
        }

        /// <summary>
        /// Decides whether the device expects the AutoOff key or the AutoOffMaskAlert key. If the
        /// prescription holds the other one, the value is moved across.
        /// </summary>
        private static void HandleAutoOff(ref DeviceRxData devicePrescriptionX)
        {
            DeviceRxSetting AutoOff = null;
            DeviceRxSetting AutoOffMaskAlert = null;
            DeviceRxSetting ModeAttribute = null;
            bool AutoOffFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("AutoOff", out AutoOff);
            bool AutoOffMaskAlertFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("AutoOffMaskAlert", out AutoOffMaskAlert);
            // ModeAttribute is looked up here but used only for two device codes below. Those two
            // devices need a ModeAttribute entry, because its CurrentValue is read without a null
            // check.
            bool ModeAttributeFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("ModeAttribute", out ModeAttribute);

            bool IsAutoOff = false;
            bool IsAutoOffMaskAlert = false;
            if ((AutoOffFound == true) || (AutoOffMaskAlertFound == true))
            {
                // There are three explicit groups: devices that use AutoOff, devices that use
                // AutoOffMaskAlert, and two devices decided by the mode attribute. Any device not
                // listed counts as AutoOff.
                switch (devicePrescriptionX.Device)
                {
                    case "AriaLXwithSC":
                    case "AriaLX":
                    case "BiPAPAuto":
                    case "BiPAPAutoPR":
                    case "BiPAPPlus":
                    case "BiPAPPlusMSeries":
                    case "BiPAPPro":
                    case "BiPAPPro2":
                    case "BiPAPProPR":
                    case "DuetLX":
                    case "DuetLXwithSC":
                    case "REMstarAutoPR":
                    case "REMstarNova":
                    case "REMstarPhonix":
                    case "REMstarPlusPR":
                    case "REMstarPR":
                    case "REMstarPro":
                    case "REMstarProPR":
                    case "REMstarSomnia":
                    case "VirtuosoLX":
                    case "VirtuosoLXwithSC":
                        IsAutoOff = true;
                        break;

                    case "REMstarAutoWithCFlex":
                    case "REMstarPro2WithCFlex":
                    case "REMstarCFlex2":
                    case "TravelPAP":
                        IsAutoOffMaskAlert = true;
                        break;

                    case "REMstarProWithCFlex":
                    case "REMstarCFlex":

                        // String.Compare with ignoreCase true makes the attribute test
                        // case-insensitive, so a lowercase attribute also selects the mask-alert
                        // key.
                        if (String.Compare(ModeAttribute.CurrentValue.ToString(), "CFlex", true) == 0)
                        {
                            IsAutoOffMaskAlert = true;
                        }
                        else
                        {
                            IsAutoOff = true;
                        }
                        break;

                    default:
                        IsAutoOff = true;
                        break;
                }

                // A value is moved only when the key found disagrees with the device's kind. If
                // the device already uses the key it has, nothing changes. The new entry copies
                // CurrentValue as is but declares ValueType Int32 whatever the value's runtime
                // type.
                if ((AutoOffFound == true) && (IsAutoOffMaskAlert == true))
                {
                    //add AutoOffMaskAlert, remove AutoOff
                    DeviceRxSetting NewSetting = new DeviceRxSetting() { ID = "AutoOffMaskAlert", ValueType = typeof(Int32), CurrentValue = AutoOff.CurrentValue };
                    devicePrescriptionX.DeviceRxSettings[0].Add("AutoOffMaskAlert", NewSetting);
                    devicePrescriptionX.DeviceRxSettings[0].Remove("AutoOff");
                }
                else if ((AutoOffMaskAlertFound == true) && (IsAutoOff == true))
                {
                    //add AutoOff, remove AutoOffMaskAlert
                    DeviceRxSetting NewSetting = new DeviceRxSetting() { ID = "AutoOff", ValueType = typeof(Int32), CurrentValue = AutoOffMaskAlert.CurrentValue };
                    devicePrescriptionX.DeviceRxSettings[0].Add("AutoOff", NewSetting);
                    devicePrescriptionX.DeviceRxSettings[0].Remove("AutoOffMaskAlert");
                }

            }
        }

        /// <summary>
        /// Applies to any device. It adds an empty MaskReminderText entry whenever
        /// MaskReminderPeriod exists without it, and leaves an existing text untouched.
        /// </summary>
        private static void HandleMaskReminderText(ref DeviceRxData devicePrescriptionX)
        {
            DeviceRxSetting maskReminderPeriod = null;
            DeviceRxSetting maskReminderText = null;

            bool maskReminderPeriodFound = devicePrescriptionX.DeviceRxSettings[0].TryGetValue("MaskReminderPeriod", out maskReminderPeriod);

            //if mask reminder period was found, but mask reminder text was not, 
            //its possible this is a device like prisma where they deleted mask reminder text
            //and kept mask reminder period.. this would be an invalid setting possibilty
            //therefore add back mask reminder text setting with default value
            if (maskReminderPeriodFound)
            {
                if (!devicePrescriptionX.DeviceRxSettings[0].TryGetValue("MaskReminderText", out maskReminderText))
                {
                    // The default text is an empty string with ValueType String, matching the
                    // entry HandleMaskReminder creates.
                    maskReminderText = new DeviceRxSetting() { ID = "MaskReminderText", ValueType = typeof(String), CurrentValue = String.Empty };
                    devicePrescriptionX.DeviceRxSettings[0].Add("MaskReminderText", maskReminderText);
                }
            }

        }

        /*
         * maskreminderperiod needs to be added a default value because its missing from the prescription
         * for some devices that have the maskreminder feature
         */
        private static void HandleMaskReminder(ref DeviceRxData devicePrescriptionX)
        {
            DeviceRxSetting maskReminderPeriod = null;
            DeviceRxSetting maskReminderText = null;

            // Return values are ignored here. When a key is missing, the out variable stays null,
            // and the null checks below stand for absent.
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("MaskReminderPeriod", out maskReminderPeriod);
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("MaskReminderText", out maskReminderText);

            switch (devicePrescriptionX.Device)
            {
                // Only one device code is handled. It gets period 0 and empty text when those
                // entries are missing, and existing values are kept.
                case "REMstarMSeries":

                    if (maskReminderPeriod == null)
                    {
                        //get all devices using this setting and add one if MaskReminderPeriod does not exist.
                        //add setting to prescription, all prescriptions should have this setting.
                        maskReminderPeriod = new DeviceRxSetting("MaskReminderPeriod", typeof(Int32), 0);
                        devicePrescriptionX.DeviceRxSettings[0].Add("MaskReminderPeriod", maskReminderPeriod);
                    }

                    if (maskReminderText == null)
                    {
                        //add setting to prescription, all prescriptions should have this setting.
                        maskReminderText = new DeviceRxSetting("MaskReminderText", typeof(String), String.Empty);
                        devicePrescriptionX.DeviceRxSettings[0].Add("MaskReminderText", maskReminderText);
                    }
                    break;
            }
        }

        /* 
         * When mapping from legacy to EP22, certain devices that had Ramp enabled/disabled surfaced ramp time with values of 0 or 5
         * if the ramp time was 5 or greater, the current value for the ramp enabled/disabled must be updated to true.
         * 
         * For some devices, the RampEnabled data point did not exist in the Prescription. As a result, this method needs to create
         * a RampEnabled and RampShape fixed datapoint for these devices unless the RampTime used to be Zero. In this case, a 
         * RampEnabled datapoint need to be set to 0/Off.
         * 
         * For certain devices, this method will also do the following formatting of data before adding back the RampEnabled and RampShape datapoints to the EP2.2 Prescription
         * 
         * *RampTime must be a value of 0 or 5. Cannot tell what RampTime mapped to as it only surfaces 0 or 5.
         * *RampShape must be a value of 0 or 1.
         * *RampEnbaled must be 0 or 1
         * 
         * 3 Scenarios that must be satisfied when rendering summary and set up Prescription Screens
         * A. Ramp Enable/Disable and Ramp Time values are valid: 
         *    Scenario 1: Ramp Enable/Disable = 0 / Off, Ramp Time = 0 Values will display and persist in the database.
         *    Scenario 2: Ramp Enable/Disable = 1 / On, Ramp Time = 5 Values will display and persist in the database.
         * 
         * B. Ramp Enable/Disable and Ramp Time values may not be valid:    
         *   Scenario 1: Ramp Enable/Disable = 1 / On, Ramp Time = 0 Values will display, but will not persist in the database. 
         *               Values displayed should be the 0/Off value for Ramp Enable/Disable with 5 mins for RampEnable/Disable.
         * 
         * C. Ramp Enable/Disable and Ramp Time missing:
         *   Scenario 1: Ramp Enable/Disable does not exist in the prescription. Ramp Time doesn't exist (or its value is zero).
         *               In this case, display and persist Ramp Enable/Disable setting with a value of 0 (e.g., "Off").
         *   Scenario 2: Ramp Enable/Disable does not exist in the prescription. Ramp Time exists with a value greater than zero (>0) .
         *               in this case, display and persist Ramp Enable/Disable setting with a value of 1 (e.g., "On").
         */
        private static void HandleRamp(ref DeviceRxData devicePrescriptionX)
        {
            // Reads the three ramp entries once. From then on the locals track which entries exist
            // or were created, and the later steps test these locals rather than looking the keys
            // up again. Worked case for a device with no special handling: RampTime 0 and no shape
            // or enabled entry first gives RampEnabled 0 and marks the ramp disabled, then
            // RampTime is forced to 5, ending as off with 5 minutes.
            DeviceRxSetting RampEnabled = null;
            DeviceRxSetting RampShape = null;
            DeviceRxSetting RampTime = null;
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampEnabled", out RampEnabled);
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampShape", out RampShape);
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampTime", out RampTime);

            // This flag is set by scenario C when RampTime is below 5, or by a zero RampEnabled or
            // RampShape. It decides whether a missing or zero RampTime becomes 5.
            bool RampIsDisabled = false;

            if (RampEnabled != null)
            {
                // A decimal RampEnabled is rounded to an int first, because the scenario B test
                // below unboxes with (int) and would throw InvalidCastException on a boxed
                // decimal. At the midpoint the rounding goes to even, so 0.5 becomes 0.
                if (RampEnabled.CurrentValue.GetType() == typeof(decimal))
                {
                    RampEnabled.CurrentValue = Convert.ToInt32(RampEnabled.CurrentValue);
                    RampEnabled.ValueType = typeof(Int32);
                }
            }

            //validate RampShape and RampEnabled settings.
            //scenario C
            if ((RampTime != null) && ((RampShape == null) &&  (RampEnabled == null)))
            {
                //add the missing setting.

                string deviceMode = devicePrescriptionX.DeviceRxSettings[0]["ModeAttribute"].CurrentValue.ToString();

                //if device is a 710D device (e.g., REMstar Auto A-Flex, REMstar Auto, and REMstar Pro A-Flex) the device uses a 
                //different data point coming from the EP22 to represent Ramp behavior. If it found Ramp Time, its safe to
                //assume the ramp shape needs to be on (In LEGACY) therefore add the rampshape, but not rampeanbled if its missing from the EP22.

                if ((devicePrescriptionX.Device == "REMstarAutoWithCFlex") && (deviceMode == "CFlex"))
                {
                    //add the RampShape setting
                    int rampShapeValue = 0;
                    // Reached only when RampTime exists and both RampShape and RampEnabled are
                    // absent. For one device code with a particular ModeAttribute the missing
                    // entry is RampShape, and for every other device it is RampEnabled.
                    // ModeAttribute is read through the indexer just above, so this path expects
                    // that entry to exist.
                    if (Convert.ToInt32(RampTime.CurrentValue) >= 5)
                    {
                        rampShapeValue = 1;
                    }
                    else
                    {
                        //value coming from EP22 as 0 therefore RampIsDisabled = true
                        RampIsDisabled = true;
                    }
                    // A RampTime of 5 or more gives shape 1. For example, 0 or 3 gives shape 0 and
                    // marks the ramp disabled. The local now points at the new entry, so the remap
                    // section below may turn it into RampEnabled.
                    RampShape = new DeviceRxSetting("RampShape", typeof(Int32), rampShapeValue);

                    //if the ramp shape got added for some weird reason, won't be added again, but will be overridden.
                    DeviceRxSetting RampShapeFound = null;
                    devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampShape", out RampShapeFound);

                    if (RampShapeFound == null)
                    {
                        devicePrescriptionX.DeviceRxSettings[0].Add(RampShape.ID, RampShape);
                    }
                }
                else
                {
                    //add the RampEnabled setting
                    int rampEnabledValue = 0;
                    // The same threshold decides RampEnabled. A RampTime of 10 gives 1, and a
                    // RampTime of 0 gives 0 and marks the ramp disabled.
                    if (Convert.ToInt32(RampTime.CurrentValue) >= 5)
                    {
                        rampEnabledValue = 1;
                    }
                    else
                    {
                        //value coming from EP22 as 0 therefore RampIsDisabled = true
                        RampIsDisabled = true;
                    }
                    RampEnabled = new DeviceRxSetting("RampEnabled", typeof(Int32), rampEnabledValue);

                    //if the ramp shape got added for some weird reason, won't be added again, but will be overridden.
                    DeviceRxSetting RampEnabledFound = null;
                    // RampEnabled was null at the first lookup and nothing has added it since, so
                    // in practice this lookup finds nothing and the add below always happens.
                    devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampEnabled", out RampEnabledFound);

                    if (RampEnabledFound == null)
                    {
                        devicePrescriptionX.DeviceRxSettings[0].Add("RampEnabled", RampEnabled);
                    }
                }
            }
            //scenario B
            else if ((RampEnabled != null) && ((int)RampEnabled.CurrentValue == 0))
            {
                RampIsDisabled = true;
            }
            else if ((RampShape != null) && (Convert.ToInt32(RampShape.CurrentValue) == 0))
            {
                RampIsDisabled = true;
            }

            // For this one device code, a missing RampTime is added as 0. The same device is also
            // exempt from forcing 0 to 5 further down.
            if ((RampTime == null) && (devicePrescriptionX.Device == "REMstarAuto"))
            {
                //scenario a-1: the ramptime == 0 for a auto msetting. if ramp time was zero, it didn't exist in LEGACY prescriptions therefore,
                //don't add a ramp time to the EP22 prescription
                RampTime = new DeviceRxSetting("RampTime", typeof(Int32), 0);

                DeviceRxSetting RampTimeFound = null;
                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampTime", out RampTimeFound);

                if (RampTimeFound == null)
                {
                    devicePrescriptionX.DeviceRxSettings[0].Add("RampTime", RampTime);
                }

            }
            //scenario C-1
            else if ((RampTime == null) && (RampIsDisabled != false))
            {
                //default to a valid value for this setting that is not 0. 
                //Legacy devices with ramp enabled force its value to be 5 before the migration.
                RampTime = new DeviceRxSetting("RampTime", typeof(Int32), 5);

                // A disabled ramp with no RampTime gets 5, so the entry is present with a nonzero
                // time even though the ramp is off.
                DeviceRxSetting RampTimeFound = null;
                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampTime", out RampTimeFound);

                if (RampTimeFound == null)
                {
                    devicePrescriptionX.DeviceRxSettings[0].Add("RampTime", RampTime);
                }
            }
            else if (RampTime != null)
            {
                //scenario B-1
                //if this device is not a tadtraxx both the RampSetting and RampTime settings exist and the RampTime = 0
                //force the ramptime value to the valid 5 value.
                if (RampIsDisabled == true)
                {
                    // RampTime is forced from 0 to 5 only when the ramp is disabled and the device
                    // is not the one exempt code. The (int) cast needs RampTime to hold a boxed
                    // int. A ramp that is not disabled keeps a RampTime of 0.
                    if (((int)RampTime.CurrentValue == 0) && (devicePrescriptionX.Device != "REMstarAuto"))
                    {
                        RampTime.CurrentValue = 5;
                    }
                }
            }

            //handle the ramp start pressure value
            DeviceRxSetting RampStartPressure = null;
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampStartPressure", out RampStartPressure);
            // An existing start pressure is handed to HandleRampStartPressure. A missing one is
            // added as 4.0 only for the nine listed device codes. That default does not pass
            // through the adjustment, and other devices stay without the entry.
            if (RampStartPressure != null)
            {
                HandleRampStartPressure(ref devicePrescriptionX);
            }
            else
            {
                switch (devicePrescriptionX.Device)
                { 
                    case "REMstarAutoPR":
                    case "BiPAPAutoPR":
                    case "BiPAPSTCSeries":
                    case "BiPAPAutoSV_HeartPAP":
                    case "BiPAPProPR":
                    case "BiPAPAVAPSCSeries":
                    case "REMstarProPR":
                    case "REMstarPlusPR":
                    case "REMstarPR":
                        // The 4.0m literal makes the stored default a decimal, matching the
                        // declared ValueType.
                        RampStartPressure = new DeviceRxSetting("RampStartPressure", typeof(decimal), 4.0m);

                        //if ramp start pressure getting added for some weird reason, won't be added again, but will be overridden by this value
                        DeviceRxSetting RampStartPressureFound = null;
                        devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampStartPressure", out RampStartPressureFound);

                        if (RampStartPressureFound == null)
                        {
                            devicePrescriptionX.DeviceRxSettings[0].Add("RampStartPressure", RampStartPressure);
                        }
                        break;
                }
            }

            //handle the remapping of rampshape
            if (RampShape != null)
            {
                // Decides per device whether RampShape should be replaced by RampEnabled. For some
                // devices the choice depends on Mode or ModeAttribute, which are read through the
                // indexer, so those entries must exist for these devices.
                bool mapRampEnabled = false;
                switch (devicePrescriptionX.Device)
                { 
                    case "BiPAPHarmony":
                    case "BiPAPST":
                    case "BiPAPHome":
                    case "BiPAPSynchrony":
                    case "BiPAPAVAPS":
                    case "BiPAPPVAVAPS":
                    case "VitalVentAV":
                        // For this group any Mode other than ModeCPAP qualifies. BiPAPPro2 below
                        // qualifies only for Mode BiLevel. The two devices after it qualify only
                        // for ModeAttribute None, and the next one only for ModeCPAP with
                        // ModeAttribute None.
                        if (devicePrescriptionX.DeviceRxSettings[0]["Mode"].CurrentValue.ToString() != "ModeCPAP")
                        {
                            mapRampEnabled = true;
                        }
                        break;

                    case "BiPAPPro2":
                        if (devicePrescriptionX.DeviceRxSettings[0]["Mode"].CurrentValue.ToString() == "BiLevel")
                        {
                            mapRampEnabled = true;
                        }
                        break;

                    case "REMstarCFlex2":
                    case "REMstarPro2WithCFlex":
                        if (devicePrescriptionX.DeviceRxSettings[0]["ModeAttribute"].CurrentValue.ToString() == "None")
                        {
                            mapRampEnabled = true;
                        }
                        break;

                    case "REMstarAutoWithCFlex":
                        if ((devicePrescriptionX.DeviceRxSettings[0]["Mode"].CurrentValue.ToString() == "ModeCPAP") &&
                            (devicePrescriptionX.DeviceRxSettings[0]["ModeAttribute"].CurrentValue.ToString() == "None"))
                        {
                            mapRampEnabled = true;
                        }
                        break;

                    case "BiPAPAuto":
                    case "BiPAPAutoMSeries":
                    case "BiPAPAutoSVSmartCard":
                    case "BiPAPAutoSVAdvanced":
                    case "BiPAPAutoSV_HeartPAP":
                    case "BiPAPPlus":
                    case "BiPAPPlusMSeries":
                    case "BiPAPAutoPR":
                    case "BiPAPAutoSVAdvancedSystemOne":
                    case "BiPAPAVAPSCSeries":
                    case "BiPAPProPR":
                    case "BiPAPSTCSeries":
                    case "REMstarAutoMSeries":
                    case "REMstarAutoPR":
                    case "REMstarAutoWithAFlexMSeries":
                    case "REMstarMSeries":
                    case "REMstarPhonixMSeries":
                    case "REMstarPlusMSeries":
                    case "REMstarPlusPR":
                    case "REMstarPR":
                    case "REMstarProEMSeries":
                    case "REMstarProMSeries":
                    case "REMstarProPR":
                    case "REMstarSomniaMSeries":
                    case "SleepEasy":
                    case "SleepEasywCFlex":
                        mapRampEnabled = true;
                        break;
                }

                if (mapRampEnabled == true)
                {
                    // Shape 0 gives RampEnabled 0, and any other shape, such as 1 or 2, gives
                    // RampEnabled 1. The shape entry is then removed, but the local RampShape
                    // stays non-null, so the shape default at the end of this method is skipped.
                    if (Convert.ToInt32(RampShape.CurrentValue) == 0)
                    {
                        RampEnabled = new DeviceRxSetting("RampEnabled", typeof(Int32), 0);
                    }
                    else
                    {
                        RampEnabled = new DeviceRxSetting("RampEnabled", typeof(Int32), 1);
                    }

                    DeviceRxSetting RampEnabledFound = null;
                    devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampEnabled", out RampEnabledFound);

                    // An existing RampEnabled entry is kept with its value. The new object only
                    // replaces the local reference, which is enough to make the final defaults
                    // treat RampEnabled as present.
                    if (RampEnabledFound == null)
                    {
                        devicePrescriptionX.DeviceRxSettings[0].Add("RampEnabled", RampEnabled);
                    }

                    devicePrescriptionX.DeviceRxSettings[0].Remove("RampShape");
                }

            }

            /**
            * If the RampEnabled and RampTime have not previously been set, add them with their default values
            **/
            if ((RampEnabled == null) && (RampTime == null))
            {
                // Runs only when, after all the steps above, neither RampEnabled nor RampTime
                // exists. For the same ten device codes handled by HandleComfortLock, it adds ramp
                // off with time 5. The adds are unguarded because the null locals show that
                // neither key exists.
                switch (devicePrescriptionX.Device)
                {
                    case "REMstarMSeries":
                    case "REMstarAutoMSeries":
                    case "BiPAPAutoMSeries":
                    case "BiPAPPlusMSeries":
                    case "REMstarAutoWithAFlexMSeries":
                    case "REMstarPhonixMSeries":
                    case "REMstarPlusMSeries":
                    case "REMstarProEMSeries":
                    case "REMstarProMSeries":
                    case "REMstarSomniaMSeries":
                        RampEnabled = new DeviceRxSetting("RampEnabled", typeof(Int32), 0);
                        devicePrescriptionX.DeviceRxSettings[0].Add("RampEnabled", RampEnabled);
                        RampTime = new DeviceRxSetting("RampTime", typeof(Int32), 5);
                        devicePrescriptionX.DeviceRxSettings[0].Add("RampTime", RampTime);
                        break;
                }
            }
            //if the rampshape and ramptime have not been set, set them back to their default values
            else if ((RampShape == null) && (RampTime == null))
            {
                // Reached when at least one of RampEnabled or RampTime exists. Here it fires only
                // when RampTime is missing and RampShape was never seen. For seven device codes it
                // adds shape 0 with time 5.
                switch (devicePrescriptionX.Device)
                {
                    case "BiPAPAVAPS":
                    case "BiPAPHarmony":
                    case "BiPAPHome":
                    case "BiPAPPVAVAPS":
                    case "BiPAPST":
                    case "BiPAPSynchrony":
                    case "VitalVentAV":
                        RampShape = new DeviceRxSetting("RampShape", typeof(Int32), 0);
                        devicePrescriptionX.DeviceRxSettings[0].Add("RampShape", RampShape);
                        RampTime = new DeviceRxSetting("RampTime", typeof(Int32), 5);
                        devicePrescriptionX.DeviceRxSettings[0].Add("RampTime", RampTime);
                        break;
                }
            }
        }

        /// <summary>
        /// Shifts the stored level down by one. For example, 3 becomes 2, 1 becomes 0 and 0 becomes
        /// -1. The result is always an int whatever type the value arrived as, and a second pass
        /// shifts it again.
        /// </summary>
        private static void HandleAltitudeCompensation(ref DeviceRxData devicePrescriptionX)
        {
            // Lowest Legacy value is natural number, so subtract one to get highest existing Legacy value

            DeviceRxSetting altitudeCompensation = null;
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("AltitudeCompensation", out altitudeCompensation);
            if (altitudeCompensation != null)
            {
                altitudeCompensation.CurrentValue = Convert.ToInt32(altitudeCompensation.CurrentValue) - 1;
            }
        }

        /*
        * For certain devices, real time data did not have a ramp start pressure parameter.
        * When the ramp is disabled, a lower prescribed value replaces the ramp start pressure,
        * otherwise the existing value is kept.
        * 
        * CPAP Setting -> EPAP Setting -> MinPressure Setting -> MinEPAP Setting
        */
        private static void HandleRampStartPressure(ref DeviceRxData devicePrescriptionX)
        {
            // Called only from HandleRamp when RampStartPressure already exists, so this lookup
            // repeats that check. The other lookups see any RampEnabled that HandleRamp has just
            // added.
            DeviceRxSetting rampStartPressure = null;
            devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampStartPressure", out rampStartPressure);
            if (rampStartPressure != null)
            {
                //Get other data points
                DeviceRxSetting rampEnabled = null;
                DeviceRxSetting cpap = null;
                DeviceRxSetting minPressure = null;
                DeviceRxSetting epap = null;
                DeviceRxSetting minEPAP = null;
                DeviceRxSetting rampShape = null;

                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("CPAP", out cpap);
                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("EPAP", out epap);
                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("MinPressure", out minPressure);
                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("MinEPAP", out minEPAP);
                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampEnabled", out rampEnabled);
                devicePrescriptionX.DeviceRxSettings[0].TryGetValue("RampShape", out rampShape);

                bool rampIsDisabled = false;

                try
                {
                    // The ramp counts as disabled when RampEnabled is 0, or, when RampEnabled is
                    // absent or nonzero, when RampShape is 0. The start pressure is adjusted only
                    // in that case.
                    if ((rampEnabled != null) && (Convert.ToInt32(rampEnabled.CurrentValue) == 0))
                    {
                        rampIsDisabled = true;
                    }
                    else if ((rampShape != null) && (Convert.ToInt32(rampShape.CurrentValue) == 0))
                    {
                        rampIsDisabled = true;
                    }

                    if (rampIsDisabled)
                    {
                        // Compare with CPAP. Least value wins.
                        if ((cpap != null) && (Convert.ToDecimal(cpap.CurrentValue) < Convert.ToDecimal(rampStartPressure.CurrentValue)))
                        {
                            // The source object is copied as is, so the start pressure takes on
                            // that setting's runtime type, which may be int or decimal.
                            rampStartPressure.CurrentValue = cpap.CurrentValue;
                        }
                        else if ((epap != null) && (Convert.ToDecimal(epap.CurrentValue) < Convert.ToDecimal(rampStartPressure.CurrentValue)))
                        {
                            rampStartPressure.CurrentValue = epap.CurrentValue;
                        }
                        else if ((minPressure != null) && (Convert.ToDecimal(minPressure.CurrentValue) < Convert.ToDecimal(rampStartPressure.CurrentValue)))
                        {
                            rampStartPressure.CurrentValue = minPressure.CurrentValue;
                        }
                        else if ((minEPAP != null) && (Convert.ToDecimal(minEPAP.CurrentValue) < Convert.ToDecimal(rampStartPressure.CurrentValue)))
                        {
                            rampStartPressure.CurrentValue = minEPAP.CurrentValue;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Conversion failures, such as a non-numeric string, are logged and swallowed.
                    // Every assignment happens only after its comparison succeeds, so the start
                    // pressure keeps its earlier value when an exception occurs.
                    Log.LogError("Error handing ramp start pressure for device prescription.", ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                }
            }
        }

        /// <summary>
        /// Gives each device code a fixed integer. The explicit numbers keep every code stable when
        /// members are inserted. Changing an existing number changes which member a given integer
        /// maps to.
        /// </summary>
        public enum EP22DeviceCode
        {
            /// <summary>
            /// default(EP22DeviceCode) is 0, so an unset value reads as this filler member rather
            /// than as a device.
            /// </summary>
            FillerValue = 0,
            AriaLX = 1,
            AriaLXwithSC = 2,
            REMstarPro = 3,
            REMstarNova = 4,
            REMstarPhonix = 5,
            REMstarSomnia = 6,
            VirtuosoLX = 7,
            DuetLX = 8,
            BiPAPPro = 9,
            BiPAPSynchronyS = 10,
            BiPAPSynchronyST = 11,
            REMstarAuto = 12,
            GenericCPAP = 13,
            GenericBiLevel = 14,
            GenericAutoCPAP = 15,
            REMstarLite = 16,
            //17 skipped
            REMstarProWithCFlex = 18,
            /// <summary>
            /// The numbers 17, 21 to 25 and 40 have no member. Casting one of them gives an unnamed
            /// value whose ToString is just the number.
            /// </summary>
            REMstarCFlex = 19,
            BiPAPSynchronyAVAPS = 20,
            //21-25 skipped
            REMstarPlus = 26,
            TravelPAP = 27,
            NOMAAD = 28,
            REMstarPlusWithCFlex = 29,
            BiPAPHarmony = 30,
            BiPAPPro2 = 31,
            BiPAPPlus = 32,
            REMstar = 33,
            REMstarAutoWithCFlex = 34,
            REMstarPro2WithCFlex = 35,
            REMstarPluswithSC = 36,
            REMstarCFlex2 = 37,
            VirtuosoLXwithSC = 38,
            DuetLXwithSC = 39,
            //40 skipped
            BiPAPST = 41,
            REMstarPlusMSeries = 42,
            BiPAPAuto = 43,
            REMstarProMSeries = 44,
            REMstarAutoMSeries = 45,
            BiPAPAutoMSeries = 46,
            BiPAPPlusMSeries = 47,
            BiPAPAutoSV_HeartPAP = 48,
            BiPAPAutoSVSmartCard = 49,
            REMstarAutoWithAFlexMSeries = 50,
            BiPAPSynchrony = 51,
            BiPAPAVAPS = 52,
            REMstarMSeries = 53,
            SleepEasy = 54,
            GenericAutoBiLevel = 55,
            GenericASV = 56,
            REMstarPhonixMSeries = 57,
            REMstarSomniaMSeries = 58,
            REMstarProEMSeries = 59,
            BiPAPHome = 60,
            BiPAPPVAVAPS = 61,
            BiPAPAutoSVAdvanced = 62,
            REMstarAutoPR = 63,
            BiPAPAutoPR = 64,
            BiPAPProPR = 65,
            REMstarPlusPR = 66,
            REMstarProPR = 67,
            SleepEasywCFlex = 68,
            BiPAPAVAPSCSeries = 69,
            BiPAPSTCSeries = 70,
            REMstarPR = 71,
            VitalVentAV = 72,
            /// <summary>
            /// This is the highest number in use, 73. A new member needs a number that is not
            /// already taken, such as 74 or one of the unused gaps.
            /// </summary>
            BiPAPAutoSVAdvancedSystemOne = 73
        }

    
    }
}
