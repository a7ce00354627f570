/*
 * Copies phone-in compliance readings from an imported PhoneInComplianceDT into the
 * PhoneInComplianceInteractionData object already held in InteractionBase. After copying, Execute
 * validates the result. A failure is tolerated when every failing rule is one of the two checksum
 * rules; those results are logged, but the interaction is kept. Any other failing rule is logged
 * with error details built from the current thread's identity, and an exception is thrown. A null
 * container leaves everything unchanged.
 */
namespace Encore.BL.Entity
{
    using System;
    using Encore.Logger;
    using System.Reflection;
    using Encore.EDI.DataContainers;

    using Encore.DataContainers.Security;
    using EDIT = Encore.EDI.DataContainers.Types.Interaction;
    using Thread = System.Threading.Thread;
    using EDIC = Encore.EDI.DataContainers;
    using DC = Encore.DataContainers;
    using Encore.DI;
    using Encore.BL.Infrastructure;
    using Encore.BL.Validation.Interface;
    using Encore.CoreExceptions;
    using Encore.DataContainers;
    /// <summary>
    /// Phone in Compliance Data Container to Encore Domain Object mapper.
    /// </summary>
    public class MapPhoneInCompliance : IExecute
    {
        #region Private fields
        /// <summary>
        /// Input. When it is null, Execute does nothing.
        /// </summary>
        private EDIT.PhoneInComplianceDT _phoneInComplianceContainer;
        /// <summary>
        /// Must already hold a PhoneInComplianceInteractionData before Execute, because it is cast
        /// and filled in place.
        /// </summary>
        private DC.InteractionData _interactionBase;

        #endregion

        #region Class Constructors        
        /// <summary>
        /// MapPhoneInCompliance
        /// </summary>
        public MapPhoneInCompliance()
        { }
        #endregion

        #region Public Properties

        public InteractionData InteractionBase
        {
            set { _interactionBase = value; }
            get { return _interactionBase; }
        }

        public EDIT.PhoneInComplianceDT PhoneInComplianceContainer
        {
            set { _phoneInComplianceContainer = value; }
            get { return _phoneInComplianceContainer; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Execute
        /// </summary>
        public void Execute()
        {
            try
            {
                if (_phoneInComplianceContainer != null)
                {
                    // The cast keeps the same object, so copied readings remain on InteractionBase
                    // even if validation throws.
                    DC.PhoneInComplianceInteractionData phoneInCompliance = (Encore.DataContainers.PhoneInComplianceInteractionData)_interactionBase;

                    phoneInCompliance.TherapyStartDate = _phoneInComplianceContainer.TherapyStartDate;
                    phoneInCompliance.TotalBlowerHours = _phoneInComplianceContainer.TotalBlowerHours;
                    phoneInCompliance.TotalSessions4Hours = _phoneInComplianceContainer.TotalSessions4Hours;
                    phoneInCompliance.TotalTherapyHours = _phoneInComplianceContainer.TotalTherapyHours;
                    phoneInCompliance.Checksum = _phoneInComplianceContainer.Checksum;
                    // The container's HumidifierSettings feeds the singular HumidifierSetting
                    // property.
                    phoneInCompliance.HumidifierSetting = _phoneInComplianceContainer.HumidifierSettings;
                    /*DQ Report Changes*/
                    phoneInCompliance.TherapyHours7DayAverage = _phoneInComplianceContainer.TherapyHours7DayAverage;
                    // The 30-day average and the session counts are copied like the 7-day average
                    // above.
                    phoneInCompliance.TherapyHours30DayAverage = _phoneInComplianceContainer.TherapyHours30DayAverage;
                    phoneInCompliance.SessionsMoreThan4HoursIn7Days = _phoneInComplianceContainer.SessionsMoreThan4HoursIn7Days;
                    phoneInCompliance.SessionsMoreThan4HoursIn30Days = _phoneInComplianceContainer.SessionsMoreThan4HoursIn30Days;
                    /*DQ Report Changes - END*/

                    Validate(ref phoneInCompliance);

                    _interactionBase = phoneInCompliance;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Rejects the interaction only when some failing rule is not one of the two checksum keys.
        /// For example, results holding only ChecksumOutOfRange are logged and accepted, while
        /// ChecksumInvalid together with any other key causes an exception.
        /// </summary>
        private void Validate(ref DC.PhoneInComplianceInteractionData phonedInCompliance)
        {
            
            // Read before validation and used only to build the error details. The cast throws if
            // the current identity is not an EncoreIdentity.
            EncoreIdentity identity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;            
            bool phoneInComplianceErrorFound = false;
            // The validator is resolved by name from the DI container on every call.
            IPhoneInComplianceValidator validator = (IPhoneInComplianceValidator)DIContext.GetObject("PhoneInComplianceValidator");
            var results = validator.Validate(phonedInCompliance);
            if (!results.IsValid)
            {
                foreach (var result in results)
                {
                    if (result.Key != "PhoneInComplianceVR_ChecksumInvalid" && result.Key != "PhoneInComplianceVR_ChecksumOutOfRange")
                    {
                        phoneInComplianceErrorFound = true;
                    }
                    // Every failing result is logged at debug level, including the tolerated
                    // checksum results.
                    Log.LogDebug(result.Message, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                }
                if (phoneInComplianceErrorFound)
                {
               
                    // The error details are logged before throwing, because the exception itself
                    // carries only the entity ID.
                    Log.LogDebug("Error Mapping Phone in Compliance Interaction - " + ErrorInformation.Get(identity, EntityType.PhoneInCompliance, _phoneInComplianceContainer.EntityId), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                    throw new EncoreException("Phone in Compliance Interaction is invalid. Entity ID : "+_phoneInComplianceContainer.EntityId);
                }
            }            
        }
        #endregion
    }
}
