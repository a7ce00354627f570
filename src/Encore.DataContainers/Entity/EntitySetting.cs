namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// The value of one setting for one entity.
    /// </summary>
    public class EntitySetting
    {
        public EntitySetting(object value, int entityId, EntitySettingDefinition definition, EntityHierarchyLevel hierarchyLevel)
        {
            Value = value;
            EntityId = entityId;
            Definition = definition;
            HierarchyLevel = hierarchyLevel;
        }

        public object Value { get; private set; }

        public int EntityId { get; private set; }

        public EntitySettingDefinition Definition { get; private set; }

        public EntityHierarchyLevel HierarchyLevel { get; private set; }

        /// <summary>
        /// Sets the id of the entity (e.g. the patient) the setting belongs to.
        /// </summary>
        public void SetEntityId(int entityId)
        {
            EntityId = entityId;
        }
    }
}
