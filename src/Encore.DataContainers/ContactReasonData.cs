using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// A company's contact reason list item.
    /// </summary>
    public class ContactReasonData
    {
        public ContactReasonData()
        {
            ContactReasonGuid = Guid.NewGuid();
        }

        public int ID { get; set; }

        public Guid ContactReasonGuid { get; set; }

        public string Description { get; set; }

        public string ExternalId { get; set; }

        public int SortOrder { get; set; }
    }
}
