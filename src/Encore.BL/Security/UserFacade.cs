using System;
using System.Collections.Generic;

using Encore.DataContainers.People;
using Encore.DataContainers.Security;

namespace Encore.BL.Security
{
    /// <summary>
    /// UserFacade handles the Business Logic operations for users.
    /// </summary>
    public class UserFacade
    {
        #region Construction / Dispose

        private UserFacade()
        {
        }

        public static UserFacade Factory()
        {
            return new UserFacade();
        }

        #endregion

        #region Users

        /// <summary>
        /// Adds a user for the person with the password and roles, and returns the user's profile.
        /// </summary>
        public void AddUser(Person person, out UserPersonProfile userPersonProfile, string password, List<EncoreRoleType> roles, bool active, string externalId)
        {
            throw new NotImplementedException("#5");
        }

        /// <summary>
        /// Gets the clinician id of the user.
        /// </summary>
        public int GetClinicianIDByUser(string userName)
        {
            throw new NotImplementedException("#5");
        }

        #endregion
    }
}
