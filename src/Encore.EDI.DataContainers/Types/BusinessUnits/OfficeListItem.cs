using System;

namespace Encore.EDI.DataContainers.Types.BusinessUnits
{
    /// <summary>
    /// One office of the entity list.
    /// </summary>
    public class OfficeListItem
    {
        public Guid OfficeGuid { get; set; }
        public string Name { get; set; }
        public OfficeType OfficeType { get; set; }
        public string ExternalId { get; set; }
        public bool Active { get; set; }
    }
}
