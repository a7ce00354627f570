using System;
using Encore.BL.Validation.Interface;
using Encore.DataContainers;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.BL.Validation
{
    /// <summary>
    /// Validator of a patient contact interaction.
    /// Rules (key): contact reason id above 0 (ContactVR_ReasonRequired), contact type id above 0
    /// (ContactVR_TypeRequired), interaction time set (ContactVR_InteractionTimeRequired).
    /// </summary>
    public class ContactValidator : IContactValidator
    {
        /// <summary>
        /// Checks the contact and returns the failed rules.
        /// </summary>
        public ValidationResults Validate(ContactData target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ValidationResults results = new ValidationResults();
            if (target.Reason == null || target.Reason.ID <= 0)
            {
                results.AddResult(new ValidationResult("The contact reason is required.", "ContactVR_ReasonRequired"));
            }
            if (target.Type == null || target.Type.ID <= 0)
            {
                results.AddResult(new ValidationResult("The contact type is required.", "ContactVR_TypeRequired"));
            }
            if (target.InteractionTime == DateTime.MinValue)
            {
                results.AddResult(new ValidationResult("The time of the contact is required.", "ContactVR_InteractionTimeRequired"));
            }
            return results;
        }
    }
}
