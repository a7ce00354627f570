using System;

namespace Encore.EDI.DataContainers.Import
{
    /// <summary>
    /// Result of importing one entity: its external id and the GUID Encore gave it.
    /// </summary>
    public class ImportedEntity
    {
        public string EntityId { get; set; }
        public Guid EAGuid { get; set; }
    }
}
