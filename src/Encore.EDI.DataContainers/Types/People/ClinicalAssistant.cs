namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// EDI data container of a clinical assistant (a user with the clinical assistant role).
    /// </summary>
    public class ClinicalAssistant : User
    {
    }
}
