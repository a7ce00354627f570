/*
 * Maps a ShortFOSQ container's questions into interaction data. Callers set ShortFOSQContainer and
 * InteractionBase, then call Execute. Execute resolves the ShortFOSQ business object from the DI
 * context and copies each question's number and answer into its data. It then validates the result
 * and writes it back to InteractionBase.
 */
using System;
using Encore.BL.Interface.ShortFOSQ;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DI;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    public class MapShortFOSQ : IExecute
    {
        #region Data Members

        /// <summary>
        /// Source of the questions; when null, Execute does nothing.
        /// </summary>
        private ShortFOSQDT _shortfosqContainer;
        /// <summary>
        /// Serves as both input and output: its runtime type must be ShortFOSQData or the cast in
        /// Execute throws. It is replaced by the validated data afterwards.
        /// </summary>
        private InteractionData _interactionBase;

        #endregion

        #region Construction/Finalization

        public MapShortFOSQ()
        {
        }

        #endregion

        #region Properties

        public ShortFOSQDT ShortFOSQContainer
        {
            get { return _shortfosqContainer; }
            set { _shortfosqContainer = value; }
        }

        public InteractionData InteractionBase
        {
            get { return _interactionBase; }
            set { _interactionBase = value; }
        }

        #endregion

        #region Methods

        public void Execute()
        {
            Question encoreQuestion = null;
            try
            {
                if (_shortfosqContainer != null)
                {
                    var shortFOSQBL = (IShortFOSQ)DIContext.GetObject("ShortFOSQ");
                    shortFOSQBL.Data = (ShortFOSQData)_interactionBase;

                    // Each entry becomes a new Question; an empty list adds none but still reaches
                    // validation.
                    foreach (ShortFOSQQuestionDT questionDT in ShortFOSQContainer.Questions)
                    {
                        encoreQuestion = new Question();
                        encoreQuestion.QuestionNumber = questionDT.QuestionNumber;
                        encoreQuestion.Answer = questionDT.Answer;
                        shortFOSQBL.Data.Questions.Add(encoreQuestion);
                    }

                    // An invalid result throws before the assignment below, so InteractionBase
                    // keeps its earlier reference.
                    if (!shortFOSQBL.IsValid)
                    {
                        throw new EncoreException("ShortFOSQ is invalid");
                    }
                    _interactionBase = shortFOSQBL.Data;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
