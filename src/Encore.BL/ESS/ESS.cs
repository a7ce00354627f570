using System;
using Encore.BL.Infrastructure;
using Encore.BL.Interface.ESS;
using Encore.DataContainers;

namespace Encore.BL.ESS
{
    /// <summary>
    /// Business object of an Epworth Sleepiness Scale questionnaire (8 situations, answers 0 = would never doze .. 3 = high chance of dozing).
    /// Valid when it has at least one question, every question number lies in 1..8, every answer in 0..3,
    /// and no question is answered twice.
    /// </summary>
    public class ESS : BusinessLogicObject<ESSData>, IESS
    {
        /// <summary>
        /// Number of questions of the questionnaire.
        /// </summary>
        public const int QuestionCount = 8;

        /// <summary>
        /// Highest answer of a question.
        /// </summary>
        public const int MaxAnswer = 3;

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
