using System;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of a patient contact: reason, type and notes.
    /// </summary>
    public class PatientContactDT : InteractionBaseDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatientContactDT"/> class.
        /// </summary>
        public PatientContactDT()
        {
            InteractionType = InteractionTypes.PatientContact;
            InteractionType2 = Encore.DataContainers.InteractionTypes.PatientTimeline2;
        }

        public string ContactReason { get; set; }
        public Guid ContactReasonGUID { get; set; }
        public string ContactReasonExternalID { get; set; }
        public string ContactType { get; set; }
        public Guid ContactTypeGUID { get; set; }
        public string ContactTypeExternalID { get; set; }
        public string Notes { get; set; }
    }
}
