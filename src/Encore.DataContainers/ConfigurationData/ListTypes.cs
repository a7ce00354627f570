namespace Encore.DataContainers.ConfigurationData
{
    /// <summary>
    /// Kinds of configurable lists whose items can carry an external id.
    /// </summary>
    public enum ListTypes
    {
        Physician = 1,
        InsuranceProvider = 2,
        SleepLab = 3,
        Mask = 4,
        Humidifier = 5,
        Accessories = 6,
        ContactReason = 7,
        ContactType = 8
    }
}
