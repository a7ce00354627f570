using System;

namespace Encore.Exception
{
    /// <summary>
    /// Exception raised at Encore's service boundary (data received from an outside system is not usable).
    /// </summary>
    public class EncoreNetException : System.Exception
    {
        public EncoreNetException()
        {
        }

        public EncoreNetException(string message)
            : base(message)
        {
        }

        public EncoreNetException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
