using System;

using Encore.DataContainers.Communications;

namespace Encore.BL
{
    /// <summary>
    /// ReminderFacade handles the Business Logic operations for reminders.
    /// </summary>
    public class ReminderFacade
    {
        #region Construction / Dispose

        private ReminderFacade()
        {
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
            throw new NotImplementedException("#6");
        }

        #endregion
    }
}
