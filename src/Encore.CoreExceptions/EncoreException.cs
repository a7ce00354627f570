using System;

namespace Encore.CoreExceptions
{
    /// <summary>
    /// Exception raised by Encore's business logic when an operation cannot go on.
    /// </summary>
    public class EncoreException : System.Exception
    {
        public EncoreException()
        {
        }

        public EncoreException(string message)
            : base(message)
        {
        }

        public EncoreException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
