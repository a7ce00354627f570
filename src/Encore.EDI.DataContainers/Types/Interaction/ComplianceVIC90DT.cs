using System;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of a 90-day compliance VIC read from a device.
    /// </summary>
    public class ComplianceVIC90DT : InteractionBaseDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplianceVIC90DT"/> class.
        /// </summary>
        public ComplianceVIC90DT()
        {
            InteractionType2 = Encore.DataContainers.InteractionTypes.ComplianceVIC90;
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime Best30StartDate { get; set; }
        public DateTime Best30EndDate { get; set; }
        public int Best30CompliantDays { get; set; }
        public int CompliantDays { get; set; }
        public int DaysWithUsage { get; set; }
        public bool RangeAchieved { get; set; }
        public double AverageTherapyHoursPerDay { get; set; }
        public string AverageCode { get; set; }
        public string VIC90Code { get; set; }
        public string ProvidedBy { get; set; }
        public string RecordedBy { get; set; }
    }
}
