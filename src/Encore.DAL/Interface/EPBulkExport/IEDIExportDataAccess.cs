using System;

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
    }
}
