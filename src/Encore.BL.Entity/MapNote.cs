/*
 * Builds a clinician or physician note domain object from an imported note container and leaves it
 * in the Note property. A caller sets NoteContainer and CompanyID before calling Execute; UserName
 * matters only for the last creator fallback. Execute asks the bulk import facade whether the
 * container's entity ID is already mapped and resolves the creator's ID through GetCreatedByID. It
 * then builds the note according to its type. A mapped note just takes the mapped GUID, while an
 * unmapped one is checked by a validator from the DI container and rejected with an exception when
 * invalid.
 */
namespace Encore.BL.Entity
{
    using System;

    using Encore.DataContainers.Communications;
    using EDIDC = Encore.EDI.DataContainers.Types.Reminder;
    using Encore.EDI.DataContainers;
    using Encore.BulkImport;
    using Encore.BL.Validation.Interface;
    using Encore.DI;
    using Encore.BL.Infrastructure;
    using Encore.Logger;
    using System.Reflection;
    using Microsoft.Practices.EnterpriseLibrary.Validation;
    using Encore.CoreExceptions;
    using Encore.BL.Security;

    /// <summary>
    /// Note Data Container to Encore Domain Object mapper.
    /// </summary>
    public class MapNote : IExecute
    {
        #region Private fields

        /// <summary>
        /// Input read by Execute; it must be set first, because a null container ends in the
        /// "required field" exception.
        /// </summary>
        private EDIDC.NoteDT _noteContainer;
        /// <summary>
        /// Output of Execute. It is assigned inside the switch before validation, so after a
        /// validation failure it still holds the rejected note.
        /// </summary>
        private Note _note;
        /// <summary>
        /// Created once in the constructor and used for every mapping lookup in this class.
        /// </summary>
        private BulkImportFacade bulkImportFacade;
        /// <summary>
        /// Company scope passed to every bulk import lookup; it stays 0 if never set.
        /// </summary>
        private int companyId;
        /// <summary>
        /// Starts as an empty string rather than null and is read only by the last fallback in
        /// GetCreatedByID.
        /// </summary>
        private string userName = string.Empty;

        #endregion

        #region Class Constructors

        public MapNote()
        {
            bulkImportFacade = BulkImportFacade.Factory();
        }

        #endregion

        #region Public Properties

        public Note Note
        {
            set { _note = value; }
            get { return _note; }
        }

        public EDIDC.NoteDT NoteContainer
        {
            set { _noteContainer = value; }
            get { return _noteContainer; }
        }

        public int CompanyID
        {
            get
            {
                return companyId;
            }
            set
            {
                companyId = value;
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Execute
        /// </summary>
        public void Execute()
        {
            try
            {
                // Just proceed if the container has valid length of entity id
                if (NoteContainer != null && NoteContainer.EntityID != null && NoteContainer.EntityID.Length > 0)
                {
                    // Guid.Empty here means no earlier import mapped this entity ID, which later
                    // selects validation instead of reusing a mapped GUID.
                    Guid entityGuid = bulkImportFacade.GetImportEntityEncoreAnywhereGUID(companyId, Encore.EDI.DataContainers.EntityType.Note, NoteContainer.EntityID);

                    // Resolved before the switch so both note kinds receive the same creator ID.
                    int createdBy = GetCreatedByID(NoteContainer.FromUserGuid);
                    
                    switch (NoteContainer.NoteType)
                    {
                        case Encore.DataContainers.NoteType.Clinician:


                            // This branch copies the creation date and entity ID from the
                            // container; its NoteGuid is set only when a mapping exists below.
                            Encore.DataContainers.Communications.ClinicianNote clinicianNote = new DataContainers.Communications.ClinicianNote(createdBy, Encore.DataContainers.NoteType.Clinician, NoteContainer.NoteText, 0);
                            clinicianNote.DateCreated = NoteContainer.DateCreated;
                            clinicianNote.EntityID = NoteContainer.EntityID;
                            Note = clinicianNote;
                            break;

                        case Encore.DataContainers.NoteType.Physician:

                            Encore.DataContainers.Communications.PhysicianNote physicianNote = new DataContainers.Communications.PhysicianNote(createdBy, Encore.DataContainers.NoteType.Physician, NoteContainer.NoteText, 0);

                            physicianNote.DateCreated = NoteContainer.DateCreated;
                            physicianNote.NoteGuid = NoteContainer.NoteGuid;
                            physicianNote.EntityID = NoteContainer.EntityID;

                            Note = physicianNote;
                            break;

                        // Custom and every unlisted type are rejected with the same message,
                        // leaving Note as it was before this call.
                        case Encore.DataContainers.NoteType.Custom:
                            throw new Encore.CoreExceptions.EncoreException("Invalid Note type encounterd ");

                        default:
                            throw new Encore.CoreExceptions.EncoreException("Invalid Note type encounterd ");
                    }
                    
                    // If entity guid is not empty then it means that the mapping is available 
                    // we dont need  anything here if a mapping exists.
                    if (entityGuid != Guid.Empty)
                    {
                        // An existing mapping replaces NoteGuid with the mapped GUID and skips
                        // validation entirely.
                        Note.NoteGuid = entityGuid;                        
                    }
                    else
                    {
                        INoteValidator validator = (INoteValidator)DIContext.GetObject("NoteValidator");
                        ValidationResults results = validator.Validate(Note);

                        if (!results.IsValid)
                        {
                            // Each failure message is logged at debug level, and then one
                            // exception carrying the entity ID is thrown.
                            foreach (ValidationResult result in results)
                            {
                                Log.LogDebug(result.Message, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                            }
                            throw new EncoreException("Invalid Note Encountered. Entity ID : "+NoteContainer.EntityID);
                        }                        
                    }
                }
                else
                {
                    // Reached when the container is null or its EntityID is null or empty.
                    throw new EncoreException("Note entity id is a required field.");
                }
            }
            catch
            {
                // Rethrows the caught exception unchanged, keeping its stack trace.
                throw;
            }
        }        
        #endregion

        #region Private Methods

        /// <summary>
        /// Tries the sender GUID as a Clinician mapping, then as a User mapping, then as a
        /// Physician mapping, and stops at the first positive ID. For example, if the clinician
        /// lookup gives 0 and the user lookup gives 42, the physician lookup is never made and 42
        /// is returned. When all three give zero or less, a warning is logged and the clinician ID
        /// linked to UserName is returned exactly as the facade gives it.
        /// </summary>
        private int GetCreatedByID(Guid fromUserGuid)
        {
            int userId = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.Clinician, fromUserGuid.ToString());

            if (userId <= 0)
            {
                userId = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.User, fromUserGuid.ToString());
            }

            if (userId <= 0)
            {
                userId = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.Physician, fromUserGuid.ToString());
            }

            if (userId <= 0)
            {
                Log.LogWarning("Unable to find created by user id. Entity ID  : " + fromUserGuid + " Company ID : " + companyId);
                UserFacade userFacade = UserFacade.Factory();
                userId = userFacade.GetClinicianIDByUser(userName);
            }
            return userId;
        }
        #endregion
    }
}
