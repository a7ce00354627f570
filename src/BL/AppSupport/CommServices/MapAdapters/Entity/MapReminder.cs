/*
 * Turns a reminder container into a Reminder object, which callers read back through the Reminder
 * property after Execute. Set CompanyID and UserName before calling Execute, because every lookup
 * depends on them. Execute requires an entity id and looks it up through the bulk-import facade.
 * If a GUID is found, the new Reminder carries only that GUID. Otherwise the fields are copied and
 * validated, and GetCreatedByID resolves the creator for reminders that come from EncoreAnywhere.
 */
using System;
using Encore.BL.Infrastructure;
using Encore.BL.Security;
using Encore.BulkImport;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DataContainers.Communications;
using Encore.DI;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.Reminder;
using Encore.Logger;

namespace Encore.BL.Entity
{
    public class MapReminder : IExecute
    {
        #region Data Members

        private ReminderDT _reminderContainer;
        private Reminder _reminder;
        private BulkImportFacade bulkImportFacade;
        private int companyId;
        private string userName;

        #endregion
        #region Construction/Finalization

        public MapReminder()
        {
            // One facade instance serves both the GUID lookup in Execute and the ID lookups in
            // GetCreatedByID.
            bulkImportFacade = BulkImportFacade.Factory();
        }

        #endregion
        #region Properties

        public int CompanyID
        {
            get { return companyId; }
            set { companyId = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public ReminderDT ReminderContainer
        {
            get
            {
                return _reminderContainer;
            }

            set
            {
                _reminderContainer = value;
            }
        }

        public Reminder Reminder
        {
            get
            {
                return _reminder;
            }

            set
            {
                _reminder = value;
            }
        }

        #endregion
        #region public methods

        public void Execute()
        {
            try
            {
                // A null container, a null EntityId or an empty EntityId all go to the else branch
                // and throw.
                if (_reminderContainer != null && _reminderContainer.EntityId!= null &&_reminderContainer.EntityId.Length > 0)
                {
                    Guid reminderGuid = bulkImportFacade.GetImportEntityEncoreAnywhereGUID(companyId, EntityType.TreatmentObjective, _reminderContainer.EntityId);
                    // Each call builds a fresh Reminder, replacing any value previously assigned
                    // through the Reminder property.
                    _reminder = new Reminder();
                    // Guid.Empty means the lookup found no existing record, so the reminder's
                    // fields are filled from the container.
                    if (reminderGuid != Guid.Empty)
                    {
                        // Only the GUID is set here, so every other field keeps its default and no
                        // validation runs.
                        _reminder.ReminderGUID = reminderGuid;
                    }
                    else
                    {
                        _reminder.EntityId = _reminderContainer.EntityId;
                        _reminder.LastUpdateTime = _reminderContainer.LastUpdate;
                        _reminder.CreationDate = _reminderContainer.CreationDate;
                        _reminder.DueDate = _reminderContainer.DueDate;
                        _reminder.Completed = _reminderContainer.Completed;
                        _reminder.ReminderText = _reminderContainer.ReminderText;
                        _reminder.CompletedDate = _reminderContainer.CompletedDate;

                        // Duration, increment, creator and deleted flag are copied only for this
                        // source, and other sources leave them at their defaults.
                        if (_reminderContainer.EDIDataSource == EDIDataSourceType.EncoreAnywhere)
                        {
                            _reminder.DurationType = (DurationTypes)_reminderContainer.Duration;
                            _reminder.Increment = (short)_reminderContainer.Increment;
                            _reminder.CreatedById = GetCreatedByID(_reminderContainer.CreatedByGuid);
                            _reminder.Deleted = _reminderContainer.Deleted;
                        }
                        // On failure _reminder still holds the partly built object when the
                        // exception leaves the method.
                        if (!_reminder.Validate().IsValid)
                        {
                            throw new EncoreException("Reminder is invalid");
                        }
                    }
                }
                else
                {
                    throw new EncoreException("Reminder entity id is required");
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves the creator's ID in order: first as a User, then as a Clinician, then as the
        /// clinician tied to userName.
        /// </summary>
        private int GetCreatedByID(Guid createdByUserGuid)
        {
            int createdById = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.User, createdByUserGuid.ToString());

            // A value of zero or less counts as not found and moves on to the next lookup.
            if (createdById <= 0)
            {
                createdById = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.Clinician, createdByUserGuid.ToString());
            }

            if (createdById <= 0)
            {
                Log.LogWarning("Unable to find created by user id. Entity ID  : " + createdByUserGuid.ToString() + " Company ID : " + companyId);
                UserFacade userFacade = UserFacade.Factory();
                // The result of this last lookup is returned without a further check.
                createdById = userFacade.GetClinicianIDByUser(userName);
            }
            return createdById;
        }

        #endregion
    }
}
