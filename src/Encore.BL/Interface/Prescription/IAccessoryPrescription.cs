using Encore.DataContainers.Prescription;

namespace Encore.BL.Interface.Prescription
{
    /// <summary>
    /// Business object of a patient's accessory prescription.
    /// </summary>
    public interface IAccessoryPrescription
    {
        /// <summary>
        /// The prescription the business object works on.
        /// </summary>
        AccessoryPrescriptionData Data { get; set; }

        /// <summary>
        /// True when the prescription obeys the business rules.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Stores the prescription.
        /// </summary>
        void Save();

        /// <summary>
        /// Stores the prescription on behalf of the given user.
        /// </summary>
        void Save(string userName);
    }
}
