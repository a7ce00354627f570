/*
 * Serves the EDI bulk import with three separate operations. One looks up a single equipment row
 * by company, type and exact description. The two link inserts use INSERT OR IGNORE, so SQLite
 * skips a row that would break a table constraint instead of raising an error.
 */
using System;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.DataContainers;

namespace Encore.DAL
{
    /// <summary>
    /// Data access of the EDI bulk import: equipment look-up, reminder interactions and download-prescription links.
    /// </summary>
    public class EDIImportDataAccess : IEDIImportDataAccess
    {
        public EquipmentData GetEDIEquipmentByDescription(int companyId, EquipmentType type, string description)
        {
            // ORDER BY Id with LIMIT 1 picks the oldest row when descriptions repeat. Deleted rows
            // are included and keep their flag. The caller's type goes to the constructor instead
            // of being read from the row.
            foreach (EquipmentData equipment in Database.Query("SELECT Id, Guid, Description, ExternalId, Deleted FROM Equipment WHERE CompanyId = @p0 AND EquipmentType = @p1 AND Description = @p2 ORDER BY Id LIMIT 1",
                reader => new EquipmentData(type)
                {
                    ID = reader.GetInt32(0),
                    EquipmentGuid = reader.GetGuid(1),
                    Description = reader.GetString(2),
                    ExternalId = reader.IsDBNull(3) ? null : reader.GetString(3),
                    Deleted = reader.GetBoolean(4)
                }, companyId, type, description))
            {
                return equipment;
            }
            // Reached only when the query found no matching row.
            return null;
        }

        public void AddReminderInteraction(int reminderInteractionId, int reminderId, string userName)
        {
            Database.Execute("INSERT OR IGNORE INTO ReminderInteraction (InteractionId, ReminderId, CreatedBy) VALUES (@p0, @p1, @p2)",
                reminderInteractionId, reminderId, userName);
        }

        public void AddDownloadPrescriptionLink(int downloadInteractionId, int prescriptionInteractionId, int companyId, string userName)
        {
            // With OR IGNORE, a link that conflicts with a constraint is dropped without notice,
            // so the caller gets no sign that nothing was written.
            Database.Execute("INSERT OR IGNORE INTO DownloadPrescriptionLink (DownloadInteractionId, PrescriptionInteractionId, CompanyId, CreatedBy) VALUES (@p0, @p1, @p2, @p3)",
                downloadInteractionId, prescriptionInteractionId, companyId, userName);
        }
    }
}
