using System;

namespace Encore.EDI.DataContainers.Import
{
    /// <summary>
    /// Maps the id of an entity in the external system to the GUID the entity has in Encore.
    /// </summary>
    public class EntityMapping
    {
        public string EntityId { get; set; }
        public EntityType EntityType { get; set; }
        public Guid EAGuid { get; set; }
    }
}
