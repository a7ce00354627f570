namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// EDI data container of a clinician (a user with the clinician role).
    /// </summary>
    public class Clinician : User
    {
    }
}
