using System;
using Encore.BL.Validation.Interface;
using Encore.DataContainers;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.BL.Validation
{
    /// <summary>
    /// Validator of compliance data phoned in by a patient.
    /// Rules (key): TotalBlowerHours, TotalTherapyHours, TotalSessions4Hours and the session counts not negative
    /// (PhoneInComplianceVR_CountNegative); SessionsMoreThan4HoursIn7Days at most 7 and SessionsMoreThan4HoursIn30Days
    /// at most 30 (PhoneInComplianceVR_SessionsOutOfRange); TotalTherapyHours not above TotalBlowerHours
    /// (PhoneInComplianceVR_TherapyHoursExceedBlowerHours); 7- and 30-day averages in 0..24
    /// (PhoneInComplianceVR_AverageOutOfRange); Checksum in 0..9999 (PhoneInComplianceVR_ChecksumOutOfRange) and equal to
    /// (TotalBlowerHours + TotalTherapyHours + TotalSessions4Hours) % 10000 (PhoneInComplianceVR_ChecksumInvalid).
    /// </summary>
    public class PhoneInComplianceValidator : IPhoneInComplianceValidator
    {
        /// <summary>
        /// Checks the compliance data and returns the failed rules.
        /// </summary>
        public ValidationResults Validate(PhoneInComplianceInteractionData target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ValidationResults results = new ValidationResults();
            CheckNotNegative(results, target.TotalBlowerHours, "Total blower hours");
            CheckNotNegative(results, target.TotalTherapyHours, "Total therapy hours");
            CheckNotNegative(results, target.TotalSessions4Hours, "Total sessions of more than 4 hours");
            CheckNotNegative(results, target.SessionsMoreThan4HoursIn7Days, "Sessions of more than 4 hours in 7 days");
            CheckNotNegative(results, target.SessionsMoreThan4HoursIn30Days, "Sessions of more than 4 hours in 30 days");

            if (target.SessionsMoreThan4HoursIn7Days > 7 || target.SessionsMoreThan4HoursIn30Days > 30)
            {
                results.AddResult(new ValidationResult("Sessions of more than 4 hours cannot exceed the days of the period.", "PhoneInComplianceVR_SessionsOutOfRange"));
            }
            if (target.TotalTherapyHours > target.TotalBlowerHours)
            {
                results.AddResult(new ValidationResult("Total therapy hours cannot exceed total blower hours.", "PhoneInComplianceVR_TherapyHoursExceedBlowerHours"));
            }
            if (target.TherapyHours7DayAverage < 0 || target.TherapyHours7DayAverage > 24
                || target.TherapyHours30DayAverage < 0 || target.TherapyHours30DayAverage > 24)
            {
                results.AddResult(new ValidationResult("Average therapy hours per day must be between 0 and 24.", "PhoneInComplianceVR_AverageOutOfRange"));
            }
            if (target.Checksum < 0 || target.Checksum > 9999)
            {
                results.AddResult(new ValidationResult("The checksum must be between 0 and 9999.", "PhoneInComplianceVR_ChecksumOutOfRange"));
            }
            else if (target.Checksum != CalculateChecksum(target.TotalBlowerHours, target.TotalTherapyHours, target.TotalSessions4Hours))
            {
                results.AddResult(new ValidationResult("The checksum does not match the compliance data.", "PhoneInComplianceVR_ChecksumInvalid"));
            }
            return results;
        }

        /// <summary>
        /// Returns the checksum of the given compliance data (formula in the class summary).
        /// </summary>
        public static int CalculateChecksum(int totalBlowerHours, int totalTherapyHours, int totalSessions4Hours)
        {
            long sum = (long)totalBlowerHours + totalTherapyHours + totalSessions4Hours;
            return (int)(((sum % 10000) + 10000) % 10000);
        }

        private static void CheckNotNegative(ValidationResults results, int value, string name)
        {
            if (value < 0)
            {
                results.AddResult(new ValidationResult(name + " cannot be negative.", "PhoneInComplianceVR_CountNegative"));
            }
        }
    }
}
