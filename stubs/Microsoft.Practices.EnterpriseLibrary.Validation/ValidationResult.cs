// Stand-in for Microsoft Enterprise Library Validation (not served by any registry): only what this project calls.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    /// <summary>
    /// One failed validation rule: a readable message and the key that names the rule.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(string message, string key)
        {
            Message = message;
            Key = key;
        }

        public string Message { get; private set; }

        public string Key { get; private set; }
    }
}
