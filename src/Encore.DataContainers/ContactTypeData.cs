using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// A company's contact type list item.
    /// </summary>
    public class ContactTypeData : ContactListItemData
    {
        public Guid ContactTypeGuid
        {
            get { return ItemGuid; }
            set { ItemGuid = value; }
        }
    }
}
