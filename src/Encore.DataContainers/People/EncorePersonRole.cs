namespace Encore.DataContainers.People
{
    /// <summary>
    /// Base of the roles a person plays in Encore (patient, physician, clinical user).
    /// </summary>
    public abstract class EncorePersonRole
    {
        protected EncorePersonRole(Person person)
        {
            AssociatedPerson = person;
        }

        public Person AssociatedPerson { get; set; }
    }
}
