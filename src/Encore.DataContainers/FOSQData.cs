using System.Collections.Generic;

namespace Encore.DataContainers
{
    /// <summary>
    /// Functional Outcomes of Sleep Questionnaire (FOSQ) interaction.
    /// </summary>
    public class FOSQData : InteractionData
    {
        public FOSQData()
        {
            InteractionType = InteractionTypes.FOSQ;
            Questions = new List<Question>();
        }

        public List<Question> Questions { get; set; }
    }
}
