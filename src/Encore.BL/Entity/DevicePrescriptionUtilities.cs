using System;
using System.Collections.Generic;
using System.Globalization;
using Encore.DataContainers.Prescription;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Helpers that complete the settings of a device prescription.
    /// </summary>
    public static class DevicePrescriptionUtilities
    {
        /// <summary>
        /// Adds to the first settings set of the prescription the settings every prescription needs, where they are
        /// missing: "HumidifierEnabled" (Int32, 0 = off) and, when the prescription has neither "RampEnabled" nor
        /// "RampShape", "RampEnabled" (Int32: 1 when a "RampTime" above 0 is prescribed, otherwise 0).
        /// A prescription without settings sets is left unchanged.
        /// </summary>
        public static void AddDeviceSettings(DeviceRxData devicePrescription)
        {
            if (devicePrescription == null)
            {
                throw new ArgumentNullException("devicePrescription");
            }
            if (devicePrescription.DeviceRxSettings == null || devicePrescription.DeviceRxSettings.Count == 0)
            {
                return;
            }

            Dictionary<string, DeviceRxSetting> settings = devicePrescription.DeviceRxSettings[0];
            if (!settings.ContainsKey("RampEnabled") && !settings.ContainsKey("RampShape"))
            {
                DeviceRxSetting rampTime;
                int rampEnabled = 0;
                if (settings.TryGetValue("RampTime", out rampTime) && rampTime != null && ToDecimal(rampTime.CurrentValue) > 0)
                {
                    rampEnabled = 1;
                }
                AddDeviceSetting(settings, new DeviceRxSetting("RampEnabled", typeof(Int32), rampEnabled));
            }
            if (!settings.ContainsKey("HumidifierEnabled"))
            {
                AddDeviceSetting(settings, new DeviceRxSetting("HumidifierEnabled", typeof(Int32), 0));
            }
        }

        /// <summary>
        /// Adds the setting to the settings set, replacing a setting with the same id.
        /// </summary>
        public static void AddDeviceSetting(Dictionary<string, DeviceRxSetting> settings, DeviceRxSetting setting)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (setting == null || string.IsNullOrEmpty(setting.ID))
            {
                throw new ArgumentException("A device setting needs an id.", "setting");
            }
            settings[setting.ID] = setting;
        }

        private static decimal ToDecimal(object value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value is string)
            {
                decimal parsed;
                return decimal.TryParse((string)value, NumberStyles.Number, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
            }
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }
    }
}
