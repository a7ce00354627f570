/*
 * Imports a batch of reminder interactions by turning each item's interaction, reminder and
 * creator GUIDs into internal IDs through the bulk import facade, then linking interaction and
 * reminder through the EDI import data access. Execute walks the batch. A failure on one item is
 * logged and clears a batch-wide success flag instead of stopping the loop. CompanyID must be set
 * before Execute, because every ID lookup is scoped by it. A creator that can't be resolved falls
 * back to the user name given at construction.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using Encore.Logger;
using Encore.EDI.DataContainers.Types.Reminder;
using Encore.EDI.DataContainers;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.DI;
using Encore.BulkImport;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.BL.Security;

namespace Encore.BL.Entity
{
    public class ImportReminderInteractions : IExecute
    {
        #region Member Variable

        private IList<ReminderInteractionDT> _reminderInteractions;
        /// <summary>
        /// Reset to true at the start of Execute and cleared by any failed item, so it only means
        /// something after Execute has run.
        /// </summary>
        private bool _allReminderInteractionsSuccessfull;
        private BulkImportFacade bulkImportFacade;
        /// <summary>
        /// Stays 0 until CompanyID is set, and every lookup in Execute and GetCreatedByID passes
        /// it.
        /// </summary>
        private int companyId;
        private IEDIImportDataAccess _iEdiImportDataAccess;
        private int _patientid = -1;
        /// <summary>
        /// Fallback name used when the creator ID maps to no user name.
        /// </summary>
        private string _userName;
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor for Add Reminder Interactions from EA
        /// </summary>
        /// <param name="reminderInteractions"></param>
        /// <param name="patientId"></param>
        public ImportReminderInteractions(IList<ReminderInteractionDT> reminderInteractions, int patientId, string userName)
        {
            _reminderInteractions = reminderInteractions;
            _patientid = patientId;
            bulkImportFacade = BulkImportFacade.Factory();
            // The container result is cast directly, so an object registered under this key that
            // does not implement IEDIImportDataAccess makes the constructor throw.
            _iEdiImportDataAccess = (IEDIImportDataAccess)DIContext.GetObject("EDIImportDataAccess");
            _userName = userName;
        }

        #endregion

        #region IExecute Members
        /// <summary>
        /// Read-only list of all the ReminderInteractions in the batch.
        /// </summary>
        public IList<ReminderInteractionDT> ReminderInteractions
        {
            get { return _reminderInteractions; }
        }
       
        /// <summary>
        /// Identifies the patient that the reminder interactions are related to.
        /// </summary>
        public int PatientId
        {
            get
            {
                return _patientid;
            }
            set
            {
                _patientid = value;
            }
        }

        public bool AllReminderInteractionsSuccessfull
        {
            get { return _allReminderInteractionsSuccessfull; }
        }
        #endregion

        #region Company ID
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
        #endregion

        #region Public Methods
        public void Execute()
        {
            //If one or more reminder interactions in the batch fail to save, the batch is marked as not successful.
            _allReminderInteractionsSuccessfull = true;
            // The cast sits outside the per-item try, so a principal whose identity is not
            // EncoreIdentity makes Execute throw before any item is processed. The identity is
            // only used in error messages.
            EncoreIdentity encoreIdentity = (EncoreIdentity)System.Threading.Thread.CurrentPrincipal.Identity;
            foreach (ReminderInteractionDT reminderInteraction in ReminderInteractions)
            {
                try
                {
                    // Returned IDs of zero or less are treated as not found by the check below.
                    int reminderInteractionId = bulkImportFacade.GetImportEntityEncoreAnywhereID(CompanyID,
                                                                                       EntityType.ReminderInteraction,
                                                                                       reminderInteraction.InteractionGuid.ToString());
                    int reminderId = bulkImportFacade.GetImportEntityEncoreAnywhereID(CompanyID,
                                                                                       EntityType.Reminder,
                                                                                       reminderInteraction.ReminderGuid.ToString());
                    // The creator is resolved before the IDs are checked, so items that end up
                    // skipped still pay for these lookups.
                    int createdById=GetCreatedByID(reminderInteraction);
                    string createdByUserName = GetUserName(createdById);

                    // Both IDs must be positive. Otherwise nothing is written and the batch is
                    // marked unsuccessful.
                    if (reminderInteractionId > 0 && reminderId>0)
                    {
                        _iEdiImportDataAccess.AddReminderInteraction(reminderInteractionId, reminderId, createdByUserName);
                    }
                    else
                    {
                        Log.LogError("Error adding reminder interaction - Unable to get reminder id or interaction id " + ErrorInformation.Get(encoreIdentity, EntityType.ReminderInteraction, reminderInteraction.InteractionGuid.ToString().Trim()), MethodInfo.GetCurrentMethod().DeclaringType);
                        _allReminderInteractionsSuccessfull = false;
                    }
             

                }
                catch (System.Exception exception)
                {
                    // This catch covers the lookups, the user fetch and the insert, so one bad
                    // item is logged and the loop moves on to the next.
                    Log.LogError("Error adding reminder interaction - " + ErrorInformation.Get(encoreIdentity, EntityType.ReminderInteraction, reminderInteraction.InteractionGuid.ToString().Trim()), exception, exception.GetType());
                    _allReminderInteractionsSuccessfull = false;
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// For example, ID 0 skips the user fetch, leaves the name empty, logs a warning and
        /// returns _userName. A positive ID whose user has an empty name takes the same fallback.
        /// </summary>
        private string GetUserName(int createdByID)
        {
            string username = string.Empty;
            if (createdByID > 0)
            {
                UserManagement um = new UserManagement();
                Encore.DataContainers.People.UserPersonProfile user = um.GetUserById(createdByID);
                username = user.Username;
            }
            if (string.IsNullOrEmpty(username))
            {
                Log.LogWarn("The Created By ID did not map to a username. ID : " + createdByID.ToString(), MethodInfo.GetCurrentMethod().DeclaringType);
                username = _userName;
            }
            return username;
        }

        private int GetCreatedByID(ReminderInteractionDT reminderInteraction)
        {
            // The same CreatedBy GUID is tried as Patient, then User, then Clinician, and the
            // first positive result wins. If Patient gives 0 and User gives 42, the result is 42
            // and Clinician is never queried. If all three fail, the last non-positive value is
            // returned.
            int createdById = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.Patient, reminderInteraction.CreatedBy.ToString());
            if (createdById <= 0)
            {
                createdById = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.User, reminderInteraction.CreatedBy.ToString());
            }
            if (createdById <= 0)
            {
                createdById = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.Clinician, reminderInteraction.CreatedBy.ToString());
            }
            return createdById;
        }
        #endregion
        #endregion
    }
}
