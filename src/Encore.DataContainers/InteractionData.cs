using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// Base of all patient interactions (prescriptions, contacts, questionnaires, compliance data, ...).
    /// </summary>
    public class InteractionData
    {
        public InteractionData()
        {
            InteractionGUID = Guid.NewGuid();
            InteractionType = InteractionTypes.Default;
        }

        /// <summary>Id of the interaction in the external (EDI) system.</summary>
        public string EntityId { get; set; }

        public int InteractionID { get; set; }

        public Guid InteractionGUID { get; set; }

        public int PatientID { get; set; }

        public DateTime InteractionTime { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public int CreatedByPersonID { get; set; }

        public Guid CreatedByPersonGuid { get; set; }

        public InteractionTypes InteractionType { get; set; }

        public string InteractionTypeDescription
        {
            get { return InteractionType.ToString(); }
        }
    }
}
