using System.Collections.Generic;
using Encore.DataContainers;

namespace Encore.BL.Infrastructure
{
    /// <summary>
    /// Rules shared by the questionnaire business objects (FOSQ, short FOSQ, ESS).
    /// </summary>
    internal static class QuestionnaireRules
    {
        /// <summary>
        /// True when the questionnaire has at least one question, every question number lies in 1..questionCount,
        /// every answer lies in 0..maxAnswer and no question is answered twice.
        /// </summary>
        public static bool AreAnswersValid(List<Question> questions, int questionCount, int maxAnswer)
        {
            if (questions == null || questions.Count == 0)
            {
                return false;
            }

            HashSet<int> answered = new HashSet<int>();
            foreach (Question question in questions)
            {
                if (question == null)
                {
                    return false;
                }
                if (question.QuestionNumber < 1 || question.QuestionNumber > questionCount)
                {
                    return false;
                }
                if (question.Answer < 0 || question.Answer > maxAnswer)
                {
                    return false;
                }
                if (!answered.Add(question.QuestionNumber))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
