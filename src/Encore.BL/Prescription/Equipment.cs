using Encore.BL.Infrastructure;
using Encore.BL.Interface.Prescription;
using Encore.DataContainers;

namespace Encore.BL.Prescription
{
    /// <summary>
    /// Business object of an equipment item (mask, humidifier, accessory) of a company.
    /// Valid when the item has a description and a type other than None.
    /// </summary>
    public class Equipment : BusinessLogicObject<EquipmentData>, IEquipment
    {
        /// <summary>
        /// Creates the business object with an empty item (type None) until Data is set.
        /// </summary>
        public Equipment()
        {
            Data = new EquipmentData(EquipmentType.None);
        }

        /// <summary>
        /// True when the equipment item obeys the business rules.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return Data != null
                    && !string.IsNullOrWhiteSpace(Data.Description)
                    && Data.Type != EquipmentType.None;
            }
        }
    }
}
