using System;
using System.Collections.Generic;
using Encore.BL.Infrastructure;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DI;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Maps the answers of a questionnaire container onto Encore's questionnaire data through its business object
    /// and checks them (modelled on MapShortFOSQ).
    /// </summary>
    /// <typeparam name="T">Type of the questionnaire data.</typeparam>
    public abstract class MapQuestionnaire<T> : IExecute where T : QuestionnaireData
    {
        private readonly string _businessObjectName;

        protected MapQuestionnaire(string businessObjectName)
        {
            _businessObjectName = businessObjectName;
        }

        public InteractionData InteractionBase { get; set; }

        /// <summary>
        /// The container's answers, or null when no container is set.
        /// </summary>
        protected abstract List<ShortFOSQQuestionDT> ContainerQuestions { get; }

        public void Execute()
        {
            if (ContainerQuestions != null)
            {
                BusinessLogicObject<T> questionnaire = (BusinessLogicObject<T>)DIContext.GetObject(_businessObjectName);
                questionnaire.Data = (T)InteractionBase;

                foreach (ShortFOSQQuestionDT questionDT in ContainerQuestions)
                {
                    Question encoreQuestion = new Question();
                    encoreQuestion.QuestionNumber = questionDT.QuestionNumber;
                    encoreQuestion.Answer = questionDT.Answer;
                    questionnaire.Data.Questions.Add(encoreQuestion);
                }

                if (!questionnaire.IsValid)
                {
                    throw new EncoreException(_businessObjectName + " is invalid");
                }
                InteractionBase = questionnaire.Data;
            }
        }
    }
}
