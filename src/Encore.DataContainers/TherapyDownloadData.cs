namespace Encore.DataContainers
{
    /// <summary>
    /// Interaction recording a download of therapy data.
    /// </summary>
    public class TherapyDownloadData : InteractionData
    {
        public TherapyDownloadData()
        {
            InteractionType = InteractionTypes.Therapy;
        }
    }
}
