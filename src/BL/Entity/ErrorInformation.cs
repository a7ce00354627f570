/*!
* \file     BL/Entity/ErrorInformation.cs
* \brief    Error Information class.
*
* Methods to log errors with information after a failure happened.
*
* \language   C#
*/

using System;

using Encore.DataContainers.Security;
using Encore.Logger;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;


namespace Encore.BL.Entity
{
    /// <summary>
    ///  ErrorInformation class provides error information that could be 
    ///  helpful in debugging the application errors.
    /// </summary>
    public static class ErrorInformation
    {
        #region get
        /// <summary>
        /// Get error information
        /// </summary>
        /// <param name="identity">EncoreIdentity class</param>
        /// <param name="entityType">Type of entity (i.e. Office, Physician, InteractionBase)</param>
        /// <param name="entityId">Entity Id</param>
        public static string Get(EncoreIdentity identity, EntityType entityType, string entityId)
        {
            // The message is built from up to three parts, joined by ", " and ended with a period,
            // and each part appears only when its value is present. For example, name "user1",
            // CompanyId 0, Office and entityId "42" give "username : user1, entity type : Office,
            // entity id : 42."
            string message = string.Empty;

            // A null identity skips both identity parts. When identity is given, Name must be
            // non-null, because Length is read directly.
            if (identity != null && identity.Name.Length > 0)
            {
                message = "username : " + identity.Name;
            }

            // A CompanyId of 0 counts as absent and is left out of the message.
            if (identity != null && identity.CompanyId != 0)
            {
                if (message.Length == 0)
                {
                    message = "company Id : " + identity.CompanyId;
                }
                else
                {
                    message = message + ", company Id : " + identity.CompanyId;
                }
            }

            // The entity type is written only together with a non-empty entityId. A null or empty
            // entityId drops both values.
            if (entityId != null && entityId.Length > 0)
            {
                if (message.Length == 0)
                {
                    message = "entity type : " + entityType.ToString() + ", entity id : " + entityId;
                }
                else
                {
                    message = message + ", entity type : " + entityType.ToString() + ", entity id : " + entityId;
                }
            }

            // The period is added only when something was written, so with nothing known the
            // result is an empty string.
            if (message.Length > 0)
            {
                message += ".";
            }

            return message;
        }

        /// <summary>
        /// This overload does the same as the identity overload but takes plain values. It has no
        /// null checks, so userName and entityId must be non-null, or the Length reads throw.
        /// </summary>
        public static string Get(string userName, int companyId, EntityType entityType, string entityId)
        {
            string message = string.Empty;

            if (userName.Length > 0)
            {
                message = "username : " + userName;
            }

            if (companyId != 0)
            {
                if (message.Length == 0)
                {
                    message = "company Id : " + companyId;
                }
                else
                {
                    message = message + ", company Id : " + companyId;
                }
            }

            // Unlike the first overload, a null entityId is not tolerated here.
            if (entityId.Length > 0)
            {
                if (message.Length == 0)
                {
                    message = "entity type : " + entityType.ToString() + ", entity id : " + entityId;
                }
                else
                {
                    message = message + ", entity type : " + entityType.ToString() + ", entity id : " + entityId;
                }
            }

            if (message.Length > 0)
            {
                message += ".";
            }

            return message;
        }
        #endregion
    }
}
