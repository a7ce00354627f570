using System;
using System.Globalization;
using Encore.BL.Validation.Interface;
using Encore.DataContainers;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.BL.Validation
{
    /// <summary>
    /// Validator of compliance data read from a device's VIC (verification of compliance) screen.
    /// Rules (key): DaysMoreThan4Hours in 0..366 (ComplianceVICVR_DaysOutOfRange), StartDateFromDevice set
    /// (ComplianceVICVR_StartDateRequired), ProvidedBy present (ComplianceVICVR_ProvidedByRequired), and the
    /// check code shown by the device equal to the calculated one (ComplianceVICVR_CheckcodeInvalid).
    /// Check code: (DaysMoreThan4Hours * 31 + StartDateFromDevice.DayOfYear * 7 + StartDateFromDevice.Year) % 65536,
    /// written as 4 upper-case hex digits (compared ignoring case and surrounding blanks); it is only checked when
    /// the days are in range and the start date is set.
    /// </summary>
    public class ComplianceVICValidator : IComplianceVICValidator
    {
        /// <summary>
        /// Checks the compliance data and returns the failed rules.
        /// </summary>
        public ValidationResults Validate(ComplianceVICInteractionData target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ValidationResults results = new ValidationResults();
            bool daysInRange = target.DaysMoreThan4Hours >= 0 && target.DaysMoreThan4Hours <= 366;
            bool startDateSet = target.StartDateFromDevice != DateTime.MinValue;

            if (!daysInRange)
            {
                results.AddResult(new ValidationResult("Days with more than 4 hours of therapy must be between 0 and 366.", "ComplianceVICVR_DaysOutOfRange"));
            }
            if (!startDateSet)
            {
                results.AddResult(new ValidationResult("The start date from the device is required.", "ComplianceVICVR_StartDateRequired"));
            }
            if (string.IsNullOrWhiteSpace(target.ProvidedBy))
            {
                results.AddResult(new ValidationResult("The person who provided the compliance data is required.", "ComplianceVICVR_ProvidedByRequired"));
            }
            if (daysInRange && startDateSet)
            {
                string expected = CalculateCheckcode(target.DaysMoreThan4Hours, target.StartDateFromDevice);
                string given = target.Checkcode == null ? string.Empty : target.Checkcode.Trim();
                if (!string.Equals(expected, given, StringComparison.OrdinalIgnoreCase))
                {
                    results.AddResult(new ValidationResult("The check code does not match the compliance data.", "ComplianceVICVR_CheckcodeInvalid"));
                }
            }
            return results;
        }

        /// <summary>
        /// Returns the check code of the given compliance data (formula in the class summary).
        /// </summary>
        public static string CalculateCheckcode(int daysMoreThan4Hours, DateTime startDateFromDevice)
        {
            int code = (daysMoreThan4Hours * 31 + startDateFromDevice.DayOfYear * 7 + startDateFromDevice.Year) % 65536;
            return code.ToString("X4", CultureInfo.InvariantCulture);
        }
    }
}
