/*
 * Turns a device definition text stream into an ImportedDevice and stores it for the company given
 * at construction. ImportDevice hands the stream to Parse, which reads it line by line, collects
 * the three single-valued keys in a dictionary and sends each Setting line to ParseSetting. All of
 * these share one set of setting ids, which catches duplicates across lines. Every rejection goes
 * through Invalid or a direct EncoreException. The data access object is resolved and called only
 * after parsing has finished.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Encore.CoreExceptions;
using Encore.DAL.Interface;
using Encore.DataContainers;
using Encore.DI;

namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// Imports a private-label device definition file into Encore for one company.
    /// File format (UTF-8 text, one entry per line; blank lines and lines starting with '#' are ignored):
    /// <code>
    /// DeviceCode=REMstarPL        (required, once; no blanks)
    /// Name=REMstar Private Label  (required, once)
    /// Manufacturer=Acme Medical   (optional, once)
    /// Setting=&lt;id&gt;;&lt;type&gt;;&lt;min&gt;;&lt;max&gt;  (any number; id unique; type Int32, Decimal or String;
    ///                                   min and max are invariant-culture numbers with min &lt;= max for
    ///                                   Int32/Decimal and empty for String)
    /// </code>
    /// Keys are case sensitive; any other line makes the file invalid. A valid file is stored as an ImportedDevice
    /// (code, name, manufacturer and settings) through IDeviceDefinitionDataAccess; an invalid one raises an EncoreException naming the line.
    /// </summary>
    public class DeviceDefinitionImporter
    {
        private readonly string _userName;
        private readonly int _companyId;

        /// <summary>
        /// The user name and company id are only passed on to the insert call; parsing does not use
        /// them.
        /// </summary>
        public DeviceDefinitionImporter(string userName, int companyId)
        {
            _userName = userName;
            _companyId = companyId;
        }

        /// <summary>
        /// Reads, checks and stores the device definition; returns the stored device.
        /// </summary>
        public ImportedDevice ImportDevice(StreamReader file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // Parsing runs first, so a malformed file throws before any data access happens and
            // nothing is stored.
            ImportedDevice device = Parse(file);
            IDeviceDefinitionDataAccess dataAccess = (IDeviceDefinitionDataAccess)DIContext.GetObject("DeviceDefinitionDataAccess");
            dataAccess.InsertImportedDevice(device, _userName, _companyId);
            return device;
        }

        private static ImportedDevice Parse(StreamReader file)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.Ordinal);
            HashSet<string> settingIds = new HashSet<string>(StringComparer.Ordinal);
            List<ImportedDeviceSetting> settings = new List<ImportedDeviceSetting>();
            string line;
            // Blank and comment lines are counted too, so the number in an error message matches
            // the line's position in the file.
            int lineNumber = 0;

            while ((line = file.ReadLine()) != null)
            {
                lineNumber++;
                // Trimming before the '#' test means an indented "   # note" is still skipped.
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }

                int separator = text.IndexOf('=');
                // A value of -1 means there is no '='; a value of 0 means the key is empty, as in
                // "=x". Only the first '=' splits, so the value may contain more '=' signs.
                if (separator <= 0)
                {
                    throw Invalid(lineNumber, "expected key=value");
                }
                string key = text.Substring(0, separator).Trim();
                string value = text.Substring(separator + 1).Trim();

                switch (key)
                {
                    case "DeviceCode":
                    case "Name":
                    case "Manufacturer":
                        // A repeated key is rejected even when both values are empty, because
                        // "Name=" still adds an entry.
                        if (values.ContainsKey(key))
                        {
                            throw Invalid(lineNumber, key + " given twice");
                        }
                        values.Add(key, value);
                        break;
                    case "Setting":
                        settings.Add(ParseSetting(value, lineNumber, settingIds));
                        break;
                    default:
                        throw Invalid(lineNumber, "unknown key '" + key + "'");
                }
            }

            string deviceCode;
            // Missing required keys are only found after the whole stream is read, so these
            // messages carry no line number.
            if (!values.TryGetValue("DeviceCode", out deviceCode) || deviceCode.Length == 0)
            {
                throw new EncoreException("Invalid device definition: DeviceCode is required.");
            }
            // The value was already trimmed, so only inner whitespace such as "REM star" can fail
            // this check.
            foreach (char c in deviceCode)
            {
                if (char.IsWhiteSpace(c))
                {
                    throw new EncoreException("Invalid device definition: DeviceCode '" + deviceCode + "' contains blanks.");
                }
            }
            string name;
            if (!values.TryGetValue("Name", out name) || name.Length == 0)
            {
                throw new EncoreException("Invalid device definition: Name is required.");
            }

            ImportedDevice device = new ImportedDevice();
            device.DeviceCode = deviceCode;
            device.Name = name;
            string manufacturer;
            // Manufacturer stays null when the key is absent, but becomes an empty string for
            // "Manufacturer=".
            values.TryGetValue("Manufacturer", out manufacturer);
            device.Manufacturer = manufacturer;
            // Settings keep file order; a file with no Setting lines gives an empty list.
            device.Settings = settings;
            return device;
        }

        private static ImportedDeviceSetting ParseSetting(string value, int lineNumber, HashSet<string> settingIds)
        {
            string[] parts = value.Split(';');
            // Exactly three ';' are needed, so "a;Int32;1" fails and so does any id or limit that
            // contains ';'.
            if (parts.Length != 4)
            {
                throw Invalid(lineNumber, "a setting needs <id>;<type>;<min>;<max>");
            }
            string id = parts[0].Trim();
            string type = parts[1].Trim();
            string min = parts[2].Trim();
            string max = parts[3].Trim();

            if (id.Length == 0)
            {
                throw Invalid(lineNumber, "setting id missing");
            }
            // HashSet.Add returns false for an id already seen on an earlier line, using the
            // ordinal comparison, so "Ramp" and "ramp" are different ids.
            if (!settingIds.Add(id))
            {
                throw Invalid(lineNumber, "setting '" + id + "' given twice");
            }

            switch (type)
            {
                case "Int32":
                    int intMin;
                    int intMax;
                    // NumberStyles.Integer allows a sign and surrounding blanks but no decimal
                    // point or group separator, so "1.5", "1,000" and values beyond the Int32
                    // range all fail.
                    if (!Int32.TryParse(min, NumberStyles.Integer, CultureInfo.InvariantCulture, out intMin)
                        || !Int32.TryParse(max, NumberStyles.Integer, CultureInfo.InvariantCulture, out intMax))
                    {
                        throw Invalid(lineNumber, "setting '" + id + "' needs whole-number limits");
                    }
                    // Equal limits pass, so "5" and "5" describe a fixed value.
                    if (intMin > intMax)
                    {
                        throw Invalid(lineNumber, "setting '" + id + "' has min above max");
                    }
                    break;
                case "Decimal":
                    decimal decimalMin;
                    decimal decimalMax;
                    // With the invariant culture, '.' is the decimal separator and ',' is read as
                    // a group separator.
                    if (!Decimal.TryParse(min, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalMin)
                        || !Decimal.TryParse(max, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalMax))
                    {
                        throw Invalid(lineNumber, "setting '" + id + "' needs numeric limits");
                    }
                    if (decimalMin > decimalMax)
                    {
                        throw Invalid(lineNumber, "setting '" + id + "' has min above max");
                    }
                    break;
                case "String":
                    // "x;String;;" still splits into four parts; its limits are empty and so pass.
                    if (min.Length > 0 || max.Length > 0)
                    {
                        throw Invalid(lineNumber, "text setting '" + id + "' takes no limits");
                    }
                    break;
                default:
                    throw Invalid(lineNumber, "unknown setting type '" + type + "'");
            }
            // The limits are kept as the trimmed text, not the parsed numbers, so "+5" is stored
            // as "+5".
            return new ImportedDeviceSetting { Id = id, ValueType = type, MinValue = min, MaxValue = max };
        }

        private static EncoreException Invalid(int lineNumber, string reason)
        {
            return new EncoreException("Invalid device definition, line " + lineNumber.ToString(CultureInfo.InvariantCulture) + ": " + reason + ".");
        }
    }
}
