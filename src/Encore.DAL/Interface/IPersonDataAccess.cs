using System;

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
    }
}
