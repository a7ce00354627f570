using Encore.DataContainers.BusinessUnits;

namespace Encore.DataContainers.People
{
    /// <summary>
    /// A physician (sleep doctor, primary care physician) belonging to a group practice.
    /// </summary>
    public class Physician : EncorePersonRole
    {
        public Physician(Person person)
            : base(person)
        {
        }

        public Office GroupPractice { get; set; }

        public string HospitalAffiliation { get; set; }

        public PhysicianSpecialty PhysicianSpecialtyID { get; set; }

        public string UniquePhysicianId { get; set; }

        public string ExternalId { get; set; }

        /// <summary>
        /// A physician can be saved when the person is savable and a named group practice is set.
        /// </summary>
        public bool IsSavable
        {
            get
            {
                return AssociatedPerson != null && AssociatedPerson.IsSavable
                    && GroupPractice != null && GroupPractice.IsSavable;
            }
        }
    }
}
