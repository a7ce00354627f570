/*
 * Writes log lines to standard error through one private Write method that every public overload
 * calls with its level. Each line holds the UTC time with milliseconds, the level, the type's full
 * name or a dash, the message and any exception text folded onto the same line. A shared lock
 * keeps the lines of concurrent calls whole.
 */
using System;
using System.Globalization;

namespace Encore.Logger
{
    /// <summary>
    /// Encore's log: every call writes one line (UTC time, level, type, message, exception) to standard error.
    /// </summary>
    public static class Log
    {
        private static readonly object _lock = new object();

        public static void LogError(string message, Type type)
        {
            Write("ERROR", type, message, null);
        }

        public static void LogError(string message, System.Exception exception, Type type)
        {
            Write("ERROR", type, message, exception);
        }

        public static void LogWarn(string message, Type type)
        {
            Write("WARN", type, message, null);
        }

        public static void LogWarn(string message, System.Exception exception, Type type)
        {
            Write("WARN", type, message, exception);
        }

        /// <summary>
        /// Passes no type, so the line shows a dash in the type slot.
        /// </summary>
        public static void LogWarning(string message)
        {
            Write("WARN", null, message, null);
        }

        public static void LogDebug(string message, Type type)
        {
            Write("DEBUG", type, message, null);
        }

        private static void Write(string level, Type type, string message, System.Exception exception)
        {
            // Invariant culture keeps the timestamp's digits and separators the same on any
            // machine.
            string line = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
                + " " + level
                + " " + (type != null ? type.FullName : "-")
                + " " + message;
            // Replacing Environment.NewLine first and then bare newline characters flattens both
            // CRLF and LF text.
            if (exception != null)
            {
                // One line per call: fold the exception text (with stack trace) onto it.
                line += " | " + exception.ToString().Replace(Environment.NewLine, " | ").Replace("\n", " | ");
            }

            lock (_lock)
            {
                Console.Error.WriteLine(line);
            }
        }
    }
}
