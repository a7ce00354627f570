using System;
using Encore.BL.Infrastructure;
using Encore.BL.Interface.ShortFOSQ;
using Encore.DataContainers;

namespace Encore.BL.ShortFOSQ
{
    /// <summary>
    /// Business object of a short Functional Outcomes of Sleep Questionnaire (FOSQ-10, 10 questions, answers 0 = not done for other reasons, 1..4).
    /// Valid when it has at least one question, every question number lies in 1..10, every answer in 0..4,
    /// and no question is answered twice.
    /// </summary>
    public class ShortFOSQ : BusinessLogicObject<ShortFOSQData>, IShortFOSQ
    {
        /// <summary>
        /// Number of questions of the questionnaire.
        /// </summary>
        public const int QuestionCount = 10;

        /// <summary>
        /// Highest answer of a question.
        /// </summary>
        public const int MaxAnswer = 4;

        /// <summary>
        /// True when the questionnaire's answers obey the business rules.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return Data != null && QuestionnaireRules.AreAnswersValid(Data.Questions, QuestionCount, MaxAnswer);
            }
        }

        /// <summary>
        /// Stores the questionnaire.
        /// </summary>
        public void Save()
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>
        /// Stores the questionnaire on behalf of the given user.
        /// </summary>
        public void Save(string userName)
        {
            throw new NotImplementedException("#7");
        }
    }
}
