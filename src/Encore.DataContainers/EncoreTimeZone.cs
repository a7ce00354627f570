namespace Encore.DataContainers
{
    /// <summary>
    /// Time zone of an office: its id and its offset from UTC in hours.
    /// </summary>
    public class EncoreTimeZone
    {
        public int Id { get; set; }

        public double TimeZoneOffset { get; set; }
    }
}
