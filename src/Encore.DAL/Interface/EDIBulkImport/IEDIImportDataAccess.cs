using System;

using Encore.DataContainers;

namespace Encore.DAL.Interface.EDIBulkImport
{
    /// <summary>
    /// Data access of the EDI bulk import: equipment look-up, reminder interactions and
    /// download-prescription links.
    /// </summary>
    public interface IEDIImportDataAccess
    {
        /// <summary>
        /// Gets the company's equipment of the type with the description, or null when there is none.
        /// </summary>
        EquipmentData GetEDIEquipmentByDescription(int companyId, EquipmentType type, string description);

        void AddReminderInteraction(int reminderInteractionId, int reminderId, string userName);

        void AddDownloadPrescriptionLink(int downloadInteractionId, int prescriptionInteractionId, int companyId, string userName);
    }
}
