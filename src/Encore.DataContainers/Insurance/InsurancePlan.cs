using System;
using System.Collections.Generic;

namespace Encore.DataContainers.Insurance
{
    /// <summary>
    /// An insurance plan of an insurance provider.
    /// </summary>
    public class InsurancePlan
    {
        public InsurancePlan()
        {
            Address = new Address();
            ContactMethods = new List<ContactMethodData>();
        }

        public int ProviderId { get; set; }

        public Guid InsurancePlanGuid { get; set; }

        /// <summary>
        /// Name of the plan.
        /// </summary>
        public string Name { get; set; }

        public string ProviderName { get; set; }

        public string ContactName { get; set; }

        public Address Address { get; set; }

        public List<ContactMethodData> ContactMethods { get; set; }

        public string ExternalId { get; set; }

        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// A plan can be saved when the plan name and the provider name are present.
        /// </summary>
        public bool IsSavable
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(ProviderName);
            }
        }
    }
}
