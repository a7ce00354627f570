using System;

namespace Encore.EDI.DataContainers.Types.Reminder
{
    /// <summary>
    /// EDI data container of a note on a patient.
    /// </summary>
    public class NoteDT
    {
        public string EntityID { get; set; }
        public Guid NoteGuid { get; set; }
        public Encore.DataContainers.NoteType NoteType { get; set; }
        public string NoteText { get; set; }
        public Guid FromUserGuid { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
