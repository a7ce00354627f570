// Stand-in for Microsoft Enterprise Library Validation (not served by any registry): only what this project calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    /// <summary>
    /// The failed rules of one validation; valid when there are none.
    /// </summary>
    public class ValidationResults : IEnumerable<ValidationResult>
    {
        private readonly List<ValidationResult> _results = new List<ValidationResult>();

        public bool IsValid
        {
            get { return _results.Count == 0; }
        }

        public void AddResult(ValidationResult validationResult)
        {
            if (validationResult == null)
            {
                throw new ArgumentNullException("validationResult");
            }

            _results.Add(validationResult);
        }

        /// <summary>
        /// Count is a method here; in Enterprise Library it is a property.
        /// </summary>
        public int Count()
        {
            return _results.Count;
        }

        public ValidationResult ElementAt(int index)
        {
            return _results[index];
        }

        public IEnumerator<ValidationResult> GetEnumerator()
        {
            return _results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
