using System.Collections.Generic;

namespace Encore.DataContainers
{
    /// <summary>
    /// Short Functional Outcomes of Sleep Questionnaire (FOSQ-10) interaction.
    /// </summary>
    public class ShortFOSQData : InteractionData
    {
        public ShortFOSQData()
        {
            InteractionType = InteractionTypes.ShortFOSQ;
            Questions = new List<Question>();
        }

        public List<Question> Questions { get; set; }
    }
}
