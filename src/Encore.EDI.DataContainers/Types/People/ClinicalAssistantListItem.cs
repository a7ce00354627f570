using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One clinical assistant of the entity list.
    /// </summary>
    public class ClinicalAssistantListItem : UserAccountListItem
    {
        public Guid ClinicalAssistantGuid { get; set; }
    }
}
