using Encore.BL.Infrastructure;
using Encore.BL.Interface.ESS;
using Encore.DataContainers;

namespace Encore.BL.ESS
{
    /// <summary>
    /// Business object of an Epworth Sleepiness Scale questionnaire (8 situations, answers 0 = would never doze .. 3 = high chance of dozing).
    /// Rules and storage: QuestionnaireBase.
    /// </summary>
    public class ESS : QuestionnaireBase<ESSData>, IESS
    {
        /// <summary>
        /// Number of questions of the questionnaire.
        /// </summary>
        public const int QuestionCount = 8;

        /// <summary>
        /// Highest answer of a question.
        /// </summary>
        public const int MaxAnswer = 3;

        public ESS()
            : base(QuestionCount, MaxAnswer)
        {
        }
    }
}
