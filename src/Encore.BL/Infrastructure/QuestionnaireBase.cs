using System.Collections.Generic;
using System.Threading;
using Encore.CoreExceptions;
using Encore.DAL.Interface.Interaction;
using Encore.DataContainers;
using Encore.DI;

namespace Encore.BL.Infrastructure
{
    /// <summary>
    /// Base of the questionnaire business objects (FOSQ, short FOSQ, ESS).
    /// Valid when the questionnaire has at least one question, every question number lies in 1..question count,
    /// every answer in 0..highest answer, and no question is answered twice. Saved as an interaction of the
    /// patient with its answers.
    /// </summary>
    /// <typeparam name="T">Type of the questionnaire.</typeparam>
    public abstract class QuestionnaireBase<T> : BusinessLogicObject<T> where T : QuestionnaireData
    {
        private readonly int _questionCount;
        private readonly int _maxAnswer;

        /// <summary>
        /// Creates the business object of a questionnaire with the given number of questions and highest answer.
        /// </summary>
        protected QuestionnaireBase(int questionCount, int maxAnswer)
        {
            _questionCount = questionCount;
            _maxAnswer = maxAnswer;
        }

        /// <summary>
        /// True when the questionnaire's answers obey the business rules.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Data == null || Data.Questions == null || Data.Questions.Count == 0)
                {
                    return false;
                }

                HashSet<int> answered = new HashSet<int>();
                foreach (Question question in Data.Questions)
                {
                    if (question == null
                        || question.QuestionNumber < 1 || question.QuestionNumber > _questionCount
                        || question.Answer < 0 || question.Answer > _maxAnswer
                        || !answered.Add(question.QuestionNumber))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Stores the questionnaire on behalf of the calling user.
        /// </summary>
        public void Save()
        {
            Save(Thread.CurrentPrincipal.Identity.Name);
        }

        /// <summary>
        /// Stores the questionnaire on behalf of the given user.
        /// </summary>
        public void Save(string userName)
        {
            if (!IsValid)
            {
                throw new EncoreException("The " + typeof(T).Name + " is invalid and cannot be saved.");
            }
            IInteractionDataAccess interactionDataAccess = (IInteractionDataAccess)DIContext.GetObject("InteractionDataAccess");
            interactionDataAccess.InsertInteraction(Data, userName);
            interactionDataAccess.InsertQuestionnaireAnswers(Data);
        }
    }
}
