using System;

namespace Encore.EDI.DataContainers.Types.Insurance
{
    /// <summary>
    /// One insurance provider of the entity list.
    /// </summary>
    public class InsuranceProviderListItem
    {
        public Guid InsuranceProviderGuid { get; set; }
        public string Name { get; set; }
        public string ExternalId { get; set; }
        public bool Active { get; set; }
    }
}
