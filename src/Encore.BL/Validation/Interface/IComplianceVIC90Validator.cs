using Encore.DataContainers;

namespace Encore.BL.Validation.Interface
{
    /// <summary>
    /// Validator of compliance data read from a device's VIC 90 screen.
    /// </summary>
    public interface IComplianceVIC90Validator : IValidator<ComplianceVIC90InteractionData>
    {
    }
}
