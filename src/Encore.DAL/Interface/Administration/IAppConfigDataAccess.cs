using System;
using Encore.DataContainers;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;

namespace Encore.DAL.Interface.Administration
{
    /// <summary>
    /// Data access for a company's configuration lists: physicians, insurance providers, equipment and the external ids of
    /// list entries.
    /// </summary>
    public interface IAppConfigDataAccess
    {
        /// <summary>
        /// Stores the physician's role (its person and group practice are stored already).
        /// </summary>
        void InsertPhysician(Physician physician);

        /// <summary>
        /// Marks the physician inactive.
        /// </summary>
        void RemovePhysician(int personId);

        /// <summary>
        /// Stores a new insurance provider with its contact methods and sets its id and GUID.
        /// </summary>
        void InsertInsuranceProvider(InsurancePlan insurancePlan, int companyId);

        /// <summary>
        /// Marks the insurance provider inactive.
        /// </summary>
        void RemoveInsuranceProvider(int providerId);

        /// <summary>
        /// Stores a new equipment item of the company and sets its id; LastUpdate is the time of storing.
        /// </summary>
        void InsertEquipment(EquipmentData equipment, int companyId);

        /// <summary>
        /// Gets the GUID and id of the company's list entry of the list type with the external id
        /// (Guid.Empty and 0 when none).
        /// </summary>
        Guid GetListTypeGuidByExternalId(int listType, string externalId, int companyId, out int id);
    }
}
