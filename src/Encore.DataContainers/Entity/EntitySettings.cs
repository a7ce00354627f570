using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Encore.CoreExceptions;

namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// The settings of an entity.
    /// </summary>
    public class EntitySettings : IEnumerable<EntitySetting>
    {
        private readonly List<EntitySetting> settings = new List<EntitySetting>();

        /// <summary>
        /// Adds a setting after converting the value to the definition's type and checking its range.
        /// </summary>
        /// <exception cref="EncoreException">The value is outside the definition's range.</exception>
        public void AddNewEntitySetting(object value, int entityId, EntitySettingDefinition definition, EntityHierarchyLevel level)
        {
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }

            object converted = Convert.ChangeType(value, definition.ValueType, CultureInfo.InvariantCulture);
            double number = Convert.ToDouble(converted, CultureInfo.InvariantCulture);
            if (number < definition.MinValue || number > definition.MaxValue)
            {
                throw new EncoreException("Value " + number.ToString(CultureInfo.InvariantCulture) + " of setting " + definition.Name + " is out of range");
            }

            settings.Add(new EntitySetting(converted, entityId, definition, level));
        }

        public IEnumerator<EntitySetting> GetEnumerator()
        {
            return settings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
