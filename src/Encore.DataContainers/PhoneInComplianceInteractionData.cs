/*
 * Holds one phoned-in compliance summary as a patient interaction. The constructor here runs after
 * the base one, which sets a new GUID and the Default type, and then switches the type to
 * ImportPatientPhoneIn, value 50, shared with PhoneInCompliance.
 */
using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// Compliance summary phoned in by a patient.
    /// </summary>
    public class PhoneInComplianceInteractionData : InteractionData
    {
        public PhoneInComplianceInteractionData()
        {
            InteractionType = InteractionTypes.ImportPatientPhoneIn;
        }

        public DateTime TherapyStartDate { get; set; }

        public int TotalBlowerHours { get; set; }

        public int TotalSessions4Hours { get; set; }

        public int TotalTherapyHours { get; set; }

        /// <summary>
        /// Stored as given; nothing here computes it or checks it against the other fields.
        /// </summary>
        public int Checksum { get; set; }

        public int HumidifierSetting { get; set; }

        public double TherapyHours7DayAverage { get; set; }

        public double TherapyHours30DayAverage { get; set; }

        public int SessionsMoreThan4HoursIn7Days { get; set; }

        public int SessionsMoreThan4HoursIn30Days { get; set; }
    }
}
