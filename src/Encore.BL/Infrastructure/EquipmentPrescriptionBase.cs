using System;
using System.Threading;
using Encore.CoreExceptions;
using Encore.DAL.Interface.Interaction;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers.Prescription;
using Encore.DI;

namespace Encore.BL.Infrastructure
{
    /// <summary>
    /// Base of the equipment prescription business objects (mask, humidifier, accessory).
    /// Valid when the prescription has an interaction time, no negative patient id, and names an existing
    /// equipment item (id set) with a description. Saved as an interaction of the patient with its prescription.
    /// </summary>
    /// <typeparam name="T">Type of the prescription.</typeparam>
    public abstract class EquipmentPrescriptionBase<T> : BusinessLogicObject<T> where T : EquipmentPrescriptionData
    {
        /// <summary>
        /// True when the prescription obeys the business rules.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return Data != null
                    && Data.Equipment != null
                    && Data.InteractionTime != DateTime.MinValue
                    && Data.PatientID >= 0
                    && Data.Equipment.ID > 0
                    && !string.IsNullOrWhiteSpace(Data.Equipment.Description);
            }
        }

        /// <summary>
        /// Stores the prescription on behalf of the calling user.
        /// </summary>
        public void Save()
        {
            Save(Thread.CurrentPrincipal.Identity.Name);
        }

        /// <summary>
        /// Stores the prescription on behalf of the given user.
        /// </summary>
        public void Save(string userName)
        {
            if (!IsValid)
            {
                throw new EncoreException("The " + typeof(T).Name + " is invalid and cannot be saved.");
            }
            ((IInteractionDataAccess)DIContext.GetObject("InteractionDataAccess")).InsertInteraction(Data, userName);
            ((IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess")).InsertEquipmentPrescription(Data);
        }
    }
}
