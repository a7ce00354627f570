using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using Encore.DAL.Interface;
using Encore.DataContainers.People;
using Encore.DataContainers.Security;
using Encore.DI;

namespace Encore.BL.Security
{
    /// <summary>
    /// UserFacade handles the Business Logic operations for users.
    /// </summary>
    public class UserFacade
    {
        #region Member Variables

        private const int SaltLength = 16;
        private const int HashLength = 32;
        /// <summary>
        /// Salt and hash are stored as hex, so the 16-byte salt becomes 32 characters and the
        /// 32-byte hash 64. PBKDF2 with SHA-256 runs 600000 iterations per password.
        /// </summary>
        private const int HashIterations = 600000;

        private IPersonDataAccess _personDataAccess;
        private ISecurityDataAccess _securityDataAccess;

        #endregion

        #region Construction / Dispose

        private UserFacade()
        {
            _personDataAccess = (IPersonDataAccess)DIContext.GetObject("PersonDataAccess");
            _securityDataAccess = (ISecurityDataAccess)DIContext.GetObject("SecurityDataAccess");
        }

        public static UserFacade Factory()
        {
            return new UserFacade();
        }

        #endregion

        #region Users

        /// <summary>
        /// Adds a user for the person with the password and roles, and returns the user's profile.
        /// The person is stored in the calling user's company; the user name is made from the person's names
        /// (first initial, last name and the lowest number that makes it unique, lower case).
        /// </summary>
        public void AddUser(Person person, out UserPersonProfile userPersonProfile, string password, List<EncoreRoleType> roles, bool active, string externalId)
        {
            // Throws InvalidCastException when the current principal's identity is not an
            // EncoreIdentity.
            int companyId = ((EncoreIdentity)Thread.CurrentPrincipal.Identity).CompanyId;
            // The person must be stored first, because InsertPerson sets the id that InsertUser
            // needs through WhoAmI.
            _personDataAccess.InsertPerson(person, companyId);

            userPersonProfile = new UserPersonProfile();
            userPersonProfile.WhoAmI = person;
            userPersonProfile.Username = CreateUserName(person);
            userPersonProfile.Roles.AddRange(roles);
            userPersonProfile.Active = active;
            userPersonProfile.ExternalId = externalId;

            // A fresh random salt per user, so equal passwords get different hashes.
            byte[] salt = RandomNumberGenerator.GetBytes(SaltLength);
            byte[] hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, HashIterations, HashAlgorithmName.SHA256, HashLength);
            _securityDataAccess.InsertUser(userPersonProfile, Convert.ToHexString(salt), Convert.ToHexString(hash));
        }

        /// <summary>
        /// Gets the clinician id of the user: the user's person id when the user holds the clinician role, else 0.
        /// </summary>
        public int GetClinicianIDByUser(string userName)
        {
            UserPersonProfile user = _securityDataAccess.GetUserByName(userName);
            // Returns 0 both for an unknown user name and for a user without the clinician role.
            return user != null && user.Roles.Contains(EncoreRoleType.Clinician) ? user.WhoAmI.Id : 0;
        }

        private string CreateUserName(Person person)
        {
            StringBuilder name = new StringBuilder();
            // Example: " Ann " and "O'Brien" give "aobrien". Characters that are not letters or
            // digits are dropped. A first name that is empty or all spaces makes Substring throw.
            foreach (char c in person.FirstName.Trim().Substring(0, 1) + person.LastName)
            {
                if (char.IsLetterOrDigit(c))
                {
                    name.Append(char.ToLowerInvariant(c));
                }
            }

            // A number is always appended, starting at 1: "aobrien1", then "aobrien2" once that
            // name exists.
            int number = 1;
            while (_securityDataAccess.UserNameExists(name.ToString() + number))
            {
                number++;
            }
            return name.ToString() + number;
        }

        #endregion
    }
}
