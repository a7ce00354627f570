using Encore.BL.Infrastructure;
using Encore.BL.Interface.ShortFOSQ;
using Encore.DataContainers;

namespace Encore.BL.ShortFOSQ
{
    /// <summary>
    /// Business object of a short Functional Outcomes of Sleep Questionnaire (FOSQ-10, 10 questions, answers 0 = not done for other reasons, 1..4).
    /// Rules and storage: QuestionnaireBase.
    /// </summary>
    public class ShortFOSQ : QuestionnaireBase<ShortFOSQData>, IShortFOSQ
    {
        /// <summary>
        /// Number of questions of the questionnaire.
        /// </summary>
        public const int QuestionCount = 10;

        /// <summary>
        /// Highest answer of a question.
        /// </summary>
        public const int MaxAnswer = 4;

        public ShortFOSQ()
            : base(QuestionCount, MaxAnswer)
        {
        }
    }
}
