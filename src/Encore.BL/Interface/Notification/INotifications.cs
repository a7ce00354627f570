namespace Encore.BL.Interface.Notification
{
    /// <summary>
    /// Business object of the notifications raised for a patient.
    /// </summary>
    public interface INotifications
    {
        /// <summary>
        /// Marks that the person needs a notification that the CMS compliance was achieved.
        /// </summary>
        void SetCMSAchievedNotificationRequiredFlag(int personId);
    }
}
