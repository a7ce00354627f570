namespace Encore.DataContainers.Communications
{
    /// <summary>
    /// Unit of a reminder's repeat increment.
    /// </summary>
    public enum DurationTypes
    {
        None = 0,
        Days = 1,
        Weeks = 2,
        Months = 3,
        Years = 4
    }
}
