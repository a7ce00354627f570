/*
 * Checks VIC 90 compliance data rule by rule and collects every failure in one ValidationResults
 * instead of stopping at the first, so an empty result means the data passed. Each failure carries
 * a message and a key. Several rules share the DatesOutOfOrder or DaysOutOfRange key, so the same
 * key can appear more than once.
 */
using System;
using Encore.BL.Validation.Interface;
using Encore.DataContainers;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.BL.Validation
{
    /// <summary>
    /// Validator of compliance data read from a device's VIC 90 (90-day verification of compliance) screen.
    /// Rules (key): StartDate and EndDate set (ComplianceVIC90VR_DateRequired); StartDate not after EndDate and
    /// Best30StartDate not after Best30EndDate (ComplianceVIC90VR_DatesOutOfOrder); CompliantDaysIn90DayPeriod and
    /// DaysWithUsageIn90DayPeriod in 0..90, CompliantDaysIn30DayPeriod in 0..30 (ComplianceVIC90VR_DaysOutOfRange);
    /// AverageTherapyHoursPerDay in 0..24 (ComplianceVIC90VR_AverageHoursOutOfRange); VIC90Code and AverageCode
    /// present (ComplianceVIC90VR_CodeRequired).
    /// </summary>
    public class ComplianceVIC90Validator : IComplianceVIC90Validator
    {
        /// <summary>
        /// Checks the compliance data and returns the failed rules.
        /// </summary>
        public ValidationResults Validate(ComplianceVIC90InteractionData target)
        {
            // A null target throws instead of returning a failed result.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ValidationResults results = new ValidationResults();
            // DateTime.MinValue means the date is unset. The order check runs only when both dates
            // are set, so a missing date yields DateRequired alone, not also DatesOutOfOrder.
            if (target.StartDate == DateTime.MinValue || target.EndDate == DateTime.MinValue)
            {
                results.AddResult(new ValidationResult("The start and end date of the 90-day period are required.", "ComplianceVIC90VR_DateRequired"));
            }
            else if (target.StartDate > target.EndDate)
            {
                results.AddResult(new ValidationResult("The start date of the 90-day period is after its end date.", "ComplianceVIC90VR_DatesOutOfOrder"));
            }
            // The best 30-day dates are not required: both left at MinValue pass, and only a start
            // later than the end fails, e.g. a start one day after the end.
            if (target.Best30StartDate > target.Best30EndDate)
            {
                results.AddResult(new ValidationResult("The start date of the best 30-day period is after its end date.", "ComplianceVIC90VR_DatesOutOfOrder"));
            }
            // Bounds are inclusive: 0 and 90 pass, while -1 or 91 fails.
            if (target.CompliantDaysIn90DayPeriod < 0 || target.CompliantDaysIn90DayPeriod > 90)
            {
                results.AddResult(new ValidationResult("Compliant days in the 90-day period must be between 0 and 90.", "ComplianceVIC90VR_DaysOutOfRange"));
            }
            if (target.DaysWithUsageIn90DayPeriod < 0 || target.DaysWithUsageIn90DayPeriod > 90)
            {
                results.AddResult(new ValidationResult("Days with usage in the 90-day period must be between 0 and 90.", "ComplianceVIC90VR_DaysOutOfRange"));
            }
            if (target.CompliantDaysIn30DayPeriod < 0 || target.CompliantDaysIn30DayPeriod > 30)
            {
                results.AddResult(new ValidationResult("Compliant days in the best 30-day period must be between 0 and 30.", "ComplianceVIC90VR_DaysOutOfRange"));
            }
            // Inclusive as well, so 24 passes and any value above 24 fails.
            if (target.AverageTherapyHoursPerDay < 0 || target.AverageTherapyHoursPerDay > 24)
            {
                results.AddResult(new ValidationResult("Average therapy hours per day must be between 0 and 24.", "ComplianceVIC90VR_AverageHoursOutOfRange"));
            }
            // Whitespace-only codes count as missing. Both codes share one result, so its message
            // does not say which code failed.
            if (string.IsNullOrWhiteSpace(target.VIC90Code) || string.IsNullOrWhiteSpace(target.AverageCode))
            {
                results.AddResult(new ValidationResult("The VIC 90 code and the average code are required.", "ComplianceVIC90VR_CodeRequired"));
            }
            return results;
        }
    }
}
