using Encore.DataContainers.Communications;

namespace Encore.BL.Validation.Interface
{
    /// <summary>
    /// Validator of a note about a patient.
    /// </summary>
    public interface INoteValidator : IValidator<Note>
    {
    }
}
