/*
 * Looks up a person's id by GUID, giving 0 when there is none, and inserts a person followed by
 * their contact methods, which are keyed by the person's GUID.
 */
using System;
using Encore.DAL.Interface;
using Encore.DataContainers.People;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for persons (the people behind physicians, users and patients).
    /// </summary>
    public class PersonDataAccess : IPersonDataAccess
    {
        public int GetPersonIDByGuid(Guid personGuid)
        {
            object id = Database.Scalar("SELECT Id FROM Person WHERE Guid = @p0", personGuid);
            return id == null ? 0 : Convert.ToInt32(id);
        }

        public void InsertPerson(Person person, int companyId)
        {
            // A GUID is assigned before the insert when it is empty, because ContactMethods.Insert
            // below uses it.
            if (person.GUID == Guid.Empty)
            {
                person.GUID = Guid.NewGuid();
            }
            // PersonsOffice must be set; an office id of 0 or less is stored as NULL. The result
            // of the insert becomes person.Id.
            person.Id = Database.Insert("INSERT INTO Person (Guid, CompanyId, Title, FirstName, MiddleName, LastName, Suffix, Street1, Street2, City, State, PostalCode, Country, OfficeId, LastUpdate) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)",
                person.GUID, companyId, person.Title, person.FirstName, person.MiddleName, person.LastName, person.Suffix,
                person.Address.Street1, person.Address.Street2, person.Address.City, person.Address.State, person.Address.PostalCode,
                person.Address.Country, person.PersonsOffice.Id > 0 ? (object)person.PersonsOffice.Id : null, person.LastUpdateTime);
            ContactMethods.Insert(person.GUID, person.ContactMethods);
        }
    }
}
