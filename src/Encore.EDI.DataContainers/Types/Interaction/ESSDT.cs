using System.Collections.Generic;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// Epworth Sleepiness Scale (ESS) questionnaire interaction sent by the external system.
    /// </summary>
    public class ESSDT : InteractionBaseDT
    {
        public ESSDT()
        {
            InteractionType = InteractionTypes.ESSDataCollection;
            InteractionType2 = Encore.DataContainers.InteractionTypes.ESSDataCollection2;
            Questions = new List<ShortFOSQQuestionDT>();
        }

        public List<ShortFOSQQuestionDT> Questions { get; set; }
    }
}
