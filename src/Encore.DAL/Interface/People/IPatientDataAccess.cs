using System;
using Encore.DataContainers.Communications;
using Encore.DataContainers.Entity;
using Encore.DataContainers.People;

namespace Encore.DAL.Interface.People
{
    /// <summary>
    /// Data access for patients and what belongs to them: insurance policies, photo, notification flag,
    /// reminders, notes, entity settings and excluded (inactive) days.
    /// </summary>
    public interface IPatientDataAccess
    {
        #region Patients

        /// <summary>
        /// Stores the patient row and its insurance policies (its person is stored already) and sets PatientID.
        /// </summary>
        void InsertPatient(Patient patient, int companyId);

        /// <summary>
        /// Stores the patient's photo.
        /// </summary>
        void SetPatientPhoto(int patientId, byte[] photo);

        /// <summary>
        /// Gets the id of the patient whose person has the GUID (0 when none).
        /// </summary>
        int GetPatientIDByGuid(Guid personGuid);

        /// <summary>
        /// Gets the id of the patient's company (0 when there is no such patient).
        /// </summary>
        int GetPatientCompanyId(int patientId);

        /// <summary>
        /// Marks that the patient of the person needs a notification once the CMS compliance is achieved.
        /// </summary>
        void SetCMSAchievedNotificationRequiredFlag(int personId);

        #endregion

        #region Reminders and Notes

        /// <summary>
        /// Stores a new reminder of the reminder's patient; a reminder without GUID gets one.
        /// </summary>
        void InsertReminder(Reminder reminder, string userName);

        /// <summary>
        /// Checks whether a patient of the company has the reminder with the GUID.
        /// </summary>
        bool ReminderExists(int companyId, Guid reminderGuid);

        /// <summary>
        /// Checks whether a patient of the company has the note with the GUID.
        /// </summary>
        bool NoteExists(int companyId, Guid noteGuid);

        #endregion

        #region Settings and Excluded Days

        /// <summary>
        /// Stores the settings, replacing the entities' earlier values of the same definitions.
        /// </summary>
        void SaveEntitySettings(EntitySettings entitySettings);

        /// <summary>
        /// Leaves the day out of the patient's therapy data.
        /// </summary>
        void ExcludeDay(int patientId, DateTime day);

        #endregion
    }
}
