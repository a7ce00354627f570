using System.Collections.Generic;
using Encore.CoreExceptions;
using Encore.DataContainers.Settings;

namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// The entity setting definitions Encore knows, by id.
    /// </summary>
    public static class EntitySettingDefinitions
    {
        private static readonly Dictionary<int, EntitySettingDefinition> definitions = CreateDefinitions();

        /// <summary>
        /// Gets the definition with the given id.
        /// </summary>
        /// <param name="id">A <see cref="SettingsDefinitionIDs"/> value.</param>
        /// <exception cref="EncoreException">The id is not a known setting definition.</exception>
        public static EntitySettingDefinition GetDefinitionById(int id)
        {
            EntitySettingDefinition definition;
            if (!definitions.TryGetValue(id, out definition))
            {
                throw new EncoreException("Unknown entity setting definition id: " + id);
            }

            return definition;
        }

        private static Dictionary<int, EntitySettingDefinition> CreateDefinitions()
        {
            Dictionary<int, EntitySettingDefinition> table = new Dictionary<int, EntitySettingDefinition>();
            table.Add((int)SettingsDefinitionIDs.LowSaturationThreshold,
                new EntitySettingDefinition((int)SettingsDefinitionIDs.LowSaturationThreshold, "LowSaturationThreshold", typeof(int), 1, 100));
            return table;
        }
    }
}
