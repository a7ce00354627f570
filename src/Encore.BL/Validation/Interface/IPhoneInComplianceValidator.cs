using Encore.DataContainers;

namespace Encore.BL.Validation.Interface
{
    /// <summary>
    /// Validator of compliance data phoned in by a patient.
    /// </summary>
    public interface IPhoneInComplianceValidator : IValidator<PhoneInComplianceInteractionData>
    {
    }
}
