/*
 * Reads a patient's stored prescriptions for export and picks users for the export to act as. Both
 * prescription readers share one SELECT whose WHERE clause ends open with "AND ". Each reader
 * appends its own condition (Device present or EquipmentId present) and maps the same column
 * ordinals. Fill sets the interaction fields that both result types have. For each row, device
 * prescriptions run further queries for their two settings sets and their history. The Guid and
 * Text helpers turn NULL columns into Guid.Empty and null.
 */
using System;
using System.Collections.Generic;
using Encore.DAL.Interface.EPBulkExport;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.DataContainers.People;
using Microsoft.Data.Sqlite;
using DCEquipmentType = Encore.DataContainers.EquipmentType;
using DCInteractionTypes = Encore.DataContainers.InteractionTypes;

namespace Encore.DAL
{
    /// <summary>
    /// Data access of the EDI bulk export: a patient's stored prescriptions read back as 2.x EDI containers (the second settings set, if any, as SecondarySettings) whose
    /// entity id is the stored interaction's GUID, and the users the export may act as. Equipment prescriptions
    /// name their equipment by description (no external equipment id is known for it).
    /// </summary>
    public class EDIExportDataAccess : IEDIExportDataAccess
    {
        #region Users

        public string GetOfficeAdminUserForCompany(int companyId)
        {
            return FirstUserName(companyId, EncoreRoleType.OfficeAdministrator);
        }

        public string GetClinicianForCompany(int companyId)
        {
            return FirstUserName(companyId, EncoreRoleType.Clinician);
        }

        /// <summary>
        /// Returns the user name of the first account that GetUsersWithRole lists for the role, or
        /// null when it lists none. Which account comes first depends on that method's order.
        /// </summary>
        private static string FirstUserName(int companyId, EncoreRoleType role)
        {
            List<UserPersonProfile> users = new SecurityDataAccess().GetUsersWithRole(companyId, role);
            return users.Count == 0 ? null : users[0].Username;
        }

        #endregion

        #region Prescriptions

        // The prescription interactions (i, Prescription p) of a patient with their creator (c) and prescriber (pb).
        private const string PrescriptionSql = "SELECT i.Id, i.Guid, i.InteractionType, i.InteractionTime, i.LastUpdate, c.Guid, pb.Guid, p.SerialNumber, p.Comments, " +
            "p.Device, p.RxState, e.Description, e.EquipmentType FROM Interaction i JOIN Prescription p ON p.InteractionId = i.Id " +
            "LEFT JOIN Equipment e ON e.Id = p.EquipmentId LEFT JOIN Person c ON c.Id = i.CreatedById LEFT JOIN Person pb ON pb.Id = p.PrescribedById " +
            "WHERE i.PatientId = @p0 AND ";

        public IList<InteractionBaseDT> GetDevicePrescriptions(int patientId)
        {
            // Column ordinals used below: 0 interaction id, 1 interaction GUID, 2 type, 3 time, 4
            // last update, 5 creator GUID, 6 prescriber GUID, 7 serial number, 8 comments, 9
            // device, 10 RxState, 11 equipment description, 12 equipment type.
            List<DevicePrescription3DT> prescriptions = Database.Query(PrescriptionSql + "p.Device IS NOT NULL ORDER BY i.Id", reader =>
            {
                DevicePrescription3DT prescription = Fill(new DevicePrescription3DT(), reader);
                prescription.PrescribedBy = Guid(reader, 6);
                prescription.SerialNumber = Text(reader, 7);
                prescription.Device = reader.GetString(9);
                // A NULL RxState counts as not sent; only the Uploaded state sets the flag.
                prescription.SentViaSmartCard = !reader.IsDBNull(10) && (PrescriptionState)reader.GetInt32(10) == PrescriptionState.Uploaded;
                // Sets 0 and 1 are the first two settings sets as InsertDevicePrescription numbers
                // them. A prescription with a single set adds nothing to SecondarySettings.
                prescription.Settings.AddRange(GetSettings(reader.GetInt32(0), 0));
                prescription.SecondarySettings.AddRange(GetSettings(reader.GetInt32(0), 1));
                // Histories come back in whatever order the query yields them, since it has no
                // ORDER BY.
                foreach (PrescriptionHistoryDT history in Database.Query("SELECT PrescriptionType, HistoryDate, PerformedBy FROM PrescriptionHistory WHERE InteractionId = @p0",
                    row => new PrescriptionHistoryDT { PrescriptionType = row.GetInt32(0), HistoryDate = row.GetDateTime(1), PerformedBy = Text(row, 2) }, reader.GetInt32(0)))
                {
                    prescription.PrescriptionHistories.Add(history);
                }
                return prescription;
            }, patientId);
            // The rows are copied into a new list because a List of the derived type cannot be
            // returned as an IList of InteractionBaseDT; generic lists in C# are not covariant.
            return new List<InteractionBaseDT>(prescriptions);
        }

        private static List<DeviceRxSettingDT> GetSettings(int interactionId, int setIndex)
        {
            // Value and ValueType come back as the stored text, or null when NULL. They are not
            // converted back to the original type here.
            return Database.Query("SELECT SettingId, Value, ValueType FROM PrescriptionSetting WHERE InteractionId = @p0 AND SetIndex = @p1 ORDER BY SettingId",
                setting => new DeviceRxSettingDT { SettingId = setting.GetString(0), Value = Text(setting, 1), ValueType = Text(setting, 2) }, interactionId, setIndex);
        }

        public IList<AccessoryPrescriptionDT> GetAccessoryPrescriptions(int patientId)
        {
            return Database.Query(PrescriptionSql + "p.EquipmentId IS NOT NULL ORDER BY i.Id", reader =>
            {
                AccessoryPrescriptionDT prescription = Fill(new AccessoryPrescriptionDT(), reader);
                // The stored interaction type and equipment type are cast straight to the
                // DataContainers enums, so the stored numbers must match those enums.
                prescription.InteractionType2 = (DCInteractionTypes)reader.GetInt32(2);
                prescription.PrescribedBy = Guid(reader, 6);
                prescription.SerialNumber_LotNumber = Text(reader, 7);
                prescription.Comments = Text(reader, 8);
                prescription.Description = reader.GetString(11);
                prescription.EquipmentType2 = (DCEquipmentType)reader.GetInt32(12);
                return prescription;
            }, patientId);
        }

        private static T Fill<T>(T prescription, SqliteDataReader reader) where T : InteractionBaseDT
        {
            // The interaction GUID, read as text, becomes the EDI entity id.
            prescription.EntityId = reader.GetString(1);
            prescription.EDIDataSource = EDIDataSourceType.EP2x;
            prescription.InteractionTime = reader.GetDateTime(3);
            // A NULL last update becomes DateTime.MinValue. A creator the LEFT JOIN did not find
            // becomes Guid.Empty on the next line.
            prescription.LastUpdate = reader.IsDBNull(4) ? DateTime.MinValue : reader.GetDateTime(4);
            prescription.CreatedBy = Guid(reader, 5);
            return prescription;
        }

        /// <summary>
        /// This helper is named Guid, so it hides the System.Guid type inside the class. That is
        /// why Guid.Empty has to be written as System.Guid.Empty here.
        /// </summary>
        private static Guid Guid(SqliteDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? System.Guid.Empty : reader.GetGuid(ordinal);
        }

        private static string Text(SqliteDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);
        }

        #endregion
    }
}
