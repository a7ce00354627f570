using System;

namespace Encore.CoreExceptions
{
    /// <summary>
    /// Exception raised when Encore's system side (data, configuration, lookups) fails.
    /// </summary>
    public class EncoreSystemException : System.Exception
    {
        public EncoreSystemException()
        {
        }

        public EncoreSystemException(string message)
            : base(message)
        {
        }

        public EncoreSystemException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
