using System;

namespace Encore.EDI.DataContainers.Types.Reminder
{
    /// <summary>
    /// EDI data container of a patient reminder (treatment objective).
    /// </summary>
    public class ReminderDT
    {
        public string EntityId { get; set; }
        public EDIDataSourceType EDIDataSource { get; set; }
        public string ReminderText { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime DueDate { get; set; }
        public bool Completed { get; set; }
        public DateTime CompletedDate { get; set; }

        /// <summary>
        /// Gets or sets the duration type (value of <c>Encore.DataContainers.Communications.DurationTypes</c>).
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Gets or sets the number of duration units between repetitions.
        /// </summary>
        public int Increment { get; set; }

        public Guid CreatedByGuid { get; set; }
        public bool Deleted { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
