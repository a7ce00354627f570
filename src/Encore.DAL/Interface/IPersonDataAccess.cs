using System;
using Encore.DataContainers.People;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Data access for persons.
    /// </summary>
    public interface IPersonDataAccess
    {
        /// <summary>
        /// Gets the id of the person with the GUID (0 when there is none).
        /// </summary>
        int GetPersonIDByGuid(Guid personGuid);

        /// <summary>
        /// Stores a new person with address, office and contact methods and sets its id and GUID.
        /// </summary>
        void InsertPerson(Person person, int companyId);
    }
}
