using Encore.DataContainers;

namespace Encore.BL.Validation.Interface
{
    /// <summary>
    /// Validator of a patient contact interaction.
    /// </summary>
    public interface IContactValidator : IValidator<ContactData>
    {
    }
}
