using System;

namespace Encore.EDI.DataContainers.Types.Reminder
{
    /// <summary>
    /// EDI data container linking an interaction to the reminder it fulfils.
    /// </summary>
    public class ReminderInteractionDT
    {
        public Guid InteractionGuid { get; set; }
        public Guid ReminderGuid { get; set; }
        public Guid CreatedBy { get; set; }
    }
}
