using Encore.DataContainers.Prescription;

namespace Encore.BL.Interface.Prescription
{
    /// <summary>
    /// Business object of a patient's device prescription.
    /// </summary>
    public interface IDeviceRxBO
    {
        /// <summary>
        /// The prescription the business object works on.
        /// </summary>
        DeviceRxData Data { get; set; }

        /// <summary>
        /// True when the prescription obeys the business rules.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Stores the prescription on behalf of the given user, prescribed by the given person.
        /// </summary>
        void Save(string userName, int prescribedById);

        /// <summary>
        /// Returns the checksum over the prescription's device and settings.
        /// </summary>
        string CalculateChecksum();
    }
}
