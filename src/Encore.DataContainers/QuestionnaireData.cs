using System.Collections.Generic;

namespace Encore.DataContainers
{
    /// <summary>
    /// Base of the questionnaire interactions (FOSQ, short FOSQ, ESS): the answered questions.
    /// </summary>
    public abstract class QuestionnaireData : InteractionData
    {
        protected QuestionnaireData(InteractionTypes interactionType)
        {
            InteractionType = interactionType;
            Questions = new List<Question>();
        }

        public List<Question> Questions { get; set; }
    }
}
