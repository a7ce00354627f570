namespace Encore.EDI.DataContainers.Import
{
    /// <summary>
    /// Result of importing one user (user, clinician, clinical assistant): the imported entity
    /// and the Encore user name it was given.
    /// </summary>
    public class ImportedUserEntity : ImportedEntity
    {
        public string Username { get; set; }
    }
}
