/*
 * Sends reminders to the patient data access, which each instance resolves once from the DI
 * context. Instances come only from Factory, because the constructor is private.
 */
using System;

using Encore.DAL.Interface.People;
using Encore.DataContainers.Communications;
using Encore.DI;

namespace Encore.BL
{
    /// <summary>
    /// ReminderFacade handles the Business Logic operations for reminders.
    /// </summary>
    public class ReminderFacade
    {
        #region Member Variables

        private IPatientDataAccess _patientDataAccess;

        #endregion

        #region Construction / Dispose

        private ReminderFacade()
        {
            // Resolved under the key "PatientDataAccess"; the cast throws if the registered object
            // does not implement IPatientDataAccess.
            _patientDataAccess = (IPatientDataAccess)DIContext.GetObject("PatientDataAccess");
        }

        public static ReminderFacade Factory()
        {
            return new ReminderFacade();
        }

        #endregion

        #region Reminders

        /// <summary>
        /// Inserts a reminder.
        /// </summary>
        public void InsertReminder(Reminder reminder, string userName, int companyId)
        {
            // Only the reminder and the user name reach the data access.
            _patientDataAccess.InsertReminder(reminder, userName);
        }

        #endregion
    }
}
