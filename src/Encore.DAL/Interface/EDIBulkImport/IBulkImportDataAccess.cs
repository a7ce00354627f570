using System;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;

namespace Encore.DAL.Interface.EDIBulkImport
{
    /// <summary>
    /// Data access of the EDI bulk import: entity mappings.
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
    }
}
