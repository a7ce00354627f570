using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// A company's contact reason list item.
    /// </summary>
    public class ContactReasonData : ContactListItemData
    {
        public Guid ContactReasonGuid
        {
            get { return ItemGuid; }
            set { ItemGuid = value; }
        }
    }
}
