using System;
using Encore.DataContainers.Communications;
using Encore.DataContainers.EDIBulkImport;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using InteractionTypes = Encore.DataContainers.InteractionTypes;

namespace Encore.DAL.Interface.EDIBulkImport
{
    /// <summary>
    /// Data access of the EDI bulk import: entity mappings, EDI entity jobs, compliance statuses, notes and
    /// patient summarized data.
    /// </summary>
    public interface IBulkImportDataAccess
    {
        /// <summary>
        /// Checks whether the company already maps the entity id under the entity type.
        /// </summary>
        bool EntityMappingExists(int companyId, EntityType entityType, string entityId);

        /// <summary>
        /// Stores a mapping from the external entity id to the Encore GUID.
        /// </summary>
        void InsertEntityMapping(string userName, int companyId, EntityMapping entityMapping);

        /// <summary>
        /// Gets the Encore GUID mapped to the entity id under the type or a kind it covers (Guid.Empty when none).
        /// </summary>
        Guid GetMappedGuid(int companyId, EntityType entityType, string entityId);

        /// <summary>
        /// Gets the id of the Encore entity mapped to the entity id under the type or a kind it covers (0 when none).
        /// </summary>
        int GetMappedId(int companyId, EntityType entityType, string entityId);

        /// <summary>
        /// Checks whether the job set of the company has an EDI entity job for the entity id.
        /// </summary>
        bool EDIEntityJobExists(int companyId, int jobSetId, string entityId);

        /// <summary>
        /// Stores a new EDI entity job in progress and returns its id.
        /// </summary>
        int InsertEDIEntityJob(int companyId, int jobSetId, string entityId, EDIDataSourceType ediDataSource, string userName);

        /// <summary>
        /// Records whether all interaction data of the EDI entity job were imported.
        /// </summary>
        void SetEDIEntityJobInteractionDataSuccess(int entityJobId, bool interactionDataSuccess);

        /// <summary>
        /// Sets the status of the EDI entity job.
        /// </summary>
        void SetEDIJobStatus(int entityJobId, EDIJobStatus status);

        /// <summary>
        /// Records the compliance status of a stored interaction (by its external entity id).
        /// </summary>
        void InsertImportComplianceInteractionStatus(string userName, int companyId, string entityId, InteractionTypes interactionType);

        /// <summary>
        /// Gets the number of incomplete compliance statuses of the patient's interactions.
        /// </summary>
        int GetIncompleteComplianceCount(int companyId, Guid patientGuid);

        /// <summary>
        /// Stores a new note of the note's patient; a note without GUID gets one.
        /// </summary>
        void InsertNote(Note note);

        /// <summary>
        /// Recomputes the patient's summarized data and marks its compliance statuses complete.
        /// </summary>
        void UpdateAllPatientSummarizedData(int patientId, string userName);
    }
}
