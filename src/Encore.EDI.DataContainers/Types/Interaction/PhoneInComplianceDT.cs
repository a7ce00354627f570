using System;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of compliance data phoned in from a device display.
    /// </summary>
    public class PhoneInComplianceDT : InteractionBaseDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneInComplianceDT"/> class.
        /// </summary>
        public PhoneInComplianceDT()
        {
            InteractionType = InteractionTypes.PhoneInCompliance;
            InteractionType2 = Encore.DataContainers.InteractionTypes.PhoneInCompliance;
        }

        public DateTime TherapyStartDate { get; set; }
        public int TotalBlowerHours { get; set; }
        public int TotalSessions4Hours { get; set; }
        public int TotalTherapyHours { get; set; }
        public int Checksum { get; set; }
        public int HumidifierSettings { get; set; }
        public double TherapyHours7DayAverage { get; set; }
        public double TherapyHours30DayAverage { get; set; }
        public int SessionsMoreThan4HoursIn7Days { get; set; }
        public int SessionsMoreThan4HoursIn30Days { get; set; }
    }
}
