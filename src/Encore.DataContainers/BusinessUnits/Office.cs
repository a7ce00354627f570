using System;
using System.Collections.Generic;

namespace Encore.DataContainers.BusinessUnits
{
    /// <summary>
    /// A business unit: DME office, sleep lab or physicians' group practice.
    /// </summary>
    public class Office
    {
        public Office()
        {
            Address = new Address();
            ContactMethods = new List<ContactMethodData>();
            TimeZone = new EncoreTimeZone();
        }

        public Office(OfficeTypes type)
            : this()
        {
            Type = type;
        }

        public Office(OfficeTypes type, string name)
            : this(type)
        {
            Name = name;
        }

        public int Id { get; set; }

        public Guid OfficeGuid { get; set; }

        public OfficeTypes Type { get; set; }

        public string Name { get; set; }

        public string ContactName { get; set; }

        public Address Address { get; set; }

        public List<ContactMethodData> ContactMethods { get; set; }

        public EncoreTimeZone TimeZone { get; set; }

        /// <summary>
        /// True for a dealer office that still has to register with Encore.
        /// </summary>
        public bool ToBeRegistered { get; set; }

        public string ExternalId { get; set; }

        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// An office can be saved when it has a name.
        /// </summary>
        public bool IsSavable
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Name);
            }
        }
    }
}
