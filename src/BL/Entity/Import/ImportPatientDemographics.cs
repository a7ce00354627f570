/*
 * Imports one patient's demographics, with reminders, notes and patient settings, from an EDI
 * feed. A caller sets the properties and calls Execute, which picks a path from EDIDataSource. The
 * DIDecoupled path saves the patient and reminders; the NetExtDecoupled path also saves notes and
 * settings. Each path runs all its steps in one DAL transaction, so a failure in any step also
 * rolls back the patient. The patient step runs first because later steps read the PatientID it
 * sets. Each new item is recorded as an entity mapping from its GUID to its entity ID.
 */
using System;
using System.Collections.Generic;
using Encore.BulkImport;

using Encore.CoreExceptions;
using Encore.DAL;
using Encore.DataContainers;
using Encore.DataContainers.People;
using Encore.DataContainers.Communications;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Security;
using Encore.Utilities;

using Philips.Respironics.TherapyDataContainers;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyParsing.Main;
using PTD = Philips.Respironics.TherapyDataContainers.PTD;

using EDIDC = Encore.EDI.DataContainers;
using EDIDCMappers = Encore.EDI.DataContainers.Import;
using Encore.SqlServer.Contract;
using Encore.DI;
using Encore.BL.Interface.Notification;

namespace Encore.BL.Entity
{
    /// <summary>
    /// CompanyID, UserName, Patient and EDIDataSource must be set before Execute; with a null
    /// Patient nothing is saved.
    /// </summary>
    public class ImportPatientDemographics : IExecute
    {
        /// <summary>
        /// Shared by every step: AddPatient sets or looks up its PatientID, and the reminder, note
        /// and settings steps then read it.
        /// </summary>
        private Patient _patient = null;
        /// <summary>
        /// Built by the caller from the feed's settings; it is only applied on the NetExtDecoupled
        /// path, and only when not null.
        /// </summary>
        private ImportPatientSettings _importPatientSettings;
        private List<Reminder> _reminders = null;
        private List<Note> _notes;
        private List<InteractionData> _interactions = null;
        /// <summary>
        /// When not null, this photo is stored for both new and already-known patients.
        /// </summary>
        private byte[] _patientPhoto = null;

        /// <summary>
        /// Passed to every facade call to scope lookups and inserts to one company.
        /// </summary>
        private Int32 companyId;
        private string userName;
        /// <summary>
        /// Starts as None, which Execute rejects, so the caller must pick a source type.
        /// </summary>
        private EDIDC.EDIDataSourceType ediDataSource = EDIDC.EDIDataSourceType.None;

        private PatientFacade patientFacade;
        private ReminderFacade reminderFacade;
        private AppConfigFacade appConfigFacade;
        private BulkImportFacade bulkImportFacade;

        /// <summary>
        /// One instance of each facade is created here and reused by every step of Execute.
        /// </summary>
        public ImportPatientDemographics()
        {
            this.patientFacade = PatientFacade.Factory();
            this.reminderFacade = ReminderFacade.Factory();
            this.appConfigFacade = AppConfigFacade.Factory();
            this.bulkImportFacade = BulkImportFacade.Factory();
        }

        #region Properties

        public Int32 CompanyID
        {
            get { return this.companyId; }
            set { this.companyId = value; }
        }

        public string UserName
        {
            get { return this.userName; }
            set { this.userName = value; }
        }

        public Patient Patient
        {
            get { return this._patient; }
            set { this._patient = value; }
        }

        public List<Reminder> Reminders
        {
            get { return this._reminders; }
            set { this._reminders = value; }
        }

        public List<InteractionData> Interactions
        {
            get { return this._interactions; }
            set { this._interactions = value; }
        }

        public Byte[] PatientPhoto
        {
            get { return this._patientPhoto; }
            set { this._patientPhoto = value; }
        }

        public List<Note> Notes
        {
            get { return this._notes; }
            set { this._notes = value; }
        }

        public EDIDC.EDIDataSourceType EDIDataSource
        {
            get { return this.ediDataSource; }
            set { this.ediDataSource = value; }
        }

        public ImportPatientSettings PatientSettings
        {
            get { return this._importPatientSettings; }
            set { this._importPatientSettings = value; }
        }
        #endregion

        #region SaveObject

        /// <summary>
        /// Dispatches on EDIDataSource; any value other than the two decoupled types throws before
        /// anything is written.
        /// </summary>
        public void Execute()
        {
            try
            {
                switch (EDIDataSource)
                {
                    case EDIDC.EDIDataSourceType.DIDecoupled:
                        this.Add18PatientDemographics();
                        break;

                    case EDIDC.EDIDataSourceType.NetExtDecoupled:
                        this.Add2XPatientDemographics();
                        break;

                    default:
                        throw new EncoreException("Invalid EDI Source Type Encountered");
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the patient, then reminders, in one transaction; notes and settings are not saved
        /// on this path.
        /// </summary>
        private void Add18PatientDemographics()
        {
            IDALTransaction dalTransaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
 
            if (this.Patient != null)
            {
                try
                {
                    // The transaction is only begun when there is a patient, so a null Patient
                    // makes this method do nothing.
                    dalTransaction.BeginTransaction();

                    AddPatient();
                    AddPatientReminders();
                    
                    dalTransaction.CommitTransaction();
                }
                catch (System.Exception ex)
                {
                    // Any failure in AddPatient or AddPatientReminders undoes the whole import for
                    // this patient, and the cause is kept as the inner exception.
                    dalTransaction.RollbackTransaction();
                    throw new EncoreException("Unable to add patient", ex);
                }
            }
        }

        /// <summary>
        /// Same as the DIDecoupled path, but notes and settings are also saved inside the same
        /// transaction.
        /// </summary>
        private void Add2XPatientDemographics()
        {
            IDALTransaction dalTransaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
 
            if (this.Patient != null)
            {
                try
                {
                    dalTransaction.BeginTransaction();

                    // AddPatient must stay first: the reminder, note and settings steps all skip
                    // or misbehave without the PatientID it sets.
                    AddPatient();
                    AddPatientReminders();
                    AddPatientNotes();
                    AddPatientSettings();
                    
                    dalTransaction.CommitTransaction();
                }
                catch (System.Exception ex)
                {
                    dalTransaction.RollbackTransaction();
                    throw new EncoreException("Unable to add patient", ex);
                }
            }
        }

        /// <summary>
        /// The settings were built with whatever patient ID the caller had; Execute re-stamps them
        /// with the ID AddPatient just resolved.
        /// </summary>
        private void AddPatientSettings()
        {
            if (this._importPatientSettings != null)
            {
                this._importPatientSettings.Execute(this._patient.PatientID);
            }
        }

        /// <summary>
        /// This functions creates a new patient instance.
        /// </summary>
        private void AddPatient()
        {
            EDIDCMappers.EntityMapping importEntityMap = null;
            try
            {
                int primaryClinicianId = appConfigFacade.GetClinicianByGuid(companyId, this.Patient.PrimaryClinician);
                // An empty GUID on the associated person marks a patient not yet known, so a new
                // patient is created; otherwise the existing one is looked up by GUID.
                if (_patient.AssociatedPerson.GUID == Guid.Empty)
                {
                    // AddPatient fills in the patient's PatientID, EntityId and associated person,
                    // which the following lines read.
                    patientFacade.AddPatient(_patient, userName, companyId);
                    if (_patientPhoto != null)
                    {
                        patientFacade.SetPatientPhoto(_patient.PatientID, _patientPhoto, userName, companyId);
                    }

                    #region Set CMS Achievement Notification Flag

                    INotifications notification = (INotifications)DIContext.GetObject("Notifications");

                    // Raised only for newly created patients, never on the lookup branch.
                    notification.SetCMSAchievedNotificationRequiredFlag( _patient.AssociatedPerson.Id);

                    #endregion

                    // The mapping links the new patient's entity ID to its associated person GUID,
                    // so a later import can find it.
                    importEntityMap = new EDIDCMappers.EntityMapping();
                    importEntityMap.EntityId = _patient.EntityId;
                    importEntityMap.EAGuid = _patient.AssociatedPerson.GUID;
                    importEntityMap.EntityType = EDIDC.EntityType.Patient;

                    bulkImportFacade.AddEntityMapping(userName, companyId, importEntityMap);
                }
                else
                {
                    // Existing patients are not updated here; only their PatientID is resolved
                    // and, if given, their photo replaced.
                    _patient.PatientID = patientFacade.GetPatientIDByGuid(_patient.AssociatedPerson.GUID);
                    if (_patientPhoto != null)
                    {
                        patientFacade.SetPatientPhoto(_patient.PatientID, _patientPhoto, userName, companyId);
                    }
                }               
            }
            catch
            {
                throw;
            }
        }

        private void AddPatientReminders()
        {
            Reminder reminder= null;
            EDIDCMappers.EntityMapping importEntityMap = null;
            try
            {
                // Skipped unless the patient has a positive ID and there is at least one reminder.
                if (_patient.PatientID > 0 && _reminders != null && _reminders.Count > 0)
                {
                    for (int i = 0; i < _reminders.Count; i++)
                    {
                        reminder = _reminders[i];
                        // Each reminder is attached to this patient before insert, overwriting any
                        // patient ID it came with.
                        reminder.Patient.PatientID = _patient.PatientID;
                        // Reminders whose GUID already exists for the company are skipped, so
                        // re-running an import does not duplicate them.
                        if (!this.appConfigFacade.CompanyReminderExists(companyId, reminder.ReminderGUID))
                        {
                            reminderFacade.InsertReminder(reminder, userName, companyId);

                            importEntityMap = new EDIDCMappers.EntityMapping();
	                        importEntityMap.EntityId = reminder.EntityId;
                            importEntityMap.EAGuid = reminder.ReminderGUID;
                            importEntityMap.EntityType = EDIDC.EntityType.Reminder;

                            // A mapping is recorded only for reminders inserted in this run.
                            bulkImportFacade.AddEntityMapping(userName, companyId, importEntityMap);
                        }
                    }                  
                }
            }
            catch
            {
                throw;
            }
        }

        private void AddPatientNotes()
        {
            Note note= null;
            EDIDCMappers.EntityMapping importEntityMap = null;
            try
            {
                // Same guards as reminders: needs a positive PatientID and a non-empty note list.
                if (_patient.PatientID > 0 && _notes != null && _notes.Count > 0)
                {
                    for (int i = 0; i < _notes.Count; i++)
                    {
                        note = _notes[i];
                        note.PatientId = _patient.PatientID;
                        // Notes already known to the company by GUID are skipped; only new notes
                        // are inserted and mapped.
                        if (!this.appConfigFacade.CompanyNoteExists(companyId, note.NoteGuid))
                        {
                            bulkImportFacade.InsertNote(note);

                            importEntityMap = new EDIDCMappers.EntityMapping();
                            importEntityMap.EntityId = note.EntityID;
                            importEntityMap.EAGuid = note.NoteGuid;
                            importEntityMap.EntityType = EDIDC.EntityType.Note;

                            bulkImportFacade.AddEntityMapping(userName, companyId, importEntityMap);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion

    }
}
