using System;
using System.Collections.Generic;
using System.Globalization;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Helpers for the values of device settings.
    /// </summary>
    public static class DeviceSettingUtilities
    {
        /// <summary>
        /// Settings that hold a pressure; Encore stores them as decimal cmH2O.
        /// </summary>
        private static readonly HashSet<string> _pressureSettings = new HashSet<string>(StringComparer.Ordinal)
        {
            "CPAP", "MinPressure", "MaxPressure", "IPAP", "EPAP", "MinIPAP", "MaxIPAP", "MinEPAP",
            "MaxPressureSupport", "RampStartPressure"
        };

        /// <summary>
        /// Converts an incoming setting value to the unit Encore stores the setting in: a pressure setting given as
        /// a number (or as numeric text, with "." or "," as decimal separator) becomes a decimal in cmH2O; any other
        /// value, and text that is no number (e.g. "N/A"), is returned unchanged.
        /// </summary>
        public static object GetDeviceSettingValue(string settingId, object value)
        {
            if (value == null || settingId == null || !_pressureSettings.Contains(settingId))
            {
                return value;
            }

            string text = value as string;
            if (text != null)
            {
                decimal parsed;
                if (decimal.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out parsed))
                {
                    return parsed;
                }
                return value;
            }
            if (value is int || value is long || value is short || value is byte || value is double || value is float || value is decimal)
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            return value;
        }
    }
}
