using System;
using Encore.BL.Validation.Interface;
using Encore.DataContainers.Communications;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.BL.Validation
{
    /// <summary>
    /// Validator of a note about a patient.
    /// Rules (key): text present (NoteVR_TextRequired), writer's id above 0 (NoteVR_CreatedByRequired),
    /// creation date set (NoteVR_DateCreatedRequired).
    /// </summary>
    public class NoteValidator : INoteValidator
    {
        /// <summary>
        /// Checks the note and returns the failed rules.
        /// </summary>
        public ValidationResults Validate(Note target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ValidationResults results = new ValidationResults();
            if (string.IsNullOrWhiteSpace(target.NoteText))
            {
                results.AddResult(new ValidationResult("The note text is required.", "NoteVR_TextRequired"));
            }
            if (target.CreatedBy <= 0)
            {
                results.AddResult(new ValidationResult("The user who wrote the note is required.", "NoteVR_CreatedByRequired"));
            }
            if (target.DateCreated == DateTime.MinValue)
            {
                results.AddResult(new ValidationResult("The creation date of the note is required.", "NoteVR_DateCreatedRequired"));
            }
            return results;
        }
    }
}
