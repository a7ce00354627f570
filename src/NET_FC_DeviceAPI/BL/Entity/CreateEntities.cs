/*
 * Turns batches of externally supplied records (users, clinicians, clinical assistants,
 * physicians, insurance providers, equipment, offices, sleep labs, patients, device status and
 * device definition files) into Encore records for an EDI bulk import. Most Create methods read
 * the caller's EncoreIdentity from the thread principal, skip a record whose entity mapping
 * already exists, reuse an Encore record whose external id is already known, and otherwise build a
 * data container, check IsSavable and save it together with a BulkImportFacade entity mapping.
 * Errors are logged per record so the rest of the batch continues. CreatePatients runs a
 * per-patient pipeline through the private Map helpers and import objects, tracking each patient
 * on an EDI entity job.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Encore.BL.Infrastructure;
using Encore.BL.Interface.Prescription;
using Encore.BulkImport;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DataContainers.Communications;
using Encore.DataContainers.EDIBulkImport;
using Encore.DataContainers.Insurance;
using Encore.DataContainers.People;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Security;
using Encore.DataContainers.Settings;
using Encore.DataContainers.ConfigurationData;
using Encore.DI;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using Encore.EDI.DataContainers.Types.DeviceData;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Insurance;
using Encore.EDI.DataContainers.Types.Reminder;
using Encore.EDI.DataContainers.Types.Prescription;
using Encore.EDI.DataContainers.Types.BusinessUnits;
using Encore.EDI.DataContainers.Types.Interaction;
using InteractionTypes = Encore.DataContainers.InteractionTypes;
using Encore.Exception;
using Encore.Logger;
using Encore.SqlServer.Contract;
using Encore.TherapyData;
using Encore.Utilities;
using Zentevik.Obtedex.TherapyDataContainers;
using Encore.BL.DeviceDefinition.Parser;
using Encore.BL.Device;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.DAL.Interface;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Class to create person data
    /// </summary>
    public static class CreateEntities
    {
        /// <summary>
        /// Creates the clinicans.
        /// </summary>
        /// <param name="clinicians">The clinicians.</param>
        /// <returns>List of imported user information.</returns>
        public static List<ImportedUserEntity> CreateClinicians(List<Clinician> clinicians)
        {
            // Returns one ImportedUserEntity per clinician that was linked or created; clinicians
            // that fail are logged and left out. Each clinician either reuses an existing Encore
            // user with the same external id, or gets a new user account plus an entity mapping
            // saved in one transaction. The input clinician objects can be changed, because the
            // Clinician role may be added to their UserRoles list.
            List<ImportedUserEntity> importedEntities = new List<ImportedUserEntity>();

            // The facades and the UserManagement instance are created once and shared by every
            // clinician in the batch; the loop variables declared below are overwritten on each
            // pass before they are read.
            Security.UserFacade userFacade = Security.UserFacade.Factory();
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();
            Security.UserManagement userManagement = new Security.UserManagement();
            ImportedUserEntity importedUserEntity = null;
            UserPersonProfile userPersonProfile = null;
            Person person = null;
            EntityMapping entityMapping = null;

            // Direct cast: the current thread principal must carry an EncoreIdentity, otherwise
            // this throws before any clinician is processed. CompanyId scopes every lookup below
            // and Name is recorded with each mapping that is added.
            EncoreIdentity identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;

            foreach (Clinician clinician in clinicians)
            {
                try
                {
                    // The mapping key is the external EntityId plus the Clinician entity type, so
                    // the same EntityId sent under another entity type is checked separately.
                    entityMapping = new EntityMapping();
                    entityMapping.EntityId = clinician.EntityId;
                    entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.Clinician;

                    // When a mapping already exists the else branch throws, and the loop's catch
                    // only logs it, so a clinician that is sent again is reported as an error
                    // instead of being created twice.
                    if (!importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping))
                    {
                        // A non-empty external id that is not unique in the company means an
                        // Encore user already has it, so that user is linked instead of creating a
                        // new account. A null or empty external id always takes the create path.
                        if (!string.IsNullOrEmpty(clinician.ExternalID) &&
                            !userManagement.IsUserExternalIDUnique(clinician.ExternalID, identity.CompanyId))
                        {
                            Guid userGuid = Guid.Empty;
                            string username = string.Empty;
                            int id = 0;

                            // The out id is read but not used; only the GUID and username go into
                            // the result and the mapping.
                            userManagement.GetUserMappingByExternalID(clinician.ExternalID,
                                identity.CompanyId, out userGuid, out id, out username);

                            // A lookup that yields an empty GUID or username cannot be linked, so
                            // the clinician is failed and logged rather than mapped to an empty
                            // GUID.
                            if (userGuid == Guid.Empty || string.IsNullOrEmpty(username))
                            {
                                throw new EncoreException("Unable to retireve existing Clinician's username and guid for a Clinician mapped on external id");
                            }

                            // No account is created on this path; the result reports the existing
                            // user's GUID and username, and the mapping is then saved outside any
                            // transaction.
                            importedUserEntity = new ImportedUserEntity();
                            importedUserEntity.EntityId = clinician.EntityId;
                            importedUserEntity.EAGuid = userGuid;
                            importedUserEntity.Username = username;
                            importedEntities.Add(importedUserEntity);

                            entityMapping.EAGuid = userGuid;
                            importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                        }
                        else 
                        {
                            // Only name, title, office and last-update time are taken from the
                            // clinician; address and contact details are not copied for users.
                            person = new Person();
                            person.FirstName = clinician.FirstName;
                            person.MiddleName = clinician.MiddleName;
                            person.LastName = clinician.LastName;
                            person.Title = clinician.Title;
                            AppConfigFacade appConfFacade = AppConfigFacade.Factory();
                            // The clinician's office GUID is set on the person's office object,
                            // which is then passed with the company id to GetOfficeByGuid.
                            person.PersonsOffice.OfficeGuid = clinician.OfficeGuid;
                            appConfFacade.GetOfficeByGuid(identity.CompanyId, person.PersonsOffice);
                            person.LastUpdateTime = clinician.LastUpdate;

                            if (person.IsSavable)
                            {
                                // A fresh random password is generated for each new user; it is
                                // passed to AddUser and not returned to the caller.
                                string password = Encore.BL.Security.UserManagement.CreateEnhancedRandomPassword();

                                // Makes sure the new user carries the Clinician role. An empty
                                // list becomes [Clinician]; a list with only some other role gets
                                // Clinician appended; a list that already has it is left as is.
                                if (clinician.UserRoles.Count == 0)
                                {
                                    clinician.UserRoles.Add(EncoreRoleType.Clinician);
                                }
                                else if (!RoleExists(clinician.UserRoles, EncoreRoleType.Clinician)) { clinician.UserRoles.Add(EncoreRoleType.Clinician); }

                                // Starts true so the body runs once; it is set false at the start
                                // of each attempt and set true again only when the attempt fails
                                // with error code 1205, which this code treats as a deadlock.
                                bool deadlocked = true;
                                while (deadlocked == true)
                                {
                                    // A new transaction object is taken from the DI container on
                                    // each attempt, so a retry never reuses one that was rolled
                                    // back.
                                    IDALTransaction transaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
                                    transaction.BeginTransaction();
                                    try
                                    {
                                        deadlocked = false;
                                        // AddUser and AddEntityMapping run in the same
                                        // transaction, so the user and its mapping are committed
                                        // together or rolled back together. The mapping's EAGuid
                                        // is taken from the profile AddUser returns.
                                        userFacade.AddUser(person, out userPersonProfile, password, clinician.UserRoles, clinician.Active, clinician.ExternalID);
                                        entityMapping.EAGuid = userPersonProfile.WhoAmI.GUID;
                                        importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                                        transaction.CommitTransaction();
                                    }
                                    catch (System.Exception)
                                    {
                                        // On 1205 the transaction is rolled back and the whole
                                        // attempt repeats, including AddUser. Any other error is
                                        // rolled back and rethrown to the per-clinician catch. The
                                        // loop ends only on a commit or a rethrow.
                                        if (transaction.SqlErrorCode == 1205)
                                        {
                                            deadlocked = true;
                                            transaction.RollbackTransaction();
                                        }
                                        else
                                        {
                                            transaction.RollbackTransaction();
                                            throw;
                                        }
                                    }
                                }

                                // Reached only after a commit, so userPersonProfile holds the
                                // profile from the attempt that succeeded.
                                importedUserEntity = new ImportedUserEntity();
                                importedUserEntity.EntityId = clinician.EntityId;
                                importedUserEntity.EAGuid = userPersonProfile.WhoAmI.GUID;
                                importedUserEntity.Username = userPersonProfile.Username;
                                importedEntities.Add(importedUserEntity);
                            }
                            else
                            {
                                // A person that fails IsSavable is never saved; the exception is
                                // logged by the catch and the clinician is left out of the result.
                                throw new EncoreException("Clinician is not savable");
                            }
                        }
                    }
                    else
                    {
                        throw new EncoreException("Entity mapping already exists");
                    }
                }
                catch (System.Exception ex)
                {
                    // Catches every exception for this clinician, logs it with company, entity
                    // type and EntityId, and moves on, so one bad record does not stop the batch.
                    Log.LogError("Error adding clinician - " + ErrorInformation.Get(
                        identity, Encore.EDI.DataContainers.EntityType.Clinician, clinician.EntityId), ex, ex.GetType());
                }
            }

            return importedEntities;
        }

        /// <summary>
        /// Creates the clinical assistants.
        /// </summary>
        /// <param name="clinicalAssistants">The clinical assistants.</param>
        /// <returns>List of imported user information.</returns>
        public static List<ImportedUserEntity> CreateClinicalAssistants(List<ClinicalAssistant> clinicalAssistants)
        {
            // Same flow as CreateClinicians, except the ClinicalAssistant role is ensured and the
            // generated password is expired inside the save transaction. Returns one entry per
            // assistant that was linked or created.
            List<ImportedUserEntity> importedEntities = new List<ImportedUserEntity>();

            Security.UserFacade userFacade = Security.UserFacade.Factory();
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();
            Security.UserManagement userManagement = new Security.UserManagement();
            ImportedUserEntity importedUserEntity = null;
            UserPersonProfile userPersonProfile = null;
            Person person = null;
            EntityMapping entityMapping = null;
            EncoreIdentity identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
            // Security data access is used only to expire the new user's password right after the
            // account is added.
            ISecurityDataAccess securityData = (ISecurityDataAccess)DIContext.GetObject("SecurityDataAccess");

            foreach (ClinicalAssistant clinicalAssistant in clinicalAssistants)
            {
                try
                {
                    entityMapping = new EntityMapping();
                    entityMapping.EntityId = clinicalAssistant.EntityId;
                    // Mappings for assistants use the ClinicalAssistant entity type, so a
                    // clinician and an assistant with the same EntityId do not collide in the
                    // existence check.
                    entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.ClinicalAssistant;

                    if (!importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping))
                    {
                        // A known external id links the assistant to the existing Encore user; an
                        // empty or unknown one leads to a new account.
                        if (!string.IsNullOrEmpty(clinicalAssistant.ExternalID) &&
                            !userManagement.IsUserExternalIDUnique(clinicalAssistant.ExternalID, identity.CompanyId))
                        {
                            Guid userGuid = Guid.Empty;
                            string username = string.Empty;
                            int id = 0;

                            userManagement.GetUserMappingByExternalID(clinicalAssistant.ExternalID,
                                identity.CompanyId, out userGuid, out id, out username);

                            // Without both a GUID and a username the existing user cannot be
                            // reported or mapped, so the assistant is failed and logged.
                            if (userGuid == Guid.Empty || string.IsNullOrEmpty(username))
                            {
                                throw new EncoreException("Unable to retireve existing Clinical Assistant's username and guid for a clinicalAssistant mapped on external id");
                            }

                            importedUserEntity = new ImportedUserEntity();
                            importedUserEntity.EntityId = clinicalAssistant.EntityId;
                            importedUserEntity.EAGuid = userGuid;
                            importedUserEntity.Username = username;
                            importedEntities.Add(importedUserEntity);

                            entityMapping.EAGuid = userGuid;
                            importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                        }
                        else
                        {
                            person = new Person();
                            person.FirstName = clinicalAssistant.FirstName;
                            person.MiddleName = clinicalAssistant.MiddleName;
                            person.LastName = clinicalAssistant.LastName;
                            person.Title = clinicalAssistant.Title;
                            AppConfigFacade appConfFacade = AppConfigFacade.Factory();
                            person.PersonsOffice.OfficeGuid = clinicalAssistant.OfficeGuid;
                            appConfFacade.GetOfficeByGuid(identity.CompanyId, person.PersonsOffice);
                            person.LastUpdateTime = clinicalAssistant.LastUpdate;

                            // IsSavable is checked before any password or transaction work, so an
                            // unsavable person never reaches the database.
                            if (person.IsSavable)
                            {
                                string password = Encore.BL.Security.UserManagement.CreateEnhancedRandomPassword();

                                // Guarantees the ClinicalAssistant role: added to an empty list,
                                // appended when missing, left alone when present. This changes the
                                // caller's assistant object.
                                if (clinicalAssistant.UserRoles.Count == 0)
                                {
                                    clinicalAssistant.UserRoles.Add(EncoreRoleType.ClinicalAssistant);
                                }
                                else if (!RoleExists(clinicalAssistant.UserRoles, EncoreRoleType.ClinicalAssistant)) { clinicalAssistant.UserRoles.Add(EncoreRoleType.ClinicalAssistant); }

                                bool deadlocked = true;
                                while (deadlocked == true)
                                {
                                    // Reset before each attempt; only the 1205 branch sets it back
                                    // to true to repeat the attempt.
                                    deadlocked = false;

                                    IDALTransaction transaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
                                    transaction.BeginTransaction();
                                    try
                                    {
                                        // AddUser, ExpirePassword, and AddEntityMapping share one
                                        // transaction; ExpirePassword uses the username AddUser
                                        // produced, so it must come after AddUser.
                                        userFacade.AddUser(person, out userPersonProfile, password, clinicalAssistant.UserRoles, clinicalAssistant.Active, clinicalAssistant.ExternalID);
                                        securityData.ExpirePassword(userPersonProfile.Username);
                                        entityMapping.EAGuid = userPersonProfile.WhoAmI.GUID;

                                        importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                                        transaction.CommitTransaction();
                                    }
                                    catch (System.Exception)
                                    {
                                        // Code 1205 rolls back and repeats the attempt; other
                                        // failures roll back and rethrow to the per-assistant
                                        // catch.
                                        if (transaction.SqlErrorCode == 1205)
                                        {
                                            deadlocked = true;
                                            transaction.RollbackTransaction();

                                        }
                                        else
                                        {
                                            transaction.RollbackTransaction();
                                            throw;
                                        }
                                    }
                                }

                                // Built only after a commit, from the profile of the successful
                                // attempt.
                                importedUserEntity = new ImportedUserEntity();
                                importedUserEntity.EntityId = clinicalAssistant.EntityId;
                                importedUserEntity.EAGuid = userPersonProfile.WhoAmI.GUID;
                                importedUserEntity.Username = userPersonProfile.Username;
                                importedEntities.Add(importedUserEntity);
                            }
                            else
                            {
                                throw new EncoreException("Clinical assistant is not savable");
                            }
                        }
                    }
                    else
                    {
                        throw new EncoreException("Entity mapping already exists");
                    }
                }
                catch (System.Exception ex)
                {
                    // The failure is logged under the ClinicalAssistant entity type and the loop
                    // continues with the next assistant.
                    Log.LogError("Error adding clinical assistant - " + ErrorInformation.Get(
                        identity, Encore.EDI.DataContainers.EntityType.ClinicalAssistant, clinicalAssistant.EntityId), ex, ex.GetType());
                }
            }

            return importedEntities;
        }

        /// <summary>
        /// Creates the users.
        /// </summary>
        /// <param name="users">The users.</param>
        /// <returns>List of imported user information.</returns>
        public static List<ImportedUserEntity> CreateUsers(List<User> users)
        {
            // Same flow as the assistant import, but the mapping entity type is derived from the
            // user's roles and no role is added, so users are created with exactly the roles they
            // arrive with. Returns entries for linked or created users only.
            List<ImportedUserEntity> importedEntities = new List<ImportedUserEntity>();

            Security.UserFacade userFacade = Security.UserFacade.Factory();
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();
            Security.UserManagement userManagement = new Security.UserManagement();
            ImportedUserEntity importedUserEntity = null;
            UserPersonProfile userPersonProfile = null;
            Person person = null;
            EntityMapping entityMapping = null;
            EncoreIdentity identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
            ISecurityDataAccess securityData = (ISecurityDataAccess)DIContext.GetObject("SecurityDataAccess");

            foreach (User user in users)
            {
                try
                {
                    entityMapping = new EntityMapping();
                    entityMapping.EntityId = user.EntityId;
                    // The entity type for the mapping comes from the roles: a user holding
                    // Clinician or ClinicalAssistant is checked and mapped under that type, anyone
                    // else under User.
                    entityMapping.EntityType = GetUserEntityType(user);

                    if (!importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping))
                    {
                        // A taken external id links to the existing user; an empty or unused one
                        // creates a new account.
                        if (!string.IsNullOrEmpty(user.ExternalID) &&
                            !userManagement.IsUserExternalIDUnique(user.ExternalID, identity.CompanyId))
                        {
                            Guid userGuid = Guid.Empty;
                            string username = string.Empty;
                            int id = 0;

                            userManagement.GetUserMappingByExternalID(user.ExternalID,
                                identity.CompanyId, out userGuid, out id, out username);

                            // Both the GUID and the username must come back from the lookup before
                            // the user is linked.
                            if (userGuid == Guid.Empty || string.IsNullOrEmpty(username))
                            {
                                throw new EncoreException("Unable to retireve existing user's username and guid for a user mapped on external id");
                            }

                            importedUserEntity = new ImportedUserEntity();
                            importedUserEntity.EntityId = user.EntityId;
                            importedUserEntity.EAGuid = userGuid;
                            importedUserEntity.Username = username;
                            importedEntities.Add(importedUserEntity);

                            entityMapping.EAGuid = userGuid;
                            importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                        }
                        else
                        {
                            person = new Person();
                            person.FirstName = user.FirstName;
                            person.MiddleName = user.MiddleName;
                            person.LastName = user.LastName;
                            person.Title = user.Title;
                            AppConfigFacade appConfFacade = AppConfigFacade.Factory();
                            person.PersonsOffice.OfficeGuid = user.OfficeGuid;
                            appConfFacade.GetOfficeByGuid(identity.CompanyId, person.PersonsOffice);
                            person.LastUpdateTime = user.LastUpdate;

                            // An unsavable person is rejected before a password is generated.
                            if (person.IsSavable)
                            {
                                // Unlike the clinician and assistant imports, user.UserRoles is
                                // passed to AddUser unchanged, including when it is empty.
                                string password = Encore.BL.Security.UserManagement.CreateEnhancedRandomPassword();
                                
                                bool deadlocked = true;
                                while (deadlocked == true)
                                {
                                    deadlocked = false;

                                    IDALTransaction transaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
                                    transaction.BeginTransaction();
                                    try
                                    {
                                        // The new account, its password expiry, and the mapping
                                        // are committed as one unit.
                                        userFacade.AddUser(person, out userPersonProfile, password, user.UserRoles, user.Active, user.ExternalID);
                                        securityData.ExpirePassword(userPersonProfile.Username);
                                        entityMapping.EAGuid = userPersonProfile.WhoAmI.GUID;

                                        importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                                        transaction.CommitTransaction();
                                    }
                                    catch (System.Exception)
                                    {
                                        // Code 1205 repeats the attempt after rollback; any other
                                        // error is rolled back and rethrown.
                                        if (transaction.SqlErrorCode == 1205)
                                        {
                                            deadlocked = true;
                                            transaction.RollbackTransaction();

                                        }
                                        else
                                        {
                                            transaction.RollbackTransaction();
                                            throw;
                                        }
                                    }
                                }

                                // Added after a successful commit, using the GUID and username of
                                // the created profile.
                                importedUserEntity = new ImportedUserEntity();
                                importedUserEntity.EntityId = user.EntityId;
                                importedUserEntity.EAGuid = userPersonProfile.WhoAmI.GUID;
                                importedUserEntity.Username = userPersonProfile.Username;
                                importedEntities.Add(importedUserEntity);
                            }
                            else
                            {
                                throw new EncoreException("User is not savable");
                            }
                        }
                    }
                    else
                    {
                        throw new EncoreException("Entity mapping already exists");
                    }
                }
                catch (System.Exception ex)
                {
                    // The log always names the User entity type, even when the mapping was made
                    // under Clinician or ClinicalAssistant.
                    Log.LogError("Error adding user - " + ErrorInformation.Get(
                        identity, Encore.EDI.DataContainers.EntityType.User, user.EntityId), ex, ex.GetType());
                }
            }

            return importedEntities;
        }

        /// <summary>
        /// Creates the physicians.
        /// </summary>
        /// <param name="physicians">The physicians.</param>
        /// <returns>List of imported entity information.</returns>
        public static List<ImportedEntity> CreatePhysicians(List<Encore.EDI.DataContainers.Types.People.Physician> physicians)
        {
            // Returns one ImportedEntity per physician that was linked or created. A physician
            // whose external id is already known is linked to that record; otherwise a Person with
            // address and contact methods is wrapped in a Physician, saved as an unregistered
            // physician with its mapping in one transaction, and removed in the same transaction
            // when inactive.
            List<ImportedEntity> importedEntities = new List<ImportedEntity>();

            Encore.DataContainers.People.Physician phys = null;
            Person person = null;
            ImportedEntity importedEntity = null;
            DataContainers.ContactMethodData contactMethodData = null;
            EntityMapping entityMapping = null;
            EncoreIdentity identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
            // External ids for physicians are checked through AppConfigFacade's list-type lookups
            // rather than the user management used for clinicians.
            AppConfigFacade appFacade = AppConfigFacade.Factory();
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();

            foreach (Encore.EDI.DataContainers.Types.People.Physician physician in physicians)
            {
                try
                {
                    entityMapping = new EntityMapping();
                    entityMapping.EntityId = physician.EntityId;
                    entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.Physician;

                    // An existing mapping makes the else branch throw, which is logged, so a
                    // physician that is resent is not added again.
                    if (!importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping))
                    {
                        // The list type is passed as an int; a non-empty
                        // CompanyPhysicianExternalID that already exists under the physician list
                        // type leads to linking instead of creation.
                        if (!string.IsNullOrEmpty(physician.CompanyPhysicianExternalID) && 
                            appFacade.ExternalIDExists(physician.CompanyPhysicianExternalID, Convert.ToInt32(ListTypes.Physician)))
                        {
                            int id = 0;

                            // The out id is not used; the returned GUID becomes both the reported
                            // EAGuid and the mapping target.
                            Guid physGuid = appFacade.GetListTypeGUIDByExternalID(Convert.ToInt32(ListTypes.Physician),
                                       physician.CompanyPhysicianExternalID,
                                       out id);

                            importedEntity = new ImportedEntity();
                            importedEntity.EntityId = physician.EntityId;
                            importedEntity.EAGuid = physGuid;
                            importedEntities.Add(importedEntity);

                            entityMapping.EAGuid = physGuid;
                            importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                        }
                        else
                        {
                            // The physician's address fields are copied into the person record,
                            // unlike the user imports, which copy no address.
                            person = new Person();
                            person.FirstName = physician.FirstName;
                            person.MiddleName = physician.MiddleName;
                            person.LastName = physician.LastName;
                            person.Title = physician.Title;
                            person.Address.Street1 = physician.Address1;
                            person.Address.Street2 = physician.Address2;
                            person.Address.City = physician.City;
                            person.Address.State = physician.State;
                            person.Address.PostalCode = physician.PostalCode;
                            person.Address.Country = physician.Country;
                            person.LastUpdateTime = physician.LastUpdate;

                            // A contact method is added only for a non-empty value, in the order
                            // email, fax, work phone, URL.
                            if (physician.Email.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Email, physician.Email);
                                person.ContactMethods.Add(contactMethodData);
                            }
                            if (physician.Fax.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Fax, physician.Fax);
                                person.ContactMethods.Add(contactMethodData);
                            }
                            if (physician.WorkPhone.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.WorkPhone, physician.WorkPhone);
                                person.ContactMethods.Add(contactMethodData);
                            }
                            if (physician.Url.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.URL, physician.Url);
                                person.ContactMethods.Add(contactMethodData);
                            }

                            phys = new DataContainers.People.Physician(person);
                            string groupPracticeName = string.Empty;
                            // An empty group practice name falls back to "Unregistered-" plus the
                            // last name; for example a last name Smith gives "Unregistered-Smith".
                            if (physician.GroupPractice.Length > 0)
                            {
                                groupPracticeName = physician.GroupPractice;
                            }
                            else
                            {
                                groupPracticeName = "Unregistered-" + physician.LastName;
                            }

                            // The group practice is built as a new Office object of type
                            // GroupPractice with the chosen name.
                            phys.GroupPractice = new DataContainers.BusinessUnits.Office(OfficeTypes.GroupPractice,
                                                            groupPracticeName);
                            phys.HospitalAffiliation = physician.HospitalAffiliation;
                            // A SpecialtyID of zero means the specialty comes from its
                            // description: a blank or whitespace-only description gives NotSet,
                            // anything else goes through GetPhysicianSpecialtyByDesc.
                            if (physician.SpecialtyID == 0)
                            {
                                if (physician.Specialty.Trim().Length > 0)
                                {
                                    phys.PhysicianSpecialtyID = GetPhysicianSpecialtyByDesc(physician.Specialty);
                                }
                                else
                                {
                                    phys.PhysicianSpecialtyID = DataContainers.PhysicianSpecialty.NotSet;
                                }
                            }
                            else
                            {
                                // A non-zero id is turned into text and parsed back; Enum.Parse
                                // accepts a numeric string as that numeric value, so an id of 5
                                // gives the enum value 5 even if no member is defined for it.
                                phys.PhysicianSpecialtyID =
                                    (Encore.DataContainers.PhysicianSpecialty)Enum.Parse(
                                        typeof(Encore.DataContainers.PhysicianSpecialty),
                                        physician.SpecialtyID.ToString());
                            }
                            phys.UniquePhysicianId = physician.UniquePhysicianId;
                            phys.ExternalId = physician.CompanyPhysicianExternalID;

                            // The check is on the Physician wrapper, not on the inner Person.
                            if (phys.IsSavable)
                            {
                                bool deadlocked = true;
                                while (deadlocked == true)
                                {
                                    deadlocked = false;

                                    IDALTransaction transaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
                                    transaction.BeginTransaction();
                                    try
                                    {
                                        // The code reads AssociatedPerson.GUID and Id right after
                                        // the add, so AddUnregisteredPhysician must run first for
                                        // those values to be used by the mapping and the removal.
                                        appFacade.AddUnregisteredPhysician(phys);
                                        entityMapping.EAGuid = phys.AssociatedPerson.GUID;
                                        importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                                        // An inactive physician is still created and mapped, then
                                        // removed inside the same transaction, so its mapping
                                        // exists and a later resend is reported as already mapped.
                                        if (!physician.Active)
                                        {
                                            appFacade.RemovePhysician(phys.AssociatedPerson.Id);
                                        }
                                        transaction.CommitTransaction();
                                    }
                                    catch (System.Exception)
                                    {
                                        // Code 1205 rolls back and retries the add, mapping, and
                                        // removal; other errors are rolled back and rethrown to
                                        // the per-physician catch.
                                        if (transaction.SqlErrorCode == 1205)
                                        {
                                            deadlocked = true;
                                            transaction.RollbackTransaction();

                                        }
                                        else
                                        {
                                            transaction.RollbackTransaction();
                                            throw;
                                        }
                                    }
                                }

                                // Built only after the transaction commits.
                                importedEntity = new ImportedEntity();
                                importedEntity.EntityId = physician.EntityId;
                                importedEntity.EAGuid = phys.AssociatedPerson.GUID;
                                importedEntities.Add(importedEntity);
                            }
                            else
                            {
                                throw new EncoreException("Physician is not savable");
                            }
                        }
                    }
                    else
                    {
                        throw new EncoreException("Entity mapping already exists");
                    }
                }
                catch (System.Exception ex)
                {
                    // Logs under the Physician entity type and continues with the next physician.
                    Log.LogError("Error adding physician - " + ErrorInformation.Get(
                        identity, Encore.EDI.DataContainers.EntityType.Physician, physician.EntityId), ex, ex.GetType());
                }
            }

            return importedEntities;
        }

        /// <summary>
        /// Creates the insurance provider.
        /// </summary>
        /// <param name="insuranceProviders">The insurance providers.</param>
        /// <returns>List of imported entities.</returns>
        public static List<ImportedEntity> CreateInsuranceProviders(
            List<InsuranceProvider> insuranceProviders)
        {
            // Same link-or-create pattern for insurance providers. A new provider is built as an
            // InsurancePlan, saved with its mapping in one transaction and removed in that
            // transaction when inactive; the reported GUID is InsurancePlanGuid.
            List<ImportedEntity> importedEntities = new List<ImportedEntity>();

            ImportedEntity importedEntity = null;
            InsurancePlan insurancePlan = null;
            DataContainers.ContactMethodData contactMethodData = null;
            EntityMapping entityMapping = null;
            EncoreIdentity identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
            AppConfigFacade appFacade = AppConfigFacade.Factory();
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();

            foreach (InsuranceProvider insProvider in insuranceProviders)
            {
                try
                {
                    entityMapping = new EntityMapping();
                    entityMapping.EntityId = insProvider.EntityId;
                    entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.Insurance;

                    // Mappings use the Insurance entity type; an existing mapping is thrown and
                    // logged.
                    if (!importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping))
                    {
                        // A non-empty external id already listed under the insurance provider list
                        // type links to that record.
                        if (!string.IsNullOrEmpty(insProvider.ExternalID) && 
                            appFacade.ExternalIDExists(insProvider.ExternalID, Convert.ToInt32(ListTypes.InsuranceProvider)))
                        {
                            int id = 0;

                            // The out id is unused; the GUID is reported and mapped.
                            Guid providerGuid = appFacade.GetListTypeGUIDByExternalID(Convert.ToInt32(ListTypes.InsuranceProvider),
                                       insProvider.ExternalID,
                                       out id);

                            importedEntity = new ImportedEntity();
                            importedEntity.EntityId = insProvider.EntityId;
                            importedEntity.EAGuid = providerGuid;
                            importedEntities.Add(importedEntity);

                            entityMapping.EAGuid = providerGuid;
                            importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                        }
                        else
                        {
                            insurancePlan = new InsurancePlan();
                            // A null or empty plan name falls back to the fixed name "EDI
                            // Insurance Plan"; the provider name is copied separately.
                            if (!string.IsNullOrEmpty(insProvider.PlanName) && insProvider.PlanName.Length > 0)
                            {
                                insurancePlan.Name = insProvider.PlanName;
                            }
                            else
                            {
                                insurancePlan.Name = "EDI Insurance Plan";
                            }
                            insurancePlan.ProviderName = insProvider.Name;
                            insurancePlan.ContactName = insProvider.ContactName;
                            insurancePlan.Address.Street1 = insProvider.Address1;
                            insurancePlan.Address.Street2 = insProvider.Address2;
                            insurancePlan.Address.City = insProvider.City;
                            insurancePlan.Address.State = insProvider.State;
                            insurancePlan.Address.PostalCode = insProvider.PostalCode;
                            insurancePlan.Address.Country = insProvider.Country;
                            insurancePlan.LastUpdateTime = insProvider.LastUpdate;
                            // The external id is stored on the plan as given, including when it is
                            // empty.
                            insurancePlan.ExternalId = insProvider.ExternalID;

                            // Only non-empty contact fields become contact methods, in the order
                            // email, fax, work phone, URL.
                            if (insProvider.Email.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Email, insProvider.Email);
                                insurancePlan.ContactMethods.Add(contactMethodData);
                            }
                            if (insProvider.Fax.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Fax, insProvider.Fax);
                                insurancePlan.ContactMethods.Add(contactMethodData);
                            }
                            if (insProvider.WorkPhone.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.WorkPhone, insProvider.WorkPhone);
                                insurancePlan.ContactMethods.Add(contactMethodData);
                            }
                            if (insProvider.Url.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.URL, insProvider.Url);
                                insurancePlan.ContactMethods.Add(contactMethodData);
                            }

                            // An unsavable plan is rejected before a transaction is opened.
                            if (insurancePlan.IsSavable)
                            {
                                bool deadlocked = true;
                                while (deadlocked == true)
                                {
                                    deadlocked = false;

                                    IDALTransaction transaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
                                    transaction.BeginTransaction();
                                    try
                                    {
                                        // InsurancePlanGuid and ProviderId are read after
                                        // AddInsuranceProvider, so the add has to come first in
                                        // the transaction.
                                        appFacade.AddInsuranceProvider(insurancePlan);
                                        entityMapping.EAGuid = insurancePlan.InsurancePlanGuid;
                                        importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                                        // An inactive provider is created, mapped, then removed by
                                        // ProviderId before commit.
                                        if (!insProvider.Active)
                                        {
                                            appFacade.RemoveInsuranceProvider(insurancePlan.ProviderId);
                                        }
                                        transaction.CommitTransaction();
                                    }
                                    catch (System.Exception)
                                    {
                                        // Code 1205 repeats all three steps after rollback; other
                                        // errors roll back and rethrow.
                                        if (transaction.SqlErrorCode == 1205)
                                        {
                                            deadlocked = true;
                                            transaction.RollbackTransaction();

                                        }
                                        else
                                        {
                                            transaction.RollbackTransaction();
                                            throw;
                                        }
                                    }
                                }

                                // The result carries the plan GUID from the committed attempt.
                                importedEntity = new ImportedEntity();
                                importedEntity.EntityId = insProvider.EntityId;
                                importedEntity.EAGuid = insurancePlan.InsurancePlanGuid;
                                importedEntities.Add(importedEntity);
                            }
                            else
                            {
                                throw new EncoreException("Insurance provider is not savable");
                            }
                        }
                    }
                    else
                    {
                        throw new EncoreException("Entity mapping already exists");
                    }
                }
                catch (System.Exception ex)
                {
                    // Logs under the Insurance entity type and moves on.
                    Log.LogError("Error adding insurance provider - " + ErrorInformation.Get(
                        identity, Encore.EDI.DataContainers.EntityType.Insurance, insProvider.EntityId), ex, ex.GetType());
                }
            }


            return importedEntities;
        }

        /// <summary>
        /// Creates the equipment item.
        /// </summary>
        /// <param name="equipmentItems">The equipment items to create.</param>
        /// <returns>List of imported equipment entities.</returns>
        public static List<ImportedEquipment> CreateEquipmentItems(List<Equipment> equipmentItems)
        {
            // Returns one ImportedEquipment (description, external type, Encore integer id) per
            // equipment item that was linked, reused, or created. Items arrive with an optional
            // EquipmentGUID; a mapping is checked and recorded only when that GUID is non-empty.
            // No transaction wraps these saves.
            List<ImportedEquipment> importedEquipments = new List<ImportedEquipment>();
            // A single IEquipment instance from the DI container is shared by the whole loop; each
            // item replaces its Data before IsValid is checked.
            IEquipment eaEquipment = (IEquipment)DIContext.GetObject("Equipment");
            ImportedEquipment importedEquipment = null;
            EncoreIdentity identity = null;
            Device.DeviceFacade deviceFacade = Device.DeviceFacade.Factory();
            EntityMapping entityMapping = null;
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();
            AppConfigFacade appFacade = AppConfigFacade.Factory();
            IEDIImportDataAccess ediDataAccess = (IEDIImportDataAccess)DIContext.GetObject("EDIImportDataAccess");

            foreach (Equipment equipment in equipmentItems)
            {
                // The identity is re-read from the thread principal for each item.
                identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;

                try
                {
                    // GetEAEquipmentType throws for any type other than mask, humidifier, or
                    // accessories, so such items go straight to the catch.
                    eaEquipment.Data = new EquipmentData(GetEAEquipmentType(equipment.EquipmentType));
                    eaEquipment.Data.Description = equipment.Description;
                    eaEquipment.Data.Deleted = equipment.Deleted;
                    eaEquipment.Data.ExternalId = equipment.ExternalID;

                    if (eaEquipment.IsValid)
                    {
                        entityMapping = new EntityMapping();
                        entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.Equipment;
                        // The mapping key is the item's EquipmentGUID as text.
                        entityMapping.EntityId = equipment.EquipmentGUID.ToString();

                        // The duplicate check runs only for a non-empty EquipmentGUID; items with
                        // an empty GUID are never checked against or added to the mappings.
                        if ((equipment.EquipmentGUID != Guid.Empty) &&
                            (importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping)))
                        {
                            throw new EncoreException("Equipment entity mapping already exists");
                        }

                        // Picks the list type used for the external id lookups below; the starting
                        // value is replaced by every non-throwing case.
                        ListTypes listType = ListTypes.Accessories;

                        switch (equipment.EquipmentType)
                        {
                            case Encore.EDI.DataContainers.EquipmentType.Mask:
                                listType = ListTypes.Mask;
                                break;
                            case Encore.EDI.DataContainers.EquipmentType.Humidifier:
                                listType = ListTypes.Humidifier;
                                break;
                            case Encore.EDI.DataContainers.EquipmentType.Accessories:
                                listType = ListTypes.Accessories;
                                break;
                            case Encore.EDI.DataContainers.EquipmentType.Invalid:
                            default:
                                throw new EncoreException("An external system tried to insert an equipment item with Equipment Type = Invalid or unknown.");
                        }


                        // An external id already listed under the chosen list type links to the
                        // existing item and reports its integer id from the out parameter.
                        if (!String.IsNullOrEmpty(equipment.ExternalID) && equipment.ExternalID != null && appFacade.ExternalIDExists(equipment.ExternalID, Convert.ToInt32(listType)))
                        {
                            int id = 0;

                            Guid equipmentGuid = appFacade.GetListTypeGUIDByExternalID(Convert.ToInt32(listType),
                                       equipment.ExternalID,
                                       out id);

                            importedEquipment = new ImportedEquipment();
                            importedEquipment.Description = equipment.Description;
                            importedEquipment.Type = equipment.EquipmentType;
                            importedEquipment.Id = id;
                            importedEquipments.Add(importedEquipment);

                            // Linked items are mapped only when they came with a non-empty
                            // EquipmentGUID.
                            if (equipment.EquipmentGUID != Guid.Empty)
                            {
                                entityMapping.EAGuid = equipmentGuid;
                                importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                            }
                        }
                        else
                        {
                            // With no external id, an existing item of the same type and
                            // description is looked up and reused instead of adding a duplicate;
                            // with an external id that is not yet known, no description lookup is
                            // made and a new item is always added.
                            EquipmentData data = null;
                            if (String.IsNullOrEmpty(equipment.ExternalID))
                            {
                                data = ediDataAccess.GetEDIEquipmentByDescription(identity.CompanyId, eaEquipment.Data.Type, equipment.Description);
                            }
                            // When nothing was found the item is added, and its ID is read from
                            // eaEquipment.Data afterwards.
                            if (data == null)
                            {
                                deviceFacade.AddEquipment(eaEquipment.Data);
                            }
                            else
                            {
                                // A reused item takes the found record's ID, so the result points
                                // at the existing equipment.
                                eaEquipment.Data.ID = data.ID;                                                              
                            }
                            importedEquipment = new ImportedEquipment();
                            importedEquipment.Description = equipment.Description;
                            importedEquipment.Type = equipment.EquipmentType;
                            importedEquipment.Id = eaEquipment.Data.ID;
                            importedEquipments.Add(importedEquipment);

                            if (equipment.EquipmentGUID != Guid.Empty)
                            {
                                // The mapping points at the found record's GUID when one was
                                // reused, otherwise at the new item's GUID.
                                entityMapping.EAGuid = (data != null) ? data.EquipmentGuid : eaEquipment.Data.EquipmentGuid;
                                importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                            }
                        }
                    }
                    else
                    {
                        throw new EncoreException("Equipment is not valid");
                    }
                }
                catch (System.Exception ex)
                {
                    // The log uses the description from the shared equipment's current Data.
                    Log.LogError("Error adding equipment - " + ErrorInformation.Get(
                        identity, Encore.EDI.DataContainers.EntityType.Equipment, eaEquipment.Data.Description), ex, ex.GetType());
                }
            }

            return importedEquipments;
        }

        /// <summary>
        /// Creates the equipment items and created imported device containers containing the EA IDs and
        /// EDI device ids.
        /// </summary>
        /// <param name="equipmentItems">The equipment items.</param>
        public static List<ImportedEntity> CreateEquipmentItems2(List<Equipment> equipmentItems)
        {
            // Same decisions as CreateEquipmentItems, but the result is an ImportedEntity pairing
            // the item's EquipmentGUID text with the Encore equipment GUID. On the linking path an
            // item is reported only when its EquipmentGUID is non-empty; on the create-or-reuse
            // path every item that gets there is reported.
            List<ImportedEntity> importedEquipmentEntities = new List<ImportedEntity>();
            IEquipment eaEquipment = (IEquipment)DIContext.GetObject("Equipment");
            ImportedEntity importedEquipmentEntity = null;
            EncoreIdentity identity = null;
            Device.DeviceFacade deviceFacade = Device.DeviceFacade.Factory();
            EntityMapping entityMapping = null;
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();
            AppConfigFacade appFacade = AppConfigFacade.Factory();
            IEDIImportDataAccess ediDataAccess = (IEDIImportDataAccess)DIContext.GetObject("EDIImportDataAccess");

            foreach (Equipment equipment in equipmentItems)
            {
                identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;

                try
                {
                    // A fresh EquipmentData is placed on the shared IEquipment for each item;
                    // unsupported types throw here and are logged.
                    eaEquipment.Data = new EquipmentData(GetEAEquipmentType(equipment.EquipmentType));
                    eaEquipment.Data.Description = equipment.Description;
                    eaEquipment.Data.Deleted = equipment.Deleted;
                    eaEquipment.Data.ExternalId = equipment.ExternalID;

                    if (eaEquipment.IsValid)
                    {
                        entityMapping = new EntityMapping();
                        entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.Equipment;
                        entityMapping.EntityId = equipment.EquipmentGUID.ToString();

                        // Only items carrying a non-empty EquipmentGUID are checked for an
                        // existing mapping.
                        if ((equipment.EquipmentGUID != Guid.Empty) &&
                    (importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping)))
                        {
                            throw new EncoreException("Equipment entity mapping already exists");
                        }

                        // The list type drives the external id lookups; unsupported types throw
                        // instead of falling back.
                        ListTypes listType = ListTypes.Accessories;

                        switch (equipment.EquipmentType)
                        {
                            case Encore.EDI.DataContainers.EquipmentType.Mask:
                                listType = ListTypes.Mask;
                                break;
                            case Encore.EDI.DataContainers.EquipmentType.Humidifier:
                                listType = ListTypes.Humidifier;
                                break;
                            case Encore.EDI.DataContainers.EquipmentType.Accessories:
                                listType = ListTypes.Accessories;
                                break;
                            case Encore.EDI.DataContainers.EquipmentType.Invalid:
                            default:
                                throw new EncoreException("An external system tried to insert an equipment item with Equipment Type = Invalid or unknown.");
                        }

                        // An external id already known for this list type links the item to the
                        // existing record.
                        if (!string.IsNullOrEmpty(equipment.ExternalID) && appFacade.ExternalIDExists(equipment.ExternalID, Convert.ToInt32(listType)))
                        {
                            int id = 0;

                            Guid equipmentGuid = appFacade.GetListTypeGUIDByExternalID(Convert.ToInt32(listType),
                                       equipment.ExternalID,
                                       out id);

                            importedEquipmentEntity = new ImportedEntity();
                            importedEquipmentEntity.EntityId = equipment.EquipmentGUID.ToString();
                            importedEquipmentEntity.EAGuid = equipmentGuid;

                            // On this path the entity is added to the result and mapped only for a
                            // non-empty EquipmentGUID.
                            if (equipment.EquipmentGUID != Guid.Empty)
                            {
                                importedEquipmentEntities.Add(importedEquipmentEntity);
                                entityMapping.EAGuid = equipmentGuid;
                                importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                            }
                        }
                        else
                        {
                            // With no external id, equipment of the same type and description is
                            // looked up first so it can be reused.
                            EquipmentData data = null;
                            if (String.IsNullOrEmpty(equipment.ExternalID))
                            {
                                data = ediDataAccess.GetEDIEquipmentByDescription(identity.CompanyId, eaEquipment.Data.Type, equipment.Description);
                            }
                            // No match means the item is added and the new GUID is reported; a
                            // match reports the existing GUID.
                            if (data == null)
                            {
                                deviceFacade.AddEquipment(eaEquipment.Data);
                                importedEquipmentEntity = new ImportedEntity();
                                importedEquipmentEntity.EntityId = equipment.EquipmentGUID.ToString();
                                importedEquipmentEntity.EAGuid = eaEquipment.Data.EquipmentGuid;
                            }
                            else
                            {
                                importedEquipmentEntity = new ImportedEntity();
                                importedEquipmentEntity.EntityId = equipment.EquipmentGUID.ToString();
                                importedEquipmentEntity.EAGuid = data.EquipmentGuid;
                            }

                            // Every item reaching this point is reported, whether its
                            // EquipmentGUID is empty or not.
                            importedEquipmentEntities.Add(importedEquipmentEntity);

                            if (equipment.EquipmentGUID != Guid.Empty)
                            {
                                // The mapping reuses the GUID already chosen for the result entry.
                                entityMapping.EAGuid = importedEquipmentEntity.EAGuid;
                                importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                            }

                        }
                    }
                    else
                    {
                        throw new EncoreException("Equipment is not valid");
                    }
                }
                catch (System.Exception ex)
                {
                    // Logs under the Equipment entity type with the current description and
                    // continues.
                    Log.LogError("Error adding equipment - " + ErrorInformation.Get(
                        identity, Encore.EDI.DataContainers.EntityType.Equipment, eaEquipment.Data.Description), ex, ex.GetType());
                }
            }

            return importedEquipmentEntities;
        }
        /// <summary>
        /// Creates new private label device definition files, if the device does not yet exist in Encore.
        /// </summary>
        /// <param name="privateLabelDevices">The list of device definition files.</param>
        public static void CreatePrivateLabelDevices(List<PrivateLabelDeviceDT> privateLabelDevices)
        {
            //get all the devices already in Encore
            IDeviceDefinitionDataAccess deviceDxDAL = (IDeviceDefinitionDataAccess)DIContext.GetObject("DeviceDefinitionDataAccess");
            // Uses an as-cast, so a principal without an EncoreIdentity gives null here and the
            // next line throws.
            EncoreIdentity encoreIden = Thread.CurrentPrincipal.Identity as EncoreIdentity;
            // The list of already imported devices is read once before the loop and is not
            // refreshed, so it reflects only devices present before this call.
            IList<ImportedDevice> eaDevices = deviceDxDAL.GetImportedDevices(encoreIden.Name, encoreIden.CompanyId);
            //create the importer used for the device definition files
            DeviceDefinitionImporter importer = new DeviceDefinitionImporter(encoreIden.Name, encoreIden.CompanyId);
            // There is no per-device catch: an exception from the importer stops the loop and
            // reaches the caller, leaving later devices unimported.
            foreach (var privateLabelDevice in privateLabelDevices)
            {
                //check to make sure the device we're importing is required.
                bool deviceIsImported = false;

                // A device counts as present when any imported device has the same DeviceCode.
                if (eaDevices.Where(device => device.DeviceCode == privateLabelDevice.DeviceCode).Count() > 0)
                {
                    deviceIsImported = true;
                }
                
                //only import the devices that are not already imported
                if (!deviceIsImported)
                {
                    // The device definition file bytes are wrapped in a stream and read as text;
                    // StreamReader detects a byte order mark and otherwise reads UTF-8. Both
                    // streams are disposed after ImportDevice returns.
                    using (MemoryStream devDefFileMemoryStream = new MemoryStream(privateLabelDevice.DeviceFile))
                    {
                        using (StreamReader devDefFile = new StreamReader(devDefFileMemoryStream))
                        {
                            //import the device
                            importer.ImportDevice(devDefFile);

                        }
                    }
                }

            }
        }
        /// <summary>
        /// Creates the offices.
        /// </summary>
        /// <param name="offices">The offices.</param>
        /// <returns>List with imported entity data.</returns>
        public static List<ImportedEntity> CreateOffices(List<Office> offices)
        {
            // Returns one ImportedEntity per office linked or created. The office type decides
            // both the Encore office type and the mapping entity type: dealers map as Office,
            // sleep labs as SleepLab. New offices are saved with their mapping in one transaction
            // and removed in that transaction when inactive.
            List<ImportedEntity> importedEntities = new List<ImportedEntity>();

            DataContainers.BusinessUnits.Office office = null;
            DataContainers.ContactMethodData contactMethodData = null;
            ImportedEntity importedEntity = null;
            EntityMapping entityMapping = null;
            EncoreIdentity identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
            OfficeFacade officeFacade = OfficeFacade.Factory();
            // OfficeManagement handles external id checks and office removal; OfficeFacade does
            // the add.
            OfficeManagement officeManagement = new OfficeManagement();
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();

            foreach (Office off in offices)
            {
                try
                {
                    entityMapping = new EntityMapping();
                    entityMapping.EntityId = off.EntityId;

                    // Each case creates the Office container and sets the mapping type together,
                    // so the existence check below uses the type matching the office.
                    switch (off.OfficeType)
                    {
                        case Encore.EDI.DataContainers.OfficeType.Dealer:
                            office = new DataContainers.BusinessUnits.Office(OfficeTypes.Dealer);
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.Office;
                            break;
                        case Encore.EDI.DataContainers.OfficeType.SleepLab:
                            office = new DataContainers.BusinessUnits.Office(OfficeTypes.SleepLab);
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.SleepLab;
                            break;
                    }

                    if (!importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping))
                    {
                        // External id uniqueness is checked within the office type and company; a
                        // non-unique id links to the existing office.
                        if (!string.IsNullOrEmpty(off.ExternalID) && !officeManagement.IsOfficeExternalIDUnique(off.ExternalID, office.Type, identity.CompanyId))
                        {
                            Guid officeGuid = officeManagement.GetOfficeGuidByExternalID(off.ExternalID, office.Type, identity.CompanyId);
                            // An empty GUID from the lookup fails the office with a message
                            // containing the external id.
                            if (officeGuid == Guid.Empty) { throw new EncoreException("Unable to retireve office guid by office's external id. External ID is : " + off.ExternalID); }

                            importedEntity = new ImportedEntity();
                            importedEntity.EntityId = off.EntityId;
                            importedEntity.EAGuid = officeGuid;
                            importedEntities.Add(importedEntity);

                            entityMapping.EAGuid = officeGuid;
                            importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                        }
                        else
                        {
                            office.Name = off.OfficeName;
                            office.ContactName = off.ContactName;
                            office.Address.Street1 = off.Address1;
                            office.Address.Street2 = off.Address2;
                            office.Address.City = off.City;
                            office.Address.State = off.State;
                            office.Address.PostalCode = off.PostalCode;
                            office.Address.Country = off.Country;
                            // Dealer offices are flagged to be registered; every other office is
                            // not.
                            if (off.OfficeType == OfficeType.Dealer)
                            {
                                office.ToBeRegistered = true;
                            }
                            else
                            {
                                office.ToBeRegistered = false;
                            }
                            // The incoming time zone value is used as the time zone id as given.
                            office.TimeZone.Id = off.TimeZone;
                            office.LastUpdateTime = off.LastUpdate;

                            // Only non-empty values become contact methods, in the order fax,
                            // alternate phone, work phone, email, URL.
                            if (off.Fax.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Fax, off.Fax);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (off.AlternatePhone.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.AlternatePhone, off.AlternatePhone);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (off.WorkPhone.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.WorkPhone, off.WorkPhone);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (off.Email.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Email, off.Email);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (off.Url.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.URL, off.Url);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            // The external id is set only when present.
                            if (!string.IsNullOrEmpty(off.ExternalID))
                            {
                                office.ExternalId = off.ExternalID;
                            }

                            // An unsavable office is rejected before a transaction starts.
                            if (office.IsSavable)
                            {
                                bool deadlocked = true;
                                while (deadlocked == true)
                                {
                                    deadlocked = false;

                                    IDALTransaction transaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
                                    transaction.BeginTransaction();
                                    try
                                    {
                                        // office.OfficeGuid and office.Id are read after
                                        // AddOffice, which is why the add comes first in the
                                        // transaction.
                                        officeFacade.AddOffice(office);
                                        entityMapping.EAGuid = office.OfficeGuid;
                                        importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                                        // An inactive office is added, mapped, and then removed
                                        // before commit.
                                        if (!off.Active)
                                        {
                                            officeManagement.RemoveOffice(office.Id);
                                        }
                                        transaction.CommitTransaction();
                                    }
                                    catch (System.Exception)
                                    {
                                        // Code 1205 repeats the add, mapping, and removal after
                                        // rollback; other errors are rolled back and rethrown.
                                        if (transaction.SqlErrorCode == 1205)
                                        {
                                            deadlocked = true;
                                            transaction.RollbackTransaction();

                                        }
                                        else
                                        {
                                            transaction.RollbackTransaction();
                                            throw;
                                        }
                                    }
                                }

                                // Reported after the commit with the office GUID.
                                importedEntity = new ImportedEntity();
                                importedEntity.EntityId = off.EntityId;
                                importedEntity.EAGuid = office.OfficeGuid;
                                importedEntities.Add(importedEntity);
                            }
                            else
                            {
                                throw new EncoreException("Office is not savable");
                            }
                        }

                    }
                    else
                    {
                        throw new EncoreException("Entity mapping already exists");
                    }
                }
                catch (System.Exception ex)
                {
                    // The log uses the mapping's entity type, so dealer and sleep lab failures are
                    // reported under different types.
                    Log.LogError("Error adding office - " + ErrorInformation.Get(
                        identity, entityMapping.EntityType, off.EntityId), ex, ex.GetType());
                }
            }

            return importedEntities;
        }

        /// <summary>
        /// Creates the sleep labs.
        /// </summary>
        /// <param name="sleepLabs">The sleep labs.</param>
        /// <returns>List with imported entities.</returns>
        public static List<ImportedEntity> CreateSleepLabs(List<SleepLab> sleepLabs)
        {
            // Imports sleep labs as SleepLab offices with the link-or-create pattern. Unlike
            // CreateOffices, the add, mapping, and removal are separate calls with no shared
            // transaction or deadlock retry in this method.
            List<ImportedEntity> importedEntities = new List<ImportedEntity>();

            DataContainers.BusinessUnits.Office office = null;
            DataContainers.ContactMethodData contactMethodData = null;
            ImportedEntity importedEntity = null;
            EntityMapping entityMapping = null;
            EncoreIdentity identity = null;
            OfficeManagement management = new OfficeManagement();
            BulkImportFacade importExportFacade = BulkImportFacade.Factory();
            AppConfigFacade appFacade = AppConfigFacade.Factory();
            foreach (SleepLab sl in sleepLabs)
            {
                try
                {
                    // The identity and a fresh office container are set up inside the try for each
                    // sleep lab.
                    identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
                    entityMapping = new EntityMapping();
                    entityMapping.EntityId = sl.EntityId;
                    office = new DataContainers.BusinessUnits.Office(OfficeTypes.SleepLab);
                    entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.SleepLab;

                    if (!importExportFacade.DoesEntityMappingExist(identity.CompanyId, entityMapping))
                    {
                        // A non-empty external id already known under the sleep lab list type
                        // links to that record.
                        if (!string.IsNullOrEmpty(sl.CompanySleepLabExternalID) && appFacade.ExternalIDExists(sl.CompanySleepLabExternalID, Convert.ToInt32(ListTypes.SleepLab)))
                        {
                            int id = 0;

                            Guid sleeplabGuid = appFacade.GetListTypeGUIDByExternalID(Convert.ToInt32(ListTypes.SleepLab),
                                       sl.CompanySleepLabExternalID,
                                       out id);

                            importedEntity = new ImportedEntity();
                            importedEntity.EntityId = sl.EntityId;
                            importedEntity.EAGuid = sleeplabGuid;
                            importedEntities.Add(importedEntity);

                            entityMapping.EAGuid = sleeplabGuid;
                            importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                        }
                        else
                        {
                            office.Name = sl.SleepLabName;
                            office.ContactName = sl.ContactName;
                            office.Address.Street1 = sl.Address1;
                            office.Address.Street2 = sl.Address2;
                            office.Address.City = sl.City;
                            office.Address.State = sl.State;
                            office.Address.PostalCode = sl.PostalCode;
                            office.Address.Country = sl.Country;
                            // Sleep labs are never flagged to be registered.
                            office.ToBeRegistered = false;
                            office.TimeZone.Id = sl.TimeZone;
                            office.LastUpdateTime = sl.LastUpdate;
                            // The external id is copied even when empty, unlike CreateOffices.
                            office.ExternalId = sl.CompanySleepLabExternalID;


                            // Only non-empty values become contact methods, in the order fax,
                            // alternate phone, work phone, email, URL.
                            if (sl.Fax.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Fax, sl.Fax);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (sl.AlternatePhone.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.AlternatePhone, sl.AlternatePhone);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (sl.WorkPhone.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.WorkPhone, sl.WorkPhone);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (sl.Email.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.Email, sl.Email);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            if (sl.Url.Length > 0)
                            {
                                contactMethodData = new ContactMethodData(ContactMethodTypes.URL, sl.Url);
                                office.ContactMethods.Add(contactMethodData);
                            }

                            // AddSleepLab must run first, since its OfficeGuid and Id feed the
                            // result, the mapping, and the removal of inactive labs.
                            if (office.IsSavable)
                            {
                                appFacade.AddSleepLab(office);
                                importedEntity = new ImportedEntity();
                                importedEntity.EntityId = sl.EntityId;
                                importedEntity.EAGuid = office.OfficeGuid;
                                importedEntities.Add(importedEntity);
                                entityMapping.EAGuid = importedEntity.EAGuid;
                                importExportFacade.AddEntityMapping(identity.Name, identity.CompanyId, entityMapping);
                                if (!sl.Active)
                                {
                                    management.RemoveOffice(office.Id);
                                }
                            }
                            else
                            {
                                throw new EncoreException("Office is not savable");
                            }
                        }
                    }
                    else
                    {
                        throw new EncoreException("Entity mapping already exists");
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures are logged with the SleepLab entity type and the loop continues.
                    Log.LogError("Error adding office - " + ErrorInformation.Get(
                        identity, entityMapping.EntityType, sl.EntityId), ex, ex.GetType());
                }
            }

            return importedEntities;
        }

        /// <summary>
        /// Creates the patients.
        /// </summary>
        /// <param name="patientContainers">The patient containers.</param>
        /// <param name="companyID">The company ID.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="jobSetID">The job set ID.</param>
        public static List<ImportedEntity> CreatePatients(List<PatientDT> patientContainers,
            int companyID, string userName,
            int jobSetID)
        {
            // Processes each patient in its own try block and returns one ImportedEntity per input
            // patient. For a patient with no job yet in this job set it creates an EDI entity job,
            // maps demographics, reminders, and source-specific interactions, imports
            // demographics, settings, and non-compliance data, runs the extra 2.x imports,
            // refreshes summarized data, and sets the job status.
            Log.LogDebug(String.Format("***Starting CreatePatients.Execute ({0} patients)", patientContainers.Count), MethodBase.GetCurrentMethod().DeclaringType);
            List<ImportedEntity> importedEntities = new List<ImportedEntity>();
            // This first instance is replaced in the finally block for every patient.
            ImportedEntity importedEntity = new ImportedEntity();

            List<InteractionData> interactions = new List<InteractionData>();
            List<Reminder> reminders = new List<Reminder>();
            List<Note> notes = new List<Note>();
            MapPatient mapPatient = null;
            ImportPatientDemographics importData = null;
            ImportPatientNonCompliance importNonCompliance = null;
            ImportPatientSettings importSettings = null;
            BulkImportFacade ediDAL = null;
            int entityJobID = 0;
            bool allInteractionsSuccessful = true;
            // Pause after each patient, read from configuration and passed to Thread.Sleep in
            // milliseconds; the default of 0 means no pause.
            int patientProcessPause = Config.GetInt("EDIDemographicsProcessPause", 0);

            foreach (PatientDT patientContainer in patientContainers)
            {
                // Reset per patient so the catch marks only this patient's job as failed, and only
                // when the job was actually created.
                entityJobID = 0;
                try
                {
                    ediDAL = BulkImportFacade.Factory();
                    // A patient whose job already exists for this company, job set, and EntityId
                    // is skipped with no error, but still gets an entry from the finally block.
                    if (!ediDAL.DoesEDIEntityJobExistByEntityID(companyID, jobSetID, patientContainer.EntityId))
                    {
                        //create the import job for the patient
                        entityJobID = ediDAL.AddEDIPatientEntityJob(companyID, jobSetID,
                            patientContainer.EntityId, userName, patientContainer);
                        // The flag is reset per patient and then lowered by any import step that
                        // reports a problem.
                        allInteractionsSuccessful = true;

                        //ignore patients in the patient collection if they have a problem previously reporred with their 
                        //primary practitioner or primary sleep lab. These related demographics will not be imported.
                        if (entityJobID != 0)
                        {
                            // MapPatient builds the Encore patient used by all later steps; its
                            // DME office supplies the time zone offset.
                            mapPatient = new MapPatient();
                            mapPatient.PatientContainer = patientContainer;
                            mapPatient.CompanyID = companyID;
                            mapPatient.UserName = userName;
                            Log.LogDebug(String.Format("MapPatient.Execute (jobID: {0})", entityJobID), MethodBase.GetCurrentMethod().DeclaringType);
                            mapPatient.Execute();

                            // The foreach variable cannot be passed by ref, so the patient is
                            // copied to a local before the Map helpers are called.
                            PatientDT patientDT = patientContainer;

                            //map reminders
                            reminders = MapReminders(ref patientDT, companyID, userName);

                            //map interactions & prescriptions from connect
                            double timezoneOffset = mapPatient.Patient.DmeOffice.TimeZone.TimeZoneOffset;
                            // Only one of these is filled, depending on the data source: smart
                            // card prescriptions for 1800 data, prescription histories for 2.x
                            // data. The other stays empty.
                            Dictionary<string, bool> devicePrescriptionsWhereSentViaSmartCard = new Dictionary<string,bool>();
                            Dictionary<string, IList<PrescriptionHistoryDT>> prescriptionHistories = new Dictionary<string, IList<PrescriptionHistoryDT>>();

                            // Only the 1800 and 2.x sources are handled; any other source throws,
                            // and the catch marks the job as a fatal error.
                            switch (patientContainer.EDIDataSource)
                            {
                                case EDIDataSourceType.Type1800:
                                    interactions = Map18Interactions(ref patientDT, companyID, userName, timezoneOffset, out devicePrescriptionsWhereSentViaSmartCard, out allInteractionsSuccessful);
                                    break;
                                case EDIDataSourceType.Type2x:
                                    notes = MapNotes(ref patientDT, companyID, userName);
                                    interactions = Map2XInteractions(ref patientDT, companyID, userName, out allInteractionsSuccessful, ref prescriptionHistories, timezoneOffset);
                                    break;
                                default:
                                    throw new EncoreException("Invlaid edi data source encontered : " + patientDT.EDIDataSource.ToString());
                            }

                            Log.LogDebug(String.Format("ImportPatientDemographics (patientID: {0})", mapPatient.Patient.PatientID), MethodBase.GetCurrentMethod().DeclaringType);
                            // Demographics are imported with the mapped patient, reminders,
                            // interactions, photo, notes, and the data source.
                            importData = new ImportPatientDemographics();
                            importData.CompanyID = companyID;
                            importData.UserName = userName;
                            importData.Patient = mapPatient.Patient;
                            importData.Reminders = reminders;
                            importData.Interactions = interactions;
                            importData.PatientPhoto = patientContainer.Photo;
                            importData.EDIDataSource = patientContainer.EDIDataSource;
                            importData.Notes = notes;

                            // Settings sent with the patient are used as given; otherwise a
                            // positive low saturation threshold is turned into a settings list.
                            if (patientContainer.PatientSettings != null && patientContainer.PatientSettings.Count > 0)
                            {
                                Log.LogDebug(String.Format("ImportPatientsettings (patientID: {0})", mapPatient.Patient.PatientID), MethodBase.GetCurrentMethod().DeclaringType);
                                importSettings = new ImportPatientSettings(patientContainer.PatientSettings, mapPatient.Patient.PatientID);
                                importData.PatientSettings = importSettings;
                            }
                            //Adherence settings not included in list of patient settings sent by $2.02.00.00
                            else if(patientContainer.LowSaturationThreshold > 0)
                            {                                
                                // Builds a one-item settings list on the container; for example a
                                // threshold of 88 gives one setting with the
                                // LowSaturationThreshold definition id and value 88.
                                patientContainer.PatientSettings  = new List<PatientDTSetting>();
                                patientContainer.PatientSettings.Add(new PatientDTSetting { SettingDefinitionId = (int)SettingsDefinitionIDs.LowSaturationThreshold, SettingValue = patientContainer.LowSaturationThreshold });

                                importSettings = new ImportPatientSettings(patientContainer.PatientSettings, mapPatient.Patient.PatientID);
                                importData.PatientSettings = importSettings;
                            }

                            //allow the patients to import with their demographics incase the settings import fails.
                            importData.Execute();

                            //map patient non-compliance for the EDI
                            Log.LogDebug(String.Format("ImportPatientNonCompliance (patientID: {0})", mapPatient.Patient.PatientID), MethodBase.GetCurrentMethod().DeclaringType);
                            // Non-compliance import gets the same interactions plus the job id,
                            // the smart card dictionary, and the prescription histories gathered
                            // above.
                            importNonCompliance = new ImportPatientNonCompliance();
                            importNonCompliance.CompanyID = companyID;
                            importNonCompliance.UserName = userName;
                            importNonCompliance.Patient = mapPatient.Patient;
                            importNonCompliance.Interactions = interactions;
                            importNonCompliance.EdiEntityJobId = entityJobID;
                            importNonCompliance.DevicePrescriptionsSentViaSmartCard = devicePrescriptionsWhereSentViaSmartCard;
                            importNonCompliance.EDISource = patientContainer.EDIDataSource;
                            importNonCompliance.PrescriptionHistories = prescriptionHistories;
                            
                            importNonCompliance.Execute();
                            // The patient's GUID is written back to the container, which is what
                            // the finally block reports; a patient that fails earlier reports
                            // whatever GUID the container already held.
                            patientContainer.PatientGUID = mapPatient.Patient.AssociatedPerson.GUID;

                            if (importNonCompliance.AllInteractionsSuccessful == false)
                            {
                                allInteractionsSuccessful = false;
                            }

                            // The 2.x extras each lower the success flag on failure instead of
                            // throwing, so the remaining steps still run.
                            if (patientContainer.EDIDataSource == EDIDataSourceType.Type2x)
                            {
                                ImportReminderInteractions importReminders = new ImportReminderInteractions(patientContainer.ReminderInteractions, mapPatient.Patient.PatientID, userName);
                                importReminders.CompanyID = companyID;
                                importReminders.Execute();

                                if (!importReminders.AllReminderInteractionsSuccessfull)
                                {
                                    allInteractionsSuccessful = false;
                                }

                                bool inActiveDaysAreSaved = CreateInActiveDays(patientContainer.ComplianceInactiveDays, mapPatient.Patient.PatientID);
                                if (!inActiveDaysAreSaved)
                                {
                                    allInteractionsSuccessful = false;
                                }

                                ImportDownloadPrescriptionLinks importDownloadPrescriptionLinks = new ImportDownloadPrescriptionLinks(patientContainer.DownloadRxLinks, mapPatient.Patient.PatientID, userName, companyID);
                                importDownloadPrescriptionLinks.Execute();

                                if (!importDownloadPrescriptionLinks.AllDownloadPrescriptionLinksSuccessful)
                                {
                                    allInteractionsSuccessful = false;
                                }
                            }

                            Log.LogDebug(String.Format("UpdateAllPatientSummarizedData (patientID: {0})", mapPatient.Patient.PatientID), MethodBase.GetCurrentMethod().DeclaringType);
                            // Summaries are refreshed first, then the interaction result is
                            // stored, then the final job status is chosen.
                            ediDAL.UpdateAllPatientSummarizedData(mapPatient.Patient.PatientID);
                            ediDAL.SetEDIEntityJobInteractionDataSuccess(entityJobID, allInteractionsSuccessful);
                            SetEDIEntityJobSuccessStatus(companyID, entityJobID,
                                mapPatient.Patient.AssociatedPerson.GUID, allInteractionsSuccessful);
                        }
                        else
                        {
                            // A zero job id means the job could not be added; since the catch
                            // checks for a positive id, no status is set for it.
                            throw new EncoreException("Error adding EDI job");
                        }
                    }
                    else
                    {
                        //this patient was already created in the last set of imports
                        //edi client called connect twice so we don't want to add the EDI
                        //job again.
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure for this patient is logged with the caller's user name and
                    // company, and the loop continues.
                    Log.LogError("Error occurred when creating patient - " + ErrorInformation.Get(
                        userName, companyID, Encore.EDI.DataContainers.EntityType.Patient, patientContainer.EntityId), ex, ex.GetType());
                    //set error status
                    if (entityJobID > 0)
                    {
                        // A fresh facade is fetched to mark the job as a fatal error.
                        ediDAL = BulkImportFacade.Factory();
                        ediDAL.SetEDIJobStatus(entityJobID, EDIJobStatus.FatalError);
                    }
                }
                finally
                {
                    // Runs for each patient whether it was imported, skipped, or failed, so the
                    // result has one entry per input patient.
                    importedEntity = new ImportedEntity();
                    importedEntity.EntityId = patientContainer.EntityId;
                    importedEntity.EAGuid = patientContainer.PatientGUID;
                    importedEntities.Add(importedEntity);
                }
                //this is so we can debug connect and not have to deal with a timeout.
                Thread.Sleep(patientProcessPause);
            }

            Log.LogDebug("***Done CreatePatients.Execute", MethodBase.GetCurrentMethod().DeclaringType);

            return importedEntities;
        }

        /// <summary>
        /// Creates the device status container.
        /// </summary>
        /// <param name="deviceTrialStatusData">The device status data.</param>
        public static void CreateAutoIQTrialStatusData(List<AutoIQTrialStatusDT> deviceTrialStatusData)
        {
            // A null or empty list does nothing.
            if (deviceTrialStatusData != null && deviceTrialStatusData.Count > 0)
            {
                // The identity is used only for error logging.
                EncoreIdentity encoreIden = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
                DeviceStatusDataContainer deviceStatusDataContainer;
                ITherapyDeviceDataAccess deviceStatusDataAccess;
                DeviceStatusDataContainer existingDeviceStatusDataContainer;

                foreach (AutoIQTrialStatusDT autoTrial in deviceTrialStatusData)
                {
                    try
                    {

                        // Trial fields are copied into the shared device status container; the
                        // auto-check values fill the CPAP check fields, and GPAPCapable is fixed
                        // to false.
                        deviceStatusDataContainer = new DeviceStatusDataContainer
                                                        {
                                                            AutoBiLevelTrialCapable = autoTrial.AutoBiLevelTrialCapable,
                                                            CPAPCheckCapable = autoTrial.AutoCheckCapable,
                                                            AutoTrialCapable = autoTrial.AutoTrialCapable,
                                                            AutoTrialRxDaysIssued = autoTrial.AutoTrialRxDaysIssued,
                                                            AutoTrialRxDaysUsed = autoTrial.AutoTrialRxdaysUsed,
                                                            BiLevelTrialCapable = autoTrial.BiLevelTrialCapable,
                                                            ContinuousTherapyHoursAchieved = autoTrial.ContinuousTherapyHoursAchieved,
                                                            DeviceSerialNumber = autoTrial.SerialNumber,
                                                            IsInCPAPCheckMode = autoTrial.IsInAutoCheckMode,
                                                            IsInAutoTrialMode = autoTrial.IsInAutoTrialMode,
                                                            MinimumTherapyHoursAchieved = autoTrial.MinimumTherapyHoursAchieved,
                                                            TotalAutoIQTrialDays = autoTrial.TotalAutoTrialDays,
                                                            DeviceFirmwareVersion = autoTrial.DeviceFirmwareVersion,
                                                            UnitModelNumber = autoTrial.UnitModel,
                                                            GPAPCapable = false, //gpap is not allowable for an autoiqtrial, but is reqired by the data container
                                                        };

                        // The data access object is fetched per device inside the try.
                        deviceStatusDataAccess = (ITherapyDeviceDataAccess)DIContext.GetObject("TherapyDeviceDataAccess");
                        //check to see if this device is already in the EDI NCC
                        existingDeviceStatusDataContainer = deviceStatusDataAccess.GetDeviceStatusBySerialNumber(autoTrial.SerialNumber);
                        //add to EDI NCC if not found.  EDI NCC is read only to external systems
                        if (existingDeviceStatusDataContainer == null)
                        {
                            // A device whose serial number is already stored is left unchanged;
                            // only unknown serial numbers are inserted.
                            deviceStatusDataAccess.InsertDeviceStatus(deviceStatusDataContainer);
                        }


                    }
                    catch (System.Exception ex)
                    {

                        // Failures are logged by serial number and the next device is processed.
                        Log.LogError("Error adding device status data - " + ErrorInformation.Get(
                             encoreIden, Encore.EDI.DataContainers.EntityType.DeviceStatus, autoTrial.SerialNumber), ex, ex.GetType());
                    }
                }

            }
        }
        /// <summary>
        /// Creates the device status container.
        /// </summary>
        /// <param name="deviceStatusData">The device status data.</param>
        public static void CreateDeviceStatusData(List<DeviceStatusDT> deviceStatusData)
        {
            // A null or empty list does nothing.
            if (deviceStatusData != null && deviceStatusData.Count > 0)
            {
                EncoreIdentity encoreIden = (EncoreIdentity)Thread.CurrentPrincipal.Identity;
                DeviceStatusDataContainer deviceStatusDataContainer;
                ITherapyDeviceDataAccess deviceStatusDataAccess;
                DeviceStatusDataContainer existingDeviceStatusDataContainer;

                foreach (DeviceStatusDT deviceStatus in deviceStatusData)
                {
                    try
                    {

                        // Same container as the AutoIQ trial import, but GPAPCapable,
                        // AutoModeCapable, and SuperComplianceCapable come from the incoming
                        // status.
                        deviceStatusDataContainer = new DeviceStatusDataContainer
                                                        {
                                                            AutoBiLevelTrialCapable = deviceStatus.AutoBiLevelTrialCapable,
                                                            CPAPCheckCapable = deviceStatus.CPAPCheckCapable,
                                                            AutoTrialCapable = deviceStatus.AutoTrialCapable,
                                                            AutoTrialRxDaysIssued = deviceStatus.AutoTrialRxDaysIssued,
                                                            AutoTrialRxDaysUsed = deviceStatus.AutoTrialRxdaysUsed,
                                                            BiLevelTrialCapable = deviceStatus.BiLevelTrialCapable,
                                                            ContinuousTherapyHoursAchieved = deviceStatus.ContinuousTherapyHoursAchieved,
                                                            DeviceSerialNumber = deviceStatus.SerialNumber,
                                                            IsInCPAPCheckMode = deviceStatus.IsInCPAPCheckMode,
                                                            IsInAutoTrialMode = deviceStatus.IsInAutoTrialMode,
                                                            MinimumTherapyHoursAchieved = deviceStatus.MinimumTherapyHoursAchieved,
                                                            TotalAutoIQTrialDays = deviceStatus.TotalAutoTrialDays,
                                                            DeviceFirmwareVersion = deviceStatus.DeviceFirmwareVersion,
                                                            UnitModelNumber = deviceStatus.UnitModel,
                                                            GPAPCapable = deviceStatus.GPAPCapable,
                                                            // Encore 5.0
                                                            AutoModeCapable = deviceStatus.AutoModeCapable,
                                                            SuperComplianceCapable = deviceStatus.SuperComplianceCapable
                                                        };

                        // Looked up per device, inside the try, so a resolution failure is logged
                        // for that device only.
                        deviceStatusDataAccess = (ITherapyDeviceDataAccess)DIContext.GetObject("TherapyDeviceDataAccess");
                        //check to see if this device is already in the EDI NCC
                        existingDeviceStatusDataContainer = deviceStatusDataAccess.GetDeviceStatusBySerialNumber(deviceStatus.SerialNumber);
                        //add to EDI NCC if not found.  EDI NCC is read only to external systems
                        if (existingDeviceStatusDataContainer == null)
                        {
                            // Insert only; an existing record for the serial number is not
                            // updated.
                            deviceStatusDataAccess.InsertDeviceStatus(deviceStatusDataContainer);
                        }


                    }
                    catch (System.Exception ex)
                    {

                        // Logged by serial number; the loop continues.
                        Log.LogError("Error adding device status data - " + ErrorInformation.Get(
                             encoreIden, Encore.EDI.DataContainers.EntityType.DeviceStatus, deviceStatus.SerialNumber), ex, ex.GetType());
                    }
                }

            }
        }

        /// <summary>
        /// Maps the notes.
        /// </summary>
        /// <param name="patientContainer">The patient container.</param>
        /// <param name="companyID">The company ID.</param>
        /// <param name="userName">Name of the user.</param>
        private static List<Note> MapNotes(ref PatientDT patientContainer,
            int companyID, string userName)
        {
            // Returns an empty list when the patient has no notes.
            List<Note> notes = new List<Note>();
            MapNote mapNote = null;

            if (patientContainer.Notes != null && patientContainer.Notes.Count > 0)
            {
                Log.LogDebug(String.Format("MapNotes ({0} notes)", patientContainer.Notes.Count), MethodBase.GetCurrentMethod().DeclaringType);
                foreach (NoteDT noteContainer in patientContainer.Notes)
                {
                    // Each note gets its own MapNote; an exception from Execute is not caught here
                    // and fails the whole patient in CreatePatients.
                    mapNote = new MapNote();
                    mapNote.NoteContainer = noteContainer;
                    mapNote.CompanyID = companyID;
                    mapNote.UserName = userName;
                    mapNote.Execute();

                    // Notes are kept in input order.
                    notes.Add(mapNote.Note);
                }
            }

            return notes;
        }

        /// <summary>
        /// Maps the interactions and prescriptions.
        /// </summary>
        /// <param name="patientContainer">The patient container.</param>
        /// <param name="companyID">The company ID.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="timeZoneOffset">The time zone offset.</param>
        /// <param name="devicePrescriptionsWhereSentViaSmartCard">Dictionary of the device prescription ids sent via smartcard. The id is the string id included in the connect 3.x interactions servced
        /// to connect.</param>
        /// <param name="allInteractionsSuccessful">if set to <c>true</c> [all interactions successful].</param>
        private static List<InteractionData> Map18Interactions(ref PatientDT patientContainer,
            int companyID, string userName,
            double timeZoneOffset, out Dictionary<string, bool> devicePrescriptionsWhereSentViaSmartCard,
            out bool allInteractionsSuccessful)
        {
            // Starts as success and is lowered by any interaction that fails to map.
            allInteractionsSuccessful = true;
            // A new dictionary is handed to each MapInteraction call so it can record smart card
            // prescriptions across all interactions of this patient.
            devicePrescriptionsWhereSentViaSmartCard = new Dictionary<string, bool>();

            List<InteractionData> interactions = new List<InteractionData>();
            MapInteraction mapInteraction = null;

            //map interactions & prescriptions from connect      
            if (patientContainer.Interactions != null && patientContainer.Interactions.Count > 0)
            {
                // Logged only when there are interactions.
                Log.LogDebug(String.Format("MapInteractions ({0} interactions)", patientContainer.Interactions.Count), MethodBase.GetCurrentMethod().DeclaringType);
                foreach (InteractionBaseDT interactionContainer in patientContainer.Interactions)
                {
                    mapInteraction = new MapInteraction();
                    mapInteraction.InteractionContainer = interactionContainer;
                    mapInteraction.CompanyID = companyID;
                    mapInteraction.UserName = userName;
                    mapInteraction.TimeZoneOffset = timeZoneOffset;

                    // A failed interaction is left out of the returned list; it lowers the flag
                    // but does not stop the loop.
                    if (!mapInteraction.Execute(devicePrescriptionsWhereSentViaSmartCard))
                    {
                        allInteractionsSuccessful = false;
                    }
                    else
                    {
                        interactions.Add(mapInteraction.InteractionBase);
                    }
                }
            }

            // Holds only the interactions that mapped.
            return interactions;
        }

        /// <summary>
        /// Map 2 x Interactions
        /// </summary>
        /// <param name="patientContainer">The patient container.</param>
        /// <param name="companyID">The company ID.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="allInteractionsSuccessful">if set to <c>true</c> [all interactions successful].</param>
        private static List<InteractionData> Map2XInteractions(ref PatientDT patientContainer,
            int companyID, string userName,
            out bool allInteractionsSuccessful, ref Dictionary<string, IList<PrescriptionHistoryDT>> prescriptionHistories, double timeZoneOffset)
        {
            // Starts as success; any interaction that does not map sets it false.
            allInteractionsSuccessful = true;

            List<InteractionData> interactions = new List<InteractionData>();
            MapInteraction mapInteraction = null;            

            //map interactions & prescriptions from connect      
            if (patientContainer.Interactions != null && patientContainer.Interactions.Count > 0)
            {
                Log.LogDebug(String.Format("MapInteractions ({0} interactions)", patientContainer.Interactions.Count), MethodBase.GetCurrentMethod().DeclaringType);
                foreach (InteractionBaseDT interactionContainer in patientContainer.Interactions)
                {
                    mapInteraction = new MapInteraction();
                    mapInteraction.InteractionContainer = interactionContainer;
                    mapInteraction.CompanyID = companyID;
                    mapInteraction.UserName = userName;
                    mapInteraction.TimeZoneOffset = timeZoneOffset;
                    
                    // Unlike the 1800 path, Execute is called without a smart card dictionary.
                    if (!mapInteraction.Execute())
                    {
                        allInteractionsSuccessful = false;
                    }
                    else
                    {
                        // holds prescription history information that is returned with connect 2.0 interaction                      
                        if (interactionContainer.InteractionType2 == InteractionTypes.DevicePrescription)
                        {
                            // The exact runtime type is compared, so a subclass of either
                            // prescription type would not have its histories recorded.
                            if (interactionContainer.GetType() == typeof(DevicePrescription2DT))
                            {
                                DevicePrescription2DT dev2 = (DevicePrescription2DT)interactionContainer;
                                IList<PrescriptionHistoryDT> prescriptions;

                                // Keyed by EntityId with the first one kept; a second prescription
                                // with the same EntityId keeps the earlier histories.
                                if (!prescriptionHistories.TryGetValue(dev2.EntityId, out prescriptions))
                                {
                                    prescriptionHistories.Add(dev2.EntityId, dev2.PrescriptionHistories);
                                }
                            }
                            else if (interactionContainer.GetType() == typeof(DevicePrescription3DT))
                            {
                                DevicePrescription3DT dev3 = (DevicePrescription3DT)interactionContainer;
                                IList<PrescriptionHistoryDT> prescriptions;

                                if( !prescriptionHistories.TryGetValue(dev3.EntityId, out prescriptions))
                                {
                                    prescriptionHistories.Add(dev3.EntityId, dev3.PrescriptionHistories);
                                }

                            }
                        }
                        // Only interactions that mapped are returned.
                        interactions.Add(mapInteraction.InteractionBase);
                    }
                }
            }
            return interactions;
        }

        /// <summary>
        /// Maps the reminders.
        /// </summary>
        /// <param name="patientContainer">The patient container.</param>
        /// <param name="companyID">The company ID.</param>
        /// <param name="userName">Name of the user.</param>
        private static List<Reminder> MapReminders(ref PatientDT patientContainer,
            int companyID, string userName)
        {
            // Returns an empty list when the patient has no reminders.
            List<Reminder> reminders = new List<Reminder>();
            MapReminder mapReminder = null;

            if (patientContainer.Reminders != null && patientContainer.Reminders.Count > 0)
            {
                Log.LogDebug(String.Format("MapReminders ({0} reminders)", patientContainer.Reminders.Count), MethodBase.GetCurrentMethod().DeclaringType);
                foreach (ReminderDT reminderContainer in patientContainer.Reminders)
                {
                    mapReminder = new MapReminder();
                    mapReminder.ReminderContainer = reminderContainer;
                    mapReminder.CompanyID = companyID;
                    mapReminder.UserName = userName;
                    // Exceptions from Execute are not caught here and fail the patient in
                    // CreatePatients.
                    mapReminder.Execute();

                    reminders.Add(mapReminder.Reminder);
                }
            }

            return reminders;
        }

        /// <summary>
        /// Gets the type of the EA equipment.
        /// </summary>
        /// <param name="equipmentType">Type of the external equipment.</param>
        /// <returns>Encore equipment type.</returns>
        private static Encore.DataContainers.EquipmentType GetEAEquipmentType(Encore.EDI.DataContainers.EquipmentType equipmentType)
        {
            // Translates the EDI equipment type to the Encore one for the three supported kinds.
            switch (equipmentType)
            {
                case Encore.EDI.DataContainers.EquipmentType.Accessories:
                    return Encore.DataContainers.EquipmentType.Accessories;
                case Encore.EDI.DataContainers.EquipmentType.Humidifier:
                    return Encore.DataContainers.EquipmentType.Humidifier;
                case Encore.EDI.DataContainers.EquipmentType.Mask:
                    return Encore.DataContainers.EquipmentType.Mask;
                default:
                    // Any other value, including Invalid, throws, which the equipment imports log
                    // per item.
                    throw new EncoreException("Error getting encore anywhere equipment type");
            }
        }

        /// <summary>
        /// Sets the EDI entity job success status.
        /// </summary>
        /// <param name="companyID">The company ID.</param>
        /// <param name="ediEntityJobID">The EDI entity job ID.</param>
        /// <param name="patientGUID">The patient GUID.</param>
        /// <param name="allInteractionsSuccessful">if set to <c>true</c> [all interactions successful].</param>
        private static void SetEDIEntityJobSuccessStatus(int companyID, int ediEntityJobID,
            Guid patientGUID, bool allInteractionsSuccessful)
        {
            // Picks one final status for the patient's EDI entity job.
            BulkImportFacade ediDAL = BulkImportFacade.Factory();

            //Set success or failure for the all patient data
            if (ediDAL.GetIncompleteComplianceCountForEDIImportPatient(companyID, patientGUID) > 0)
            {
                // Incomplete compliance takes priority: it gives NoCompliance even when every
                // interaction mapped.
                ediDAL.SetEDIJobStatus(ediEntityJobID, EDIJobStatus.NoCompliance);
            }
            else
            {
                // With compliance complete, the interaction result picks Success or
                // HasInteractionMapProblem.
                if (allInteractionsSuccessful)
                {
                    ediDAL.SetEDIJobStatus(ediEntityJobID, EDIJobStatus.Success);
                }
                else
                {
                    ediDAL.SetEDIJobStatus(ediEntityJobID, EDIJobStatus.HasInteractionMapProblem);
                }
            }
        }

        /// <summary>
        /// Creates the In active days.
        /// </summary>
        /// <param name="patientInactiveDays">The patient in active days.</param>
        /// <param name="patientID">The patient ID.</param>
        private static bool CreateInActiveDays(IList<DateTime> patientInactiveDays, int patientID)
        {
            // Excludes each inactive day from the patient's therapy data and reports whether all
            // of them succeeded. A null list throws when the foreach starts, which CreatePatients
            // catches.
            PatientTherapyDataFacade facade = PatientTherapyDataFacade.Factory();
            bool successfullyExcluded = true;

            foreach (DateTime inactiveDay in patientInactiveDays)
            {
                try
                {
                    // Each day is excluded on its own, so one failure does not stop the rest.
                    facade.ExcludeDay(patientID, inactiveDay);
                }
                catch (System.Exception ex)
                {
                    // A failure is logged and remembered, and the loop keeps going.
                    successfullyExcluded = false;
                    Log.LogError("Problem Importing InActive Day for patient :" + ex.Message, MethodBase.GetCurrentMethod().DeclaringType);
                    //don't stop the other centralized settings from being imported.
                }
            }

            return successfullyExcluded;
        }

        /// <summary>
        /// Gets the type of the user entity.
        /// </summary>
        /// <param name="user">The user.</param>
        private static Encore.EDI.DataContainers.EntityType GetUserEntityType(User user)
        {
            // Defaults to User when neither Clinician nor ClinicalAssistant is among the roles.
            Encore.EDI.DataContainers.EntityType returnEntityType = Encore.EDI.DataContainers.EntityType.User;

            // The first matching role in list order wins; for roles [ClinicalAssistant, Clinician]
            // the result is ClinicalAssistant.
            foreach (EncoreRoleType role in user.UserRoles)
            {
                if (role == EncoreRoleType.Clinician)
                {
                    returnEntityType = Encore.EDI.DataContainers.EntityType.Clinician;
                    break;
                }
                else if (role == EncoreRoleType.ClinicalAssistant)
                {
                    returnEntityType = Encore.EDI.DataContainers.EntityType.ClinicalAssistant;
                    break;
                }
            }

            return returnEntityType;
        }

        /// <summary>
        /// Roles the exists.
        /// </summary>
        /// <param name="userRoles">The user roles.</param>
        /// <param name="role">The role.</param>
        private static bool RoleExists(List<EncoreRoleType> userRoles, EncoreRoleType role)
        {
            // Linear search; returns true on the first match and false for an empty list.
            bool roleExists = false;

            foreach (EncoreRoleType userRole in userRoles)
            {
                if (userRole == role)
                {
                    roleExists = true;
                    break;
                }
            }

            return roleExists;
        }

        /// <summary>
        /// Resolves a specialty description to a PhysicianSpecialty by comparing it, ignoring case,
        /// with each enum value's text from the enum's TypeDescriptor converter in several
        /// cultures. Null or empty gives NotSet and no match gives Unknown.
        /// </summary>
        private static DataContainers.PhysicianSpecialty GetPhysicianSpecialtyByDesc(string specialtyDescription)
        {
            // Unknown is the answer when nothing matches.
            DataContainers.PhysicianSpecialty returnValue = DataContainers.PhysicianSpecialty.Unknown;
            if (string.IsNullOrEmpty(specialtyDescription))
            {
                returnValue = DataContainers.PhysicianSpecialty.NotSet;
            }
            else
            {
                // Cultures are tried in this fixed order, and the first culture with a match
                // decides the result.
                List<System.Globalization.CultureInfo> cultures = new List<System.Globalization.CultureInfo>();
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("en"));
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN"));
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("fr"));
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("de"));
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("it"));
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("ja"));
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("pt"));
                cultures.Add(System.Globalization.CultureInfo.CreateSpecificCulture("es"));

                // The enum values are copied into an ArrayList so they can be indexed.
                Array specialtyArray = Enum.GetValues(typeof(DataContainers.PhysicianSpecialty));
                ArrayList specialtyList = new ArrayList();
                specialtyList.AddRange(specialtyArray);
                // The converter is obtained once and called with each culture in turn.
                System.ComponentModel.TypeConverter tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(DataContainers.PhysicianSpecialty));
                foreach (System.Globalization.CultureInfo ci in cultures)
                {
                    for (int i = 0; i < specialtyList.Count; i++)
                    {
                        // Each value is turned into its name and parsed back before conversion, so
                        // the converter receives the enum value itself.
                        string specializationDescription = tc.ConvertToString(null, ci,
                            Enum.Parse(typeof(DataContainers.PhysicianSpecialty), specialtyList[i].ToString()));

                        // Both sides are lowercased, so "CARDIOLOGY" and "cardiology" match the
                        // same text.
                        if (specialtyDescription.ToLower() == specializationDescription.ToLower())
                        {
                            returnValue = (DataContainers.PhysicianSpecialty)specialtyList[i];
                            break;
                        }
                    }
                    // Stops at the first culture that produced a match; a match on Unknown itself
                    // does not stop the search.
                    if (returnValue != DataContainers.PhysicianSpecialty.Unknown)
                    {
                        break;
                    }
                }


            }
            // Returns NotSet, the matched specialty, or Unknown.
            return returnValue;
        }

    }
}
