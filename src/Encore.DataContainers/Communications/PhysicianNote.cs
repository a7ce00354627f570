namespace Encore.DataContainers.Communications
{
    /// <summary>
    /// A note written for or by a physician.
    /// </summary>
    public class PhysicianNote : Note
    {
        public PhysicianNote(int createdBy, NoteType noteType, string noteText, int patientId)
            : base(createdBy, noteType, noteText, patientId)
        {
        }
    }
}
