using System;

namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// Definition of a numeric entity setting: id, name, value type and allowed range.
    /// </summary>
    public class EntitySettingDefinition
    {
        public EntitySettingDefinition(int id, string name, Type valueType, double minValue, double maxValue)
        {
            Id = id;
            Name = name;
            ValueType = valueType;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public Type ValueType { get; private set; }

        public double MinValue { get; private set; }

        public double MaxValue { get; private set; }
    }
}
