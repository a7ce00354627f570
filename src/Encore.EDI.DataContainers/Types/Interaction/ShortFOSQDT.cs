using System.Collections.Generic;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of a short FOSQ (Functional Outcomes of Sleep Questionnaire).
    /// </summary>
    public class ShortFOSQDT : InteractionBaseDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortFOSQDT"/> class with no answers.
        /// </summary>
        public ShortFOSQDT()
        {
            InteractionType = InteractionTypes.ShortFOSQDataCollection;
            InteractionType2 = Encore.DataContainers.InteractionTypes.ShortFOSQDataCollection;
            Questions = new List<ShortFOSQQuestionDT>();
        }

        public List<ShortFOSQQuestionDT> Questions { get; set; }
    }
}
