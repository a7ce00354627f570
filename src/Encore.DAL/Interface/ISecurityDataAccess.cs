using System;
using Encore.DataContainers.People;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Data access for user security: user accounts, their roles and passwords.
    /// </summary>
    public interface ISecurityDataAccess
    {
        /// <summary>
        /// Checks whether any user account has the user name.
        /// </summary>
        bool UserNameExists(string userName);

        /// <summary>
        /// Stores the user account with its roles for the stored person user.WhoAmI.
        /// </summary>
        void InsertUser(UserPersonProfile user, string passwordSalt, string passwordHash);

        /// <summary>
        /// Gets the user account of the person, or null when there is none.
        /// </summary>
        UserPersonProfile GetUserById(int personId);

        /// <summary>
        /// Gets the user account with the user name, or null when there is none.
        /// </summary>
        UserPersonProfile GetUserByName(string userName);

        /// <summary>
        /// Gets the company's user account with the external id, or null when there is none.
        /// </summary>
        UserPersonProfile GetUserByExternalId(string externalId, int companyId);

        /// <summary>
        /// Marks the user's password expired, so that it must be changed at the next sign-in.
        /// </summary>
        void ExpirePassword(string userName);
    }
}
