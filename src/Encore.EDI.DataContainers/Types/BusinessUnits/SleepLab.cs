using System;

namespace Encore.EDI.DataContainers.Types.BusinessUnits
{
    /// <summary>
    /// EDI data container of a sleep lab.
    /// </summary>
    public class SleepLab
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SleepLab"/> class.
        /// </summary>
        public SleepLab()
        {
            Fax = string.Empty;
            AlternatePhone = string.Empty;
            WorkPhone = string.Empty;
            Email = string.Empty;
            Url = string.Empty;
        }

        public string EntityId { get; set; }
        public string CompanySleepLabExternalID { get; set; }
        public string SleepLabName { get; set; }
        public string ContactName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the Encore time zone id of the sleep lab.
        /// </summary>
        public int TimeZone { get; set; }

        public string Fax { get; set; }
        public string AlternatePhone { get; set; }
        public string WorkPhone { get; set; }
        public string Email { get; set; }
        public string Url { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool Active { get; set; }
    }
}
