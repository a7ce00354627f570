using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// Base of the items of a company's contact lists (contact reasons and contact types).
    /// </summary>
    public abstract class ContactListItemData
    {
        protected ContactListItemData()
        {
            ItemGuid = Guid.NewGuid();
        }

        public int ID { get; set; }

        /// <summary>GUID of the list item.</summary>
        public Guid ItemGuid { get; set; }

        public string Description { get; set; }

        public string ExternalId { get; set; }

        public int SortOrder { get; set; }
    }
}
