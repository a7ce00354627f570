using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Encore.BL.Infrastructure;
using Encore.BL.Interface.Prescription;
using Encore.CoreExceptions;
using Encore.DAL.Interface.Interaction;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers.Prescription;
using Encore.DI;

namespace Encore.BL.Prescription
{
    /// <summary>
    /// Business object of a patient's device prescription.
    /// Valid when the prescription names a device and has at least one settings set. Saved as an interaction of
    /// the patient with its prescription and settings.
    /// The checksum is the CRC-32 (IEEE 802.3 polynomial, as in zip) over the UTF-8 text
    /// "Device=&lt;device&gt;" followed, for each settings set in order, by "|" and the "id=value" pairs of
    /// that set joined with ";" in ordinal key order (values in invariant culture), written as 8 upper-case
    /// hex digits.
    /// </summary>
    public class DeviceRxBO : BusinessLogicObject<DeviceRxData>, IDeviceRxBO
    {
        private static readonly uint[] _crcTable = CreateCrcTable();

        /// <summary>
        /// True when the prescription obeys the business rules.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return Data != null
                    && !string.IsNullOrWhiteSpace(Data.Device)
                    && Data.DeviceRxSettings != null
                    && Data.DeviceRxSettings.Count > 0;
            }
        }

        /// <summary>
        /// Stores the prescription on behalf of the given user, prescribed by the given person.
        /// </summary>
        public void Save(string userName, int prescribedById)
        {
            if (prescribedById > 0)
            {
                Data.PrescribedByPersonID = prescribedById;
            }
            if (!IsValid)
            {
                throw new EncoreException("The device prescription is invalid and cannot be saved.");
            }
            ((IInteractionDataAccess)DIContext.GetObject("InteractionDataAccess")).InsertInteraction(Data, userName);
            ((IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess")).InsertDevicePrescription(Data);
        }

        /// <summary>
        /// Returns the checksum over the prescription's device and settings (see the class summary).
        /// </summary>
        public string CalculateChecksum()
        {
            if (Data == null)
            {
                throw new InvalidOperationException("No prescription to calculate the checksum of.");
            }

            StringBuilder text = new StringBuilder();
            text.Append("Device=").Append(Data.Device);
            if (Data.DeviceRxSettings != null)
            {
                foreach (Dictionary<string, DeviceRxSetting> settings in Data.DeviceRxSettings)
                {
                    text.Append('|');
                    List<string> keys = new List<string>(settings.Keys);
                    keys.Sort(StringComparer.Ordinal);
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (i > 0)
                        {
                            text.Append(';');
                        }
                        object value = settings[keys[i]] != null ? settings[keys[i]].CurrentValue : null;
                        text.Append(keys[i]).Append('=').Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                }
            }

            return ComputeCrc32(Encoding.UTF8.GetBytes(text.ToString())).ToString("X8", CultureInfo.InvariantCulture);
        }

        private static uint ComputeCrc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static uint[] CreateCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
