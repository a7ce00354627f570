using Encore.DataContainers;

namespace Encore.BL.Interface.Prescription
{
    /// <summary>
    /// Business object of an equipment item (mask, humidifier, accessory) of a company.
    /// </summary>
    public interface IEquipment
    {
        /// <summary>
        /// The equipment item the business object works on.
        /// </summary>
        EquipmentData Data { get; set; }

        /// <summary>
        /// True when the equipment item obeys the business rules.
        /// </summary>
        bool IsValid { get; }
    }
}
