/*
 * Holds one 90-day compliance reading as a patient interaction. The base constructor assigns a new
 * GUID and the Default type first, then the constructor here replaces the type, so every new
 * instance starts as ImportPatientVIC90.
 */
using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// Compliance data read from a device's 90-day verification-of-compliance (VIC 90) screen.
    /// </summary>
    public class ComplianceVIC90InteractionData : InteractionData
    {
        public ComplianceVIC90InteractionData()
        {
            // ImportPatientVIC90 and ComplianceVIC90 share the value 52, so checks written against
            // either name match instances built here.
            InteractionType = InteractionTypes.ImportPatientVIC90;
        }

        public string AverageCode { get; set; }

        public double AverageTherapyHoursPerDay { get; set; }

        public DateTime Best30StartDate { get; set; }

        public DateTime Best30EndDate { get; set; }

        public int CompliantDaysIn30DayPeriod { get; set; }

        public int CompliantDaysIn90DayPeriod { get; set; }

        public int DaysWithUsageIn90DayPeriod { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool NinetyDayRangeAchieved { get; set; }

        public string ProvidedBy { get; set; }

        public string RecordedBy { get; set; }

        public string VIC90Code { get; set; }
    }
}
