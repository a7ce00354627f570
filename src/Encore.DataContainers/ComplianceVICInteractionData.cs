/*
 * Holds one compliance reading as a patient interaction. Its constructor runs after the base one
 * and overwrites the Default type with ImportPatientVIC.
 */
using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// Compliance data read from a device's verification-of-compliance (VIC) screen.
    /// </summary>
    public class ComplianceVICInteractionData : InteractionData
    {
        public ComplianceVICInteractionData()
        {
            // ComplianceVIC has the same value, 51, as this name.
            InteractionType = InteractionTypes.ImportPatientVIC;
        }

        public int DaysMoreThan4Hours { get; set; }

        public string ProvidedBy { get; set; }

        public string RecordedBy { get; set; }

        public DateTime StartDateFromDevice { get; set; }

        public string Checkcode { get; set; }
    }
}
