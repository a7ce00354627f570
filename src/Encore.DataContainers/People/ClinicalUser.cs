namespace Encore.DataContainers.People
{
    /// <summary>
    /// A clinician or other clinical user of Encore.
    /// </summary>
    public class ClinicalUser : EncorePersonRole
    {
        public ClinicalUser(Person person)
            : base(person)
        {
        }
    }
}
