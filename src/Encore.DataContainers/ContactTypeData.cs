using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// A company's contact type list item.
    /// </summary>
    public class ContactTypeData
    {
        public ContactTypeData()
        {
            ContactTypeGuid = Guid.NewGuid();
        }

        public int ID { get; set; }

        public Guid ContactTypeGuid { get; set; }

        public string Description { get; set; }

        public string ExternalId { get; set; }

        public int SortOrder { get; set; }
    }
}
