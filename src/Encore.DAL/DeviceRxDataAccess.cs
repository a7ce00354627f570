/*
 * Writes prescription data. Each insert method stores one Prescription row, keyed by the
 * interaction id its container carries. Device prescriptions also add one PrescriptionSetting row
 * per setting, numbered by the position of its settings set. Both kinds of prescription resolve
 * the prescriber through the Prescriber helper, which turns a GUID into a person id when needed
 * and gives null otherwise. History rows are written on their own, with either the caller's date
 * or the current UTC time.
 */
using System;
using System.Globalization;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers.Prescription;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for prescriptions: one Prescription row per prescription interaction (a device or an equipment
    /// item), the settings of device prescriptions (value type name and value in invariant culture, by settings set)
    /// and the prescription histories.
    /// </summary>
    public class DeviceRxDataAccess : IDeviceRxDataAccess
    {
        public void InsertPrescriptionHistory(int prescriptionId, PrescriptionTypes type, string userName)
        {
            InsertPrescriptionHistory(prescriptionId, type, DateTime.UtcNow, userName);
        }

        public void InsertPrescriptionHistory(int prescriptionId, PrescriptionTypes type, DateTime historyDate, string performedBy)
        {
            Database.Execute("INSERT INTO PrescriptionHistory (InteractionId, PrescriptionType, HistoryDate, PerformedBy) VALUES (@p0, @p1, @p2, @p3)",
                prescriptionId, type, historyDate, performedBy);
        }

        /// <summary>
        /// prescription.ID is written as the InteractionId, so it must already hold the id of the
        /// prescription's interaction.
        /// </summary>
        public void InsertDevicePrescription(DeviceRxData prescription)
        {
            Database.Execute("INSERT INTO Prescription (InteractionId, Device, SerialNumber, PrescribedById, Comments, RxState, PrescriptionType, CircuitType, CheckSum) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                prescription.ID, prescription.Device, prescription.Equipment.SerialNumber, Prescriber(prescription.PrescribedByPersonID, prescription.PrescribedByPersonGuid),
                prescription.Comments, prescription.RxState, prescription.PrescriptionType, prescription.CircuitType, prescription.CheckSum);
            // SetIndex is the set's position in DeviceRxSettings: the first set is stored as 0 and
            // the second as 1. EDIExportDataAccess reads them back under those indexes as Settings
            // and SecondarySettings.
            for (int setIndex = 0; setIndex < prescription.DeviceRxSettings.Count; setIndex++)
            {
                foreach (DeviceRxSetting setting in prescription.DeviceRxSettings[setIndex].Values)
                {
                    // The value type is stored by its short type name (for example Int32), or
                    // null. The value is formatted with the invariant culture, so 1.5 is stored as
                    // "1.5" under any local culture, not "1,5".
                    Database.Execute("INSERT INTO PrescriptionSetting (InteractionId, SetIndex, SettingId, ValueType, Value) VALUES (@p0, @p1, @p2, @p3, @p4)",
                        prescription.ID, setIndex, setting.ID, setting.ValueType != null ? setting.ValueType.Name : null,
                        Convert.ToString(setting.CurrentValue, CultureInfo.InvariantCulture));
                }
            }
        }

        public void InsertEquipmentPrescription(EquipmentPrescriptionData prescription)
        {
            // This insert does not write Device, RxState, PrescriptionType, CircuitType or
            // CheckSum; it fills EquipmentId instead. The export readers tell the two kinds apart
            // by whether Device or EquipmentId is present.
            Database.Execute("INSERT INTO Prescription (InteractionId, EquipmentId, SerialNumber, PrescribedById, Comments) VALUES (@p0, @p1, @p2, @p3, @p4)",
                prescription.InteractionID, prescription.Equipment.ID, prescription.Equipment.SerialNumber,
                Prescriber(prescription.PrescribedByPersonID, prescription.PrescribedByPersonGuid), prescription.Comments);
        }

        // The prescriber's person id, found by GUID when only the GUID is known (a converted prescription).
        private static object Prescriber(int personId, Guid personGuid)
        {
            // Example: id 0 with a non-empty GUID runs the look-up. Id 42 is used as it is, and id
            // 0 with an empty GUID skips the look-up.
            if (personId <= 0 && personGuid != Guid.Empty)
            {
                personId = new PersonDataAccess().GetPersonIDByGuid(personGuid);
            }
            // Any id that is still zero or negative, including one the look-up returned, is passed
            // as null, so the column names no person.
            return personId > 0 ? (object)personId : null;
        }
    }
}
