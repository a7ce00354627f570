using System;
using Encore.DataContainers;

namespace Encore.BL.Infrastructure
{
    /// <summary>
    /// Rules shared by the equipment prescription business objects (mask, humidifier, accessory).
    /// </summary>
    internal static class PrescriptionRules
    {
        /// <summary>
        /// True when the prescription has an interaction time, no negative patient id, and names an existing
        /// equipment item (id set) with a description.
        /// </summary>
        public static bool IsEquipmentPrescriptionValid(InteractionData data, EquipmentData equipment)
        {
            if (data == null || equipment == null)
            {
                return false;
            }
            if (data.InteractionTime == DateTime.MinValue)
            {
                return false;
            }
            if (data.PatientID < 0)
            {
                return false;
            }
            if (equipment.ID <= 0)
            {
                return false;
            }
            return !string.IsNullOrWhiteSpace(equipment.Description);
        }
    }
}
