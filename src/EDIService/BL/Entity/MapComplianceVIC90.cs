/*
 * Maps a ComplianceVIC90DT container onto the ComplianceVIC90InteractionData already held in
 * InteractionBase, then validates it through a validator resolved from DIContext. The caller sets
 * InteractionBase and ComplianceVIC90Container, calls Execute, and reads the filled object back
 * from InteractionBase. Unlike the plain compliance mapping, any validation failure throws an
 * EncoreException, and several fields are renamed on the way across.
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
    public class MapComplianceVIC90 : IExecute
    {
        /// <summary>
        /// When this is null, Execute leaves InteractionBase untouched.
        /// </summary>
        private ComplianceVIC90DT _complianceVIC90Container;
        /// <summary>
        /// Expected to hold a ComplianceVIC90InteractionData instance that Execute fills in place.
        /// </summary>
        InteractionData _interactionBase;

        public MapComplianceVIC90() { }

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
        /// Set/Get ComplianceVIC90Container
        /// </summary>
        public ComplianceVIC90DT ComplianceVIC90Container
        {
            get
            {
                return this._complianceVIC90Container;
            }
            set
            {
                this._complianceVIC90Container = value;
            }
        }

        /// <summary>
        /// Execute Mapping
        /// </summary>
        public void Execute()
        {
            try
            {
                if (this._complianceVIC90Container != null)
                {
                    // A null InteractionBase leads to a NullReferenceException on the first
                    // assignment, and a different InteractionData subtype causes an
                    // InvalidCastException here.
                    ComplianceVIC90InteractionData ComplianceVIC90 = (ComplianceVIC90InteractionData)this._interactionBase;
                    ComplianceVIC90.AverageCode = this._complianceVIC90Container.AverageCode;
                    ComplianceVIC90.AverageTherapyHoursPerDay = this._complianceVIC90Container.AverageTherapyHoursPerDay;
                    ComplianceVIC90.Best30EndDate = this._complianceVIC90Container.Best30EndDate;
                    ComplianceVIC90.Best30StartDate = this._complianceVIC90Container.Best30StartDate;
                    // The container's Best30CompliantDays becomes the 30-day count, its
                    // CompliantDays the 90-day count, its DaysWithUsage the 90-day usage days, and
                    // its RangeAchieved the NinetyDayRangeAchieved flag, so the names differ on
                    // each side.
                    ComplianceVIC90.CompliantDaysIn30DayPeriod = this._complianceVIC90Container.Best30CompliantDays;
                    ComplianceVIC90.CompliantDaysIn90DayPeriod = this._complianceVIC90Container.CompliantDays;
                    ComplianceVIC90.DaysWithUsageIn90DayPeriod = this._complianceVIC90Container.DaysWithUsage;
                    ComplianceVIC90.EndDate = this._complianceVIC90Container.EndDate;
                    ComplianceVIC90.NinetyDayRangeAchieved = this._complianceVIC90Container.RangeAchieved;
                    ComplianceVIC90.ProvidedBy = this._complianceVIC90Container.ProvidedBy;
                    ComplianceVIC90.RecordedBy = this._complianceVIC90Container.RecordedBy;
                    ComplianceVIC90.StartDate = this._complianceVIC90Container.StartDate;
                    ComplianceVIC90.VIC90Code = this._complianceVIC90Container.VIC90Code;
                    
                    //Validate entity
                    if (!Validate(ref ComplianceVIC90))
                    {
                        // The container's EntityId goes into the message so the rejected record
                        // can be found.
                        throw new EncoreException("Invalid Compliance VIC 90. Entity ID : " + this._complianceVIC90Container.EntityId);
                    }
                   
                    // This is the same object that came from InteractionBase, now filled in, so
                    // callers read the mapped result from that property.
                    this._interactionBase = ComplianceVIC90;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Validate ComplianceVIC90 containers
        /// </summary>
        private bool Validate(ref ComplianceVIC90InteractionData complianceVIC90)
        {
            bool validateResult = false;
            IComplianceVIC90Validator complianceVIC90Validator = (IComplianceVIC90Validator)DIContext.GetObject("ComplianceVIC90Validator");
            // The resolved object is cast to the Enterprise Library generic IValidator for this
            // type, so a registration that does not implement it fails with an
            // InvalidCastException.
            ValidationResults complianceVIC90ValidationResults = ((IValidator<ComplianceVIC90InteractionData>)complianceVIC90Validator).Validate(complianceVIC90);           
            // No failure key is tolerated here; any single broken rule, including one on the code
            // fields, makes Execute throw.
            if (complianceVIC90ValidationResults.IsValid)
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
