using System;
using Encore.DataContainers.BusinessUnits;
using Encore.DataContainers.Insurance;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.DataContainers.People
{
    /// <summary>
    /// A patient: demographics, office, clinician, physicians and insurance policies.
    /// </summary>
    public class Patient : EncorePersonRole
    {
        public Patient(Person person)
            : base(person)
        {
            PrimaryClinician = new ClinicalUser(new Person());
            DmeOffice = new Office();
        }

        public int PatientID { get; set; }

        /// <summary>
        /// Id of the patient in the external system that sent it.
        /// </summary>
        public string EntityId { get; set; }

        public DateTime BirthDate { get; set; }

        public string Comments { get; set; }

        public string CompanyPatientId { get; set; }

        public Gender Gender { get; set; }

        public MaritalStatus MaritalStatus { get; set; }

        public DateTime SetupDate { get; set; }

        public bool Active { get; set; }

        public string PatientGovIssuedId { get; set; }

        public int StartOfDayHour { get; set; }

        public string BestTimeToContact { get; set; }

        public ContactMethodTypes PreferredContactMethod { get; set; }

        public ClinicalUser PrimaryClinician { get; set; }

        /// <summary>
        /// The DME office the patient belongs to.
        /// </summary>
        public Office DmeOffice { get; set; }

        public Office SleepLab { get; set; }

        public Physician SleepDoc { get; set; }

        public Physician Pcp { get; set; }

        public InsurancePolicy FirstPolicy { get; set; }

        public InsurancePolicy SecondPolicy { get; set; }

        /// <summary>
        /// Checks that the patient is identified (entity id or GUID), named and belongs to a known office.
        /// </summary>
        /// <returns>One result per broken rule; empty when valid.</returns>
        public ValidationResults Validate()
        {
            ValidationResults results = new ValidationResults();

            if (string.IsNullOrEmpty(EntityId) && (AssociatedPerson == null || AssociatedPerson.GUID == Guid.Empty))
            {
                results.AddResult(new ValidationResult("Patient entity id or GUID is required.", "PatientVR_IdentifierRequired"));
            }

            if (AssociatedPerson == null || string.IsNullOrWhiteSpace(AssociatedPerson.FirstName))
            {
                results.AddResult(new ValidationResult("Patient first name is required.", "PatientVR_FirstNameRequired"));
            }

            if (AssociatedPerson == null || string.IsNullOrWhiteSpace(AssociatedPerson.LastName))
            {
                results.AddResult(new ValidationResult("Patient last name is required.", "PatientVR_LastNameRequired"));
            }

            if (DmeOffice == null || DmeOffice.Id <= 0)
            {
                results.AddResult(new ValidationResult("Patient office is required.", "PatientVR_OfficeRequired"));
            }

            return results;
        }
    }
}
