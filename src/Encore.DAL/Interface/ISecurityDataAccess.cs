using System;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Data access for user security.
    /// </summary>
    public interface ISecurityDataAccess
    {
        void ExpirePassword(string userName);
    }
}
