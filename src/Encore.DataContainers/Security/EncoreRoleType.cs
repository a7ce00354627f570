namespace Encore.DataContainers.Security
{
    /// <summary>
    /// Roles an Encore user can hold.
    /// </summary>
    public enum EncoreRoleType
    {
        Clinician = 1,
        ClinicalAssistant = 2,
        OfficeAdministrator = 3,
        CompanyAdministrator = 4
    }
}
