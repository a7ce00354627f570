/*
 * Reads and writes user accounts, each joined to its person and, when present, to the person's
 * office. Every read goes through GetUsers, which appends a WHERE clause to UserSql, maps each
 * row, and then runs one more query per user to load its roles; GetUser takes the first result or
 * null. InsertUser writes the account and then one role row per distinct role.
 * GetCompanyAdminUsersForCompany serves product support and is built on GetUsersWithRole.
 */
using System;
using System.Collections.Generic;
using Encore.DAL.Interface;
using Encore.DAL.Interface.ProductSupport;
using Encore.DataContainers.People;
using Encore.DataContainers.Security;

namespace Encore.DAL
{
    /// <summary>
    /// Data access for user accounts (a person with a user name, password and roles); also serves product
    /// support's look-up of a company's administrators.
    /// </summary>
    public class SecurityDataAccess : ISecurityDataAccess, IProductSupportUserDataAccess
    {
        #region Member Variables

        /// <summary>
        /// The string ends in a space so the appended WHERE clause stays separate. The LEFT JOIN
        /// keeps users without an office, whose office columns then read NULL.
        /// </summary>
        private const string UserSql = "SELECT p.Id, p.Guid, p.FirstName, p.LastName, p.OfficeId, o.Guid, u.UserName, u.ExternalId, u.Active " +
            "FROM UserAccount u JOIN Person p ON p.Id = u.PersonId LEFT JOIN Office o ON o.Id = p.OfficeId ";

        #endregion

        #region Users

        public bool UserNameExists(string userName)
        {
            return Database.Scalar("SELECT 1 FROM UserAccount WHERE UserName = @p0", userName) != null;
        }

        public void InsertUser(UserPersonProfile user, string passwordSalt, string passwordHash)
        {
            Database.Execute("INSERT INTO UserAccount (PersonId, UserName, PasswordSalt, PasswordHash, ExternalId, Active) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                user.WhoAmI.Id, user.Username, passwordSalt, passwordHash, user.ExternalId, user.Active);
            // The HashSet drops duplicate roles, so the roles [A, A, B] insert two rows.
            foreach (EncoreRoleType role in new HashSet<EncoreRoleType>(user.Roles))
            {
                Database.Execute("INSERT INTO UserRole (PersonId, RoleType) VALUES (@p0, @p1)", user.WhoAmI.Id, role);
            }
        }

        public UserPersonProfile GetUserById(int personId)
        {
            return GetUser("WHERE u.PersonId = @p0", personId);
        }

        public UserPersonProfile GetUserByName(string userName)
        {
            return GetUser("WHERE u.UserName = @p0", userName);
        }

        public UserPersonProfile GetUserByExternalId(string externalId, int companyId)
        {
            // The ORDER BY makes the lowest person id win when several users in the company share
            // the external id.
            return GetUser("WHERE u.ExternalId = @p0 AND p.CompanyId = @p1 ORDER BY p.Id", externalId, companyId);
        }

        public void ExpirePassword(string userName)
        {
            Database.Execute("UPDATE UserAccount SET PasswordExpired = 1 WHERE UserName = @p0", userName);
        }

        public IEnumerable<UserPersonProfile> GetCompanyAdminUsersForCompany(int companyId)
        {
            return GetUsersWithRole(companyId, EncoreRoleType.CompanyAdministrator);
        }

        /// <summary>
        /// Gets the company's active users that hold the role, oldest first.
        /// </summary>
        internal List<UserPersonProfile> GetUsersWithRole(int companyId, EncoreRoleType role)
        {
            // EXISTS checks for the role without joining UserRole, so each user appears once even
            // when role rows repeat.
            return GetUsers("WHERE p.CompanyId = @p0 AND u.Active = 1 AND EXISTS (SELECT 1 FROM UserRole r WHERE r.PersonId = u.PersonId AND r.RoleType = @p1) ORDER BY p.Id",
                companyId, role);
        }

        private static UserPersonProfile GetUser(string where, params object[] args)
        {
            List<UserPersonProfile> users = GetUsers(where, args);
            // Null when no account matches.
            return users.Count == 0 ? null : users[0];
        }

        private static List<UserPersonProfile> GetUsers(string where, params object[] args)
        {
            List<UserPersonProfile> users = Database.Query(UserSql + where, reader =>
            {
                UserPersonProfile user = new UserPersonProfile();
                user.WhoAmI.Id = reader.GetInt32(0);
                user.WhoAmI.GUID = reader.GetGuid(1);
                user.WhoAmI.FirstName = reader.GetString(2);
                user.WhoAmI.LastName = reader.GetString(3);
                // The office id and GUID are set only when the person has an office; otherwise
                // PersonsOffice keeps its defaults.
                if (!reader.IsDBNull(4))
                {
                    user.WhoAmI.PersonsOffice.Id = reader.GetInt32(4);
                    user.WhoAmI.PersonsOffice.OfficeGuid = reader.GetGuid(5);
                }
                user.Username = reader.GetString(6);
                user.ExternalId = reader.IsDBNull(7) ? null : reader.GetString(7);
                user.Active = reader.GetBoolean(8);
                return user;
            }, args);
            foreach (UserPersonProfile user in users)
            {
                // One extra query per user, run after all rows are mapped; roles come back sorted
                // by RoleType.
                user.Roles.AddRange(Database.Query("SELECT RoleType FROM UserRole WHERE PersonId = @p0 ORDER BY RoleType",
                    reader => (EncoreRoleType)reader.GetInt32(0), user.WhoAmI.Id));
            }
            return users;
        }

        #endregion
    }
}
