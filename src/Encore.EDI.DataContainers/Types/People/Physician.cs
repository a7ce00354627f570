/*
 * Carries one physician as an EDI data container with name, address, contact, practice and
 * specialty fields. The constructor sets six contact and practice strings to empty. The rest,
 * including EntityId, the names and the address, start null.
 */
using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// EDI data container of a physician.
    /// </summary>
    public class Physician
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Physician"/> class.
        /// </summary>
        public Physician()
        {
            // Only these six strings get a default; HospitalAffiliation and UniquePhysicianId stay
            // null, unlike their neighbors.
            Email = string.Empty;
            Fax = string.Empty;
            WorkPhone = string.Empty;
            Url = string.Empty;
            GroupPractice = string.Empty;
            Specialty = string.Empty;
        }

        public string EntityId { get; set; }
        public string CompanyPhysicianExternalID { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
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
        public string GroupPractice { get; set; }
        public string HospitalAffiliation { get; set; }
        /// <summary>
        /// SpecialtyID and the Specialty text are separate fields that nothing here keeps
        /// consistent; an unset SpecialtyID is 0.
        /// </summary>
        public int SpecialtyID { get; set; }
        public string Specialty { get; set; }
        public string UniquePhysicianId { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool Active { get; set; }
    }
}
