using System;
using Encore.BL.Infrastructure;
using Encore.BL.Interface.Prescription;
using Encore.DataContainers.Prescription;

namespace Encore.BL.Prescription
{
    /// <summary>
    /// Business object of a patient's humidifier prescription.
    /// Valid when the prescription has an interaction time, no negative patient id, and names an existing
    /// equipment item (id set) with a description.
    /// </summary>
    public class HumidifierPrescription : BusinessLogicObject<HumidifierPrescriptionData>, IHumidifierPrescription
    {
        /// <summary>
        /// True when the prescription obeys the business rules.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return Data != null && PrescriptionRules.IsEquipmentPrescriptionValid(Data, Data.Equipment);
            }
        }

        /// <summary>
        /// Stores the prescription.
        /// </summary>
        public void Save()
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Stores the prescription on behalf of the given user.
        /// </summary>
        public void Save(string userName)
        {
            throw new NotImplementedException("#7");
        }
    }
}
