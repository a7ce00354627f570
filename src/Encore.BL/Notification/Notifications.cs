using System;
using Encore.BL.Interface.Notification;
using Encore.DAL.Interface.People;
using Encore.DI;

namespace Encore.BL.Notification
{
    /// <summary>
    /// Business object of the notifications raised for a patient.
    /// </summary>
    public class Notifications : INotifications
    {
        /// <summary>
        /// Marks that the person needs a notification that the CMS compliance was achieved.
        /// </summary>
        public void SetCMSAchievedNotificationRequiredFlag(int personId)
        {
            IPatientDataAccess patientDataAccess = (IPatientDataAccess)DIContext.GetObject("PatientDataAccess");
            patientDataAccess.SetCMSAchievedNotificationRequiredFlag(personId);
        }
    }
}
