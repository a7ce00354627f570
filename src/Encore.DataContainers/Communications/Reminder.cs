using System;
using Encore.DataContainers.People;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Encore.DataContainers.Communications
{
    /// <summary>
    /// A reminder (treatment objective) attached to a patient.
    /// </summary>
    public class Reminder
    {
        public Reminder()
        {
            Patient = new Patient(new Person());
        }

        public Guid ReminderGUID { get; set; }

        /// <summary>
        /// Id of the reminder in the external system that sent it.
        /// </summary>
        public string EntityId { get; set; }

        public Patient Patient { get; set; }

        public string ReminderText { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime DueDate { get; set; }

        public bool Completed { get; set; }

        public DateTime CompletedDate { get; set; }

        public DurationTypes DurationType { get; set; }

        public short Increment { get; set; }

        public int CreatedById { get; set; }

        public bool Deleted { get; set; }

        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// Checks that the reminder has a text and a due date.
        /// </summary>
        /// <returns>One result per broken rule; empty when valid.</returns>
        public ValidationResults Validate()
        {
            ValidationResults results = new ValidationResults();

            if (string.IsNullOrWhiteSpace(ReminderText))
            {
                results.AddResult(new ValidationResult("Reminder text is required.", "ReminderVR_TextRequired"));
            }

            if (DueDate == DateTime.MinValue)
            {
                results.AddResult(new ValidationResult("Reminder due date is required.", "ReminderVR_DueDateRequired"));
            }

            return results;
        }
    }
}
