using System;
using Encore.BL.Interface.FOSQ;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DI;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Maps a FOSQ data container (its answers) onto Encore's FOSQData and checks it.
    /// </summary>
    public class MapFOSQ : IExecute
    {
        #region Data Members

        private FOSQDT _fosqContainer;
        private InteractionData _interactionBase;

        #endregion

        #region Construction/Finalization

        public MapFOSQ()
        {
        }

        #endregion

        #region Properties

        public FOSQDT FOSQContainer
        {
            get { return _fosqContainer; }
            set { _fosqContainer = value; }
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
                if (_fosqContainer != null)
                {
                    var fosqBL = (IFOSQ)DIContext.GetObject("FOSQ");
                    fosqBL.Data = (FOSQData)_interactionBase;

                    foreach (ShortFOSQQuestionDT questionDT in FOSQContainer.Questions)
                    {
                        encoreQuestion = new Question();
                        encoreQuestion.QuestionNumber = questionDT.QuestionNumber;
                        encoreQuestion.Answer = questionDT.Answer;
                        fosqBL.Data.Questions.Add(encoreQuestion);
                    }

                    if (!fosqBL.IsValid)
                    {
                        throw new EncoreException("FOSQ is invalid");
                    }
                    _interactionBase = fosqBL.Data;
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
