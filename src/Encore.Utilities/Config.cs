/*
 * Reads appSettings values by key and returns the caller's default when the key is missing; GetInt
 * also returns the default when the value does not parse.
 */
using System;
using System.Configuration;
using System.Globalization;

namespace Encore.Utilities
{
    /// <summary>
    /// Reads the application's appSettings; a missing key gives the caller's default.
    /// </summary>
    public static class Config
    {
        public static int GetInt(string key, int defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            int result;
            // The value is trimmed and parsed with invariant culture, so " 42 " gives 42, while
            // "4,2" gives the default.
            if (value == null || !int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return defaultValue;
            }

            return result;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return value ?? defaultValue;
        }
    }
}
