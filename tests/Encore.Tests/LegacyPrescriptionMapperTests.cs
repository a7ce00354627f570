/*
 * Checks LegacyPrescriptionMapper's static conversions from device setting types and mode IDs to
 * legacy names, and its in-place repair of a DeviceRxData prescription. The two setting-code tests
 * share the comfort and device arguments, and together they show that ComfortLock's result depends
 * on both. Each conversion test calls CreatePrescription, adds DeviceRxSetting entries to
 * DeviceRxSettings[0], passes the prescription by ref, and then reads the same slot back.
 */
using System;
using Encore.BL.Entity;
using Encore.CoreExceptions;
using Encore.DataContainers.Prescription;
using Xunit;
using Zentevik.Obtedex.TherapyDataContainers;

namespace Encore.Tests
{
    /// <summary>
    /// Legacy prescription setting mapping.
    /// </summary>
    public class LegacyPrescriptionMapperTests
    {
        [Fact]
        public void GetPrescriptionSettingCodeMapsPlainAndComfortLockSettings()
        {
            // These are plain settings: AutoOff keeps its own name, while VolumeSetting is renamed
            // to TidalVolume.
            Assert.Equal("AutoOff", LegacyPrescriptionMapper.GetPrescriptionSettingCode((DeviceSettingType)DTA.DeviceSettingDefinitionId.AutoOff, "None", "REMstarPro"));
            Assert.Equal("TidalVolume", LegacyPrescriptionMapper.GetPrescriptionSettingCode((DeviceSettingType)DTA.DeviceSettingDefinitionId.VolumeSetting, "None", "REMstarPro"));
            // ComfortLock has no code of its own. With comfort "CFlex" on REMstarPro it becomes
            // CFlexLock, and with comfort "None" on REMstarMSeries it becomes DropSetting.
            Assert.Equal("CFlexLock", LegacyPrescriptionMapper.GetPrescriptionSettingCode((DeviceSettingType)DTA.DeviceSettingDefinitionId.ComfortLock, "CFlex", "REMstarPro"));
            Assert.Equal("DropSetting", LegacyPrescriptionMapper.GetPrescriptionSettingCode((DeviceSettingType)DTA.DeviceSettingDefinitionId.ComfortLock, "None", "REMstarMSeries"));
        }

        [Fact]
        public void ComfortLockThatCannotBeMappedThrows()
        {
            // ComfortLock with comfort "None" on REMstarPro has no mapping and must throw, unlike
            // the REMstarMSeries case above. A setting type of 0 must throw too.
            Assert.Throws<EncoreException>(() => LegacyPrescriptionMapper.GetPrescriptionSettingCode((DeviceSettingType)DTA.DeviceSettingDefinitionId.ComfortLock, "None", "REMstarPro"));
            Assert.Throws<EncoreException>(() => LegacyPrescriptionMapper.GetPrescriptionSettingCode((DeviceSettingType)0, "None", "REMstarPro"));
        }

        [Fact]
        public void GetUnitModeAndAttributeFromIDSplitsModeAndAttribute()
        {
            string mode;
            string attribute;

            // BiLevelSWithAVAPS is split into mode "S" and attribute "AVAPS", both returned
            // through out parameters.
            LegacyPrescriptionMapper.GetUnitModeAndAttributeFromID(UnitModes.BiLevelSWithAVAPS, out mode, out attribute);

            Assert.Equal("S", mode);
            Assert.Equal("AVAPS", attribute);
        }

        [Fact]
        public void HandleSettingConversionIssuesAddsRampEnabledAndFixesRiseTime()
        {
            DeviceRxData prescription = new DeviceRxData();
            prescription.Device = "REMstarPro";
            prescription.CreatePrescription();
            // Mode and ModeAttribute are added alongside the ramp and rise settings. The Synchrony
            // test below adds neither.
            prescription.DeviceRxSettings[0].Add("Mode", new DeviceRxSetting("Mode", typeof(string), "ModeCPAP"));
            prescription.DeviceRxSettings[0].Add("ModeAttribute", new DeviceRxSetting("ModeAttribute", typeof(string), "None"));
            prescription.DeviceRxSettings[0].Add("RampTime", new DeviceRxSetting("RampTime", typeof(int), 10));
            prescription.DeviceRxSettings[0].Add("RiseTimeSetting", new DeviceRxSetting("RiseTimeSetting", typeof(decimal), 2.0m));

            // The prescription is passed by ref, so the call may replace it. The asserts read
            // whatever the variable holds afterwards.
            LegacyPrescriptionMapper.HandleSettingConversionIssues(ref prescription);

            // A RampTime of 10, with no RampEnabled entry present, yields RampEnabled 1. The
            // decimal rise time 2.0 comes back as 2, and its ValueType is switched to int.
            Assert.Equal(1, prescription.DeviceRxSettings[0]["RampEnabled"].CurrentValue);
            Assert.Equal(2, prescription.DeviceRxSettings[0]["RiseTimeSetting"].CurrentValue);
            Assert.Equal(typeof(int), prescription.DeviceRxSettings[0]["RiseTimeSetting"].ValueType);
        }

        [Fact]
        public void HandleSettingConversionIssuesReplacesRampShapeWithRampEnabled()
        {
            DeviceRxData prescription = new DeviceRxData();
            prescription.Device = "REMstarPR";
            prescription.CreatePrescription();
            prescription.DeviceRxSettings[0].Add("Mode", new DeviceRxSetting("Mode", typeof(string), "ModeCPAP"));
            prescription.DeviceRxSettings[0].Add("ModeAttribute", new DeviceRxSetting("ModeAttribute", typeof(string), "None"));
            // RampShape 1 on REMstarPR is the only ramp input here; no RampTime is added.
            prescription.DeviceRxSettings[0].Add("RampShape", new DeviceRxSetting("RampShape", typeof(int), 1));

            LegacyPrescriptionMapper.HandleSettingConversionIssues(ref prescription);

            // The ramp shape is carried over as RampEnabled 1, and the RampShape entry is removed.
            Assert.Equal(1, prescription.DeviceRxSettings[0]["RampEnabled"].CurrentValue);
            Assert.False(prescription.DeviceRxSettings[0].ContainsKey("RampShape"));
        }

        [Fact]
        public void HandleSettingConversionIssuesKeepsFractionalRiseTimeForSynchrony()
        {
            DeviceRxData prescription = new DeviceRxData();
            prescription.Device = "BiPAPSynchronyS";
            prescription.CreatePrescription();
            // A fractional 2.5 on BiPAPSynchronyS, with no Mode settings added.
            prescription.DeviceRxSettings[0].Add("RiseTimeSetting", new DeviceRxSetting("RiseTimeSetting", typeof(decimal), 2.5m));

            LegacyPrescriptionMapper.HandleSettingConversionIssues(ref prescription);

            // This rise time is not turned into an int. The value moves to RiseTimeSettingD as
            // 2.5, and RiseTimeSetting is dropped.
            Assert.False(prescription.DeviceRxSettings[0].ContainsKey("RiseTimeSetting"));
            Assert.Equal(2.5m, prescription.DeviceRxSettings[0]["RiseTimeSettingD"].CurrentValue);
        }
    }
}
