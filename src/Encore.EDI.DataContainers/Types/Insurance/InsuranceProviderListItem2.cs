using System;

namespace Encore.EDI.DataContainers.Types.Insurance
{
    /// <summary>
    /// One insurance provider of the entity list, newer version: adds the plan name and the last update time.
    /// </summary>
    public class InsuranceProviderListItem2 : InsuranceProviderListItem
    {
        public string PlanName { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
