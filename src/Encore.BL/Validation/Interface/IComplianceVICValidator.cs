using Encore.DataContainers;

namespace Encore.BL.Validation.Interface
{
    /// <summary>
    /// Validator of compliance data read from a device's VIC screen.
    /// </summary>
    public interface IComplianceVICValidator : IValidator<ComplianceVICInteractionData>
    {
    }
}
