using System.Collections.Generic;

namespace Encore.DataContainers
{
    /// <summary>
    /// Epworth Sleepiness Scale (ESS) questionnaire interaction.
    /// </summary>
    public class ESSData : InteractionData
    {
        public ESSData()
        {
            InteractionType = InteractionTypes.ESS;
            Questions = new List<Question>();
        }

        public List<Question> Questions { get; set; }
    }
}
