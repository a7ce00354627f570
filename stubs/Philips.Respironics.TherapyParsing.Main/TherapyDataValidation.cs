// Stand-in for the Philips Respironics therapy parsing library (a library of another product, not served by any
// registry): only what this project calls.
using System;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Philips.Respironics.TherapyDataContainers.PTD;

namespace Philips.Respironics.TherapyParsing.Main
{
    /// <summary>
    /// Checks that decoded therapy device data is complete enough to be stored.
    /// </summary>
    public static class TherapyDataValidation
    {
        /// <summary>
        /// Serial and model number present, at least one session, no negative duration, no session starting in the future.
        /// </summary>
        public static ValidationResults ValidateTherapyDeviceData(PatientTherapyDeviceData ptd)
        {
            ValidationResults results = new ValidationResults();
            if (ptd == null)
            {
                results.AddResult(new ValidationResult("No therapy device data.", "PTD_Missing"));
                return results;
            }

            if (string.IsNullOrWhiteSpace(ptd.SerialNumber))
            {
                results.AddResult(new ValidationResult("Device serial number is missing.", "PTD_SerialNumberMissing"));
            }

            if (string.IsNullOrWhiteSpace(ptd.ModelNumber))
            {
                results.AddResult(new ValidationResult("Device model number is missing.", "PTD_ModelNumberMissing"));
            }

            if (ptd.Sessions == null || ptd.Sessions.Count == 0)
            {
                results.AddResult(new ValidationResult("Therapy data holds no session.", "PTD_NoSessions"));
                return results;
            }

            DateTime now = DateTime.UtcNow;
            for (int i = 0; i < ptd.Sessions.Count; i++)
            {
                TherapySession session = ptd.Sessions[i];
                if (session.DurationMinutes < 0)
                {
                    results.AddResult(new ValidationResult("Session " + i + " has a negative duration.", "PTD_SessionDurationNegative"));
                }

                if (session.StartTime > now)
                {
                    results.AddResult(new ValidationResult("Session " + i + " starts in the future.", "PTD_SessionInFuture"));
                }
            }

            return results;
        }
    }
}
