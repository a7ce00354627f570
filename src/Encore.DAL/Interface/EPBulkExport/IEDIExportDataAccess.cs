using System;
using System.Collections.Generic;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.DAL.Interface.EPBulkExport
{
    /// <summary>
    /// Data access of the EDI bulk export.
    /// </summary>
    public interface IEDIExportDataAccess
    {
        /// <summary>
        /// Gets the user name of an office administrator of the company, or null/empty when there is none.
        /// </summary>
        string GetOfficeAdminUserForCompany(int companyId);

        /// <summary>
        /// Gets the user name of a clinician of the company, or null/empty when there is none.
        /// </summary>
        string GetClinicianForCompany(int companyId);

        /// <summary>
        /// Gets the patient's stored device prescriptions (first settings set and histories) as 2.x containers.
        /// </summary>
        IList<InteractionBaseDT> GetDevicePrescriptions(int patientId);

        /// <summary>
        /// Gets the patient's stored mask, humidifier and accessory prescriptions as 2.x containers.
        /// </summary>
        IList<AccessoryPrescriptionDT> GetAccessoryPrescriptions(int patientId);
    }
}
