using System;
using System.Security.Cryptography;

using Encore.DAL.Interface;
using Encore.DataContainers.People;
using Encore.DI;

namespace Encore.BL.Security
{
    /// <summary>
    /// UserManagement manages users: external ids, look-up by id and password creation.
    /// </summary>
    public class UserManagement
    {
        #region Member Variables

        private const int PasswordLength = 12;
        private const string UpperCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string LowerCharacters = "abcdefghijkmnopqrstuvwxyz";
        private const string DigitCharacters = "23456789";
        private const string SymbolCharacters = "!@#$%^&*-_=+?";

        private ISecurityDataAccess _securityDataAccess;

        #endregion

        #region Construction / Dispose

        /// <summary>
        /// Creates the user management.
        /// </summary>
        public UserManagement()
        {
            _securityDataAccess = (ISecurityDataAccess)DIContext.GetObject("SecurityDataAccess");
        }

        #endregion

        #region Passwords

        /// <summary>
        /// Creates a random password of 12 characters with at least one upper case letter, one lower case
        /// letter, one digit and one symbol.
        /// </summary>
        /// <returns>The password.</returns>
        public static string CreateEnhancedRandomPassword()
        {
            string allCharacters = UpperCharacters + LowerCharacters + DigitCharacters + SymbolCharacters;
            char[] password = new char[PasswordLength];

            password[0] = PickCharacter(UpperCharacters);
            password[1] = PickCharacter(LowerCharacters);
            password[2] = PickCharacter(DigitCharacters);
            password[3] = PickCharacter(SymbolCharacters);
            for (int i = 4; i < PasswordLength; i++)
            {
                password[i] = PickCharacter(allCharacters);
            }

            for (int i = PasswordLength - 1; i > 0; i--)
            {
                int j = RandomNumberGenerator.GetInt32(i + 1);
                char swap = password[i];
                password[i] = password[j];
                password[j] = swap;
            }

            return new string(password);
        }

        private static char PickCharacter(string characters)
        {
            return characters[RandomNumberGenerator.GetInt32(characters.Length)];
        }

        #endregion

        #region Users

        /// <summary>
        /// Checks whether no user of the company uses the external id.
        /// </summary>
        public bool IsUserExternalIDUnique(string externalId, int companyId)
        {
            return _securityDataAccess.GetUserByExternalId(externalId, companyId) == null;
        }

        /// <summary>
        /// Gets the person GUID, id and user name of the user with the external id (Guid.Empty, 0 and null when
        /// there is none).
        /// </summary>
        public void GetUserMappingByExternalID(string externalId, int companyId, out Guid personGuid, out int id, out string userName)
        {
            UserPersonProfile user = _securityDataAccess.GetUserByExternalId(externalId, companyId) ?? new UserPersonProfile();
            personGuid = user.WhoAmI.GUID;
            id = user.WhoAmI.Id;
            userName = user.Username;
        }

        /// <summary>
        /// Gets the profile of the user with the person id; an empty profile (no user name) when there is none.
        /// </summary>
        public UserPersonProfile GetUserById(int personId)
        {
            return _securityDataAccess.GetUserById(personId) ?? new UserPersonProfile();
        }

        #endregion
    }
}
