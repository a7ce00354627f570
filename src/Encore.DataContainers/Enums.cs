namespace Encore.DataContainers
{
    /// <summary>
    /// Kind of an Encore equipment item.
    /// </summary>
    public enum EquipmentType
    {
        None = 0,
        Mask = 1,
        Humidifier = 2,
        Accessories = 3,
        Other = Accessories
    }

    /// <summary>
    /// Kind of a patient note.
    /// </summary>
    public enum NoteType
    {
        Clinician = 1,
        Physician = 2,
        Custom = 3
    }

    /// <summary>
    /// Kind of a contact method (phone, e-mail, ...) of a person, office or insurance plan.
    /// </summary>
    public enum ContactMethodTypes
    {
        Email = 1,
        HomePhone = 2,
        WorkPhone = 3,
        AlternatePhone = 4,
        Fax = 5,
        URL = 6
    }

    /// <summary>
    /// Medical specialty of a physician.
    /// </summary>
    public enum PhysicianSpecialty
    {
        Unknown = 0,
        NotSet = 1,
        SleepMedicine = 2,
        Pulmonology = 3,
        Neurology = 4,
        Cardiology = 5,
        Otolaryngology = 6,
        InternalMedicine = 7,
        FamilyPractice = 8,
        Psychiatry = 9,
        Dentistry = 10,
        Pediatrics = 11
    }

    /// <summary>
    /// Gender of a patient.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }

    /// <summary>
    /// Marital status of a patient.
    /// </summary>
    public enum MaritalStatus
    {
        Unknown = 0,
        Single = 1,
        Married = 2,
        Divorced = 3,
        Widowed = 4,
        Separated = 5
    }

    /// <summary>
    /// Kind of an Encore office.
    /// </summary>
    public enum OfficeTypes
    {
        Dealer = 1,
        SleepLab = 2,
        GroupPractice = 3
    }
}
