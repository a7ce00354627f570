using System;
using System.Collections.Generic;

using Encore.DataContainers.People;

namespace Encore.DAL.Interface.ProductSupport
{
    /// <summary>
    /// Data access for users, as used by product support.
    /// </summary>
    public interface IProductSupportUserDataAccess
    {
        IEnumerable<UserPersonProfile> GetCompanyAdminUsersForCompany(int companyId);
    }
}
