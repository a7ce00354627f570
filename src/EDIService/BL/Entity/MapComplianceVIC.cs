/*
 * Copies compliance fields from a ComplianceVICDT container onto an existing
 * ComplianceVICInteractionData held in InteractionBase, then validates the result through a
 * validator resolved from DIContext. The caller must set both InteractionBase and
 * ComplianceVICContainer before calling Execute, and it reads the mapped object back from
 * InteractionBase afterwards. A failed check throws an EncoreException, except when the only
 * failure is the checkcode rule.
 */
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.CoreExceptions;
using Encore.DI;
using Encore.BL.Infrastructure;
using Encore.BL.Validation.Interface;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Encore.Utilities;
using System;

namespace Encore.BL.Entity
{
    public class MapComplianceVIC : IExecute
    {
        /// <summary>
        /// Source of the mapped values; when it is null, Execute does nothing.
        /// </summary>
        private ComplianceVICDT _complianceVICContainer;
        /// <summary>
        /// Must already hold a ComplianceVICInteractionData instance before Execute runs, because
        /// Execute fills that object in place rather than creating a new one.
        /// </summary>
        InteractionData _interactionBase;

        public MapComplianceVIC() { }

        /// <summary>
        /// Set/Get InteractionBase
        /// </summary>
        public InteractionData InteractionBase
        {
            get
            {
                return this._interactionBase;
            }
            set
            {
                this._interactionBase = value;
            }
        }

        /// <summary>
        /// Set/Get  ComplianceVICContainer
        /// </summary>
        public ComplianceVICDT ComplianceVICContainer
        {
            get
            {
                return this._complianceVICContainer;
            }
            set
            {
                this._complianceVICContainer = value;
            }
        }

        /// <summary>
        /// Execute Mapping
        /// </summary>
        public void Execute()
        {
            try
            {
                // A null container skips mapping and validation, so InteractionBase keeps whatever
                // the caller gave it.
                if (this._complianceVICContainer != null)
                {
                    // If InteractionBase is null, the cast yields null and the next assignment
                    // throws a NullReferenceException; if it holds another InteractionData
                    // subtype, the cast throws an InvalidCastException.
                    ComplianceVICInteractionData ComplianceVIC = (ComplianceVICInteractionData)this._interactionBase;
                    ComplianceVIC.DaysMoreThan4Hours = this._complianceVICContainer.DaysMoreThan4Hours;
                    ComplianceVIC.ProvidedBy = this._complianceVICContainer.ProvidedBy;
                    ComplianceVIC.RecordedBy = this._complianceVICContainer.RecordedBy;
                    ComplianceVIC.StartDateFromDevice = this._complianceVICContainer.StartDateFromDevice;
                    ComplianceVIC.Checkcode = this._complianceVICContainer.Checkcode;
                    // Validate entity
                    // Accept compliance where checkcode does not validation
                    if (!Validate(ref ComplianceVIC))
                    {
                        // The entity ID is added to the message so the rejected container can be
                        // traced.
                        throw new EncoreException("Invalid Compliance VIC. Entity ID : " + this._complianceVICContainer.EntityId);
                    }
                    this._interactionBase = ComplianceVIC;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Validate ComplianceVIC containers
        /// </summary>
        private bool Validate(ref ComplianceVICInteractionData complianceVIC)
        {
            bool validateResult = false;
            IComplianceVICValidator complianceVICValidator = (IComplianceVICValidator)DIContext.GetObject("ComplianceVICValidator");
            // The validator object is cast to the generic Enterprise Library IValidator for this
            // data type to run the rules.
            ValidationResults complianceVICValidationResults = ((IValidator<ComplianceVICInteractionData>)complianceVICValidator).Validate(complianceVIC);

            if (complianceVICValidationResults.IsValid)
            {
                validateResult = true;
            }
            else if (complianceVICValidationResults.Count() == 1 && complianceVICValidationResults.ElementAt(0).Key == "ComplianceVICVR_CheckcodeInvalid")
            {
                validateResult = true;
            }
            else
            {
                validateResult = false;
            }

            return validateResult;
        }
    }
}
