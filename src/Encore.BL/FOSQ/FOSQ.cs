using Encore.BL.Infrastructure;
using Encore.BL.Interface.FOSQ;
using Encore.DataContainers;

namespace Encore.BL.FOSQ
{
    /// <summary>
    /// Business object of a Functional Outcomes of Sleep Questionnaire (FOSQ, 30 questions, answers 0 = not done for other reasons, 1..4).
    /// Rules and storage: QuestionnaireBase.
    /// </summary>
    public class FOSQ : QuestionnaireBase<FOSQData>, IFOSQ
    {
        /// <summary>
        /// Number of questions of the questionnaire.
        /// </summary>
        public const int QuestionCount = 30;

        /// <summary>
        /// Highest answer of a question.
        /// </summary>
        public const int MaxAnswer = 4;

        public FOSQ()
            : base(QuestionCount, MaxAnswer)
        {
        }
    }
}
