namespace Encore.DataContainers
{
    /// <summary>
    /// Functional Outcomes of Sleep Questionnaire (FOSQ) interaction.
    /// </summary>
    public class FOSQData : QuestionnaireData
    {
        public FOSQData()
            : base(InteractionTypes.FOSQ)
        {
        }
    }
}
