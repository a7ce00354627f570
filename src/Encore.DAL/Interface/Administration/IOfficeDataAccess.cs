using System;
using Encore.DataContainers;
using Encore.DataContainers.BusinessUnits;

namespace Encore.DAL.Interface.Administration
{
    /// <summary>
    /// Data access for offices of every type (dealers, sleep labs, group practices).
    /// </summary>
    public interface IOfficeDataAccess
    {
        /// <summary>
        /// Stores a new office with its contact methods and sets its id and GUID.
        /// </summary>
        void InsertOffice(Office office, int companyId);

        /// <summary>
        /// Fills the office from the company's office with the office's GUID (its id stays 0 when there is none).
        /// </summary>
        void GetOfficeByGuid(int companyId, Office office);

        /// <summary>
        /// Gets the GUID of the company's office of the type with the external id (Guid.Empty when none).
        /// </summary>
        Guid GetOfficeGuidByExternalID(string externalId, OfficeTypes officeType, int companyId);

        /// <summary>
        /// Gets the id of the company's group practice with the name (0 when none).
        /// </summary>
        int GetGroupPracticeId(string name, int companyId);

        /// <summary>
        /// Marks the office inactive.
        /// </summary>
        void RemoveOffice(int officeId);

        /// <summary>
        /// Gets the time zone of the patient's DME office (offset 0 when the patient has none).
        /// </summary>
        EncoreTimeZone GetTimeZoneByPatient(int patientId);
    }
}
