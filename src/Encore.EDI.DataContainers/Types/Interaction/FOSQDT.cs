using System.Collections.Generic;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// Functional Outcomes of Sleep Questionnaire (FOSQ) interaction sent by the external system.
    /// </summary>
    public class FOSQDT : InteractionBaseDT
    {
        public FOSQDT()
        {
            InteractionType = InteractionTypes.FOSQDataCollection;
            InteractionType2 = Encore.DataContainers.InteractionTypes.FOSQDataCollection2;
            Questions = new List<ShortFOSQQuestionDT>();
        }

        public List<ShortFOSQQuestionDT> Questions { get; set; }
    }
}
