using System;
using Encore.BL.Interface.ESS;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DI;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Maps an ESS data container (its answers) onto Encore's ESSData and checks it.
    /// </summary>
    public class MapESS : IExecute
    {
        #region Data Members

        private ESSDT _essContainer;
        private InteractionData _interactionBase;

        #endregion

        #region Construction/Finalization

        public MapESS()
        {
        }

        #endregion

        #region Properties

        public ESSDT ESSContainer
        {
            get { return _essContainer; }
            set { _essContainer = value; }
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
                if (_essContainer != null)
                {
                    var essBL = (IESS)DIContext.GetObject("ESS");
                    essBL.Data = (ESSData)_interactionBase;

                    foreach (ShortFOSQQuestionDT questionDT in ESSContainer.Questions)
                    {
                        encoreQuestion = new Question();
                        encoreQuestion.QuestionNumber = questionDT.QuestionNumber;
                        encoreQuestion.Answer = questionDT.Answer;
                        essBL.Data.Questions.Add(encoreQuestion);
                    }

                    if (!essBL.IsValid)
                    {
                        throw new EncoreException("ESS is invalid");
                    }
                    _interactionBase = essBL.Data;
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
