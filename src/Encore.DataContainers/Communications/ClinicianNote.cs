namespace Encore.DataContainers.Communications
{
    /// <summary>
    /// A note written by a clinician.
    /// </summary>
    public class ClinicianNote : Note
    {
        public ClinicianNote(int createdBy, NoteType noteType, string noteText, int patientId)
            : base(createdBy, noteType, noteText, patientId)
        {
        }
    }
}
