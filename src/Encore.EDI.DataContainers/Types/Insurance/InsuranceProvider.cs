/*
 * Holds one insurance provider with its plan, address, contact channels and activity flag. The
 * constructor presets only email, fax, work phone and URL to empty, so those four start non-null
 * while the other strings start null.
 */
using System;

namespace Encore.EDI.DataContainers.Types.Insurance
{
    /// <summary>
    /// EDI data container of an insurance provider and its plan.
    /// </summary>
    public class InsuranceProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InsuranceProvider"/> class.
        /// </summary>
        public InsuranceProvider()
        {
            // Reading these four before assignment gives an empty string, but the setters still
            // accept null.
            Email = string.Empty;
            Fax = string.Empty;
            WorkPhone = string.Empty;
            Url = string.Empty;
        }

        public string EntityId { get; set; }
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public string PlanName { get; set; }
        public string ContactName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string WorkPhone { get; set; }
        public string Url { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool Active { get; set; }
    }
}
