using System;

namespace Encore.DataContainers.Communications
{
    /// <summary>
    /// Base of the notes written about a patient.
    /// </summary>
    public abstract class Note
    {
        protected Note(int createdBy, NoteType noteType, string noteText, int patientId)
        {
            CreatedBy = createdBy;
            NoteType = noteType;
            NoteText = noteText;
            PatientId = patientId;
        }

        public Guid NoteGuid { get; set; }

        /// <summary>
        /// Id of the note in the external system that sent it.
        /// </summary>
        public string EntityID { get; set; }

        public int PatientId { get; set; }

        /// <summary>
        /// Id of the user who wrote the note.
        /// </summary>
        public int CreatedBy { get; set; }

        public NoteType NoteType { get; set; }

        public string NoteText { get; set; }

        public DateTime DateCreated { get; set; }
    }
}
