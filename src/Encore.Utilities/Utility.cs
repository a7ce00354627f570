using System;
using System.Globalization;

namespace Encore.Utilities
{
    /// <summary>
    /// Small helpers shared by the mappers: time zone conversion and number checks.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Converts a local time of a zone that is timeZoneOffsetHours from UTC into UTC.
        /// </summary>
        public static DateTime ToUTCTime(DateTime time, double timeZoneOffsetHours)
        {
            // The range check is done in double ticks so it runs before AddHours, which would
            // throw ArgumentOutOfRangeException past the calendar. At offset -5, 10:00 local gives
            // 15:00 UTC.
            double ticks = time.Ticks - timeZoneOffsetHours * TimeSpan.TicksPerHour;
            if (ticks <= DateTime.MinValue.Ticks)
            {
                // An unset (minimum) time stays unset rather than falling off the calendar.
                return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
            }
            if (ticks >= DateTime.MaxValue.Ticks)
            {
                return DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);
            }

            // The Kind of the input is ignored, and the result is always marked Utc.
            return DateTime.SpecifyKind(time.AddHours(-timeZoneOffsetHours), DateTimeKind.Utc);
        }

        /// <summary>
        /// True when the value parses as a decimal number (invariant culture).
        /// </summary>
        public static bool IsNumeric(string value)
        {
            decimal result;
            // NumberStyles.Number allows a sign, a decimal point and thousands separators, but no
            // exponent. So "1,000.5" gives true, while "1e3" and null give false.
            return value != null && decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }
    }
}
