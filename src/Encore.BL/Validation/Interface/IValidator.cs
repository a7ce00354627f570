using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.BL.Validation.Interface
{
    /// <summary>
    /// Checks an object against business rules; each failed rule is one result with a message and a key.
    /// </summary>
    /// <typeparam name="T">Type of the object checked.</typeparam>
    public interface IValidator<T>
    {
        /// <summary>
        /// Checks the object and returns the failed rules (valid when there are none).
        /// </summary>
        ValidationResults Validate(T target);
    }
}
