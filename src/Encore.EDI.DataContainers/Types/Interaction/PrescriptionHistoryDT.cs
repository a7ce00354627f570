using System;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// One history record of a device prescription: when, what happened and by whom.
    /// </summary>
    public class PrescriptionHistoryDT
    {
        public DateTime HistoryDate { get; set; }

        /// <summary>
        /// Gets or sets what happened (value of <c>Encore.DataContainers.Prescription.PrescriptionTypes</c>).
        /// </summary>
        public int PrescriptionType { get; set; }

        public string PerformedBy { get; set; }
    }
}
