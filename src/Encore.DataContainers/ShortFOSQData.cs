namespace Encore.DataContainers
{
    /// <summary>
    /// Short Functional Outcomes of Sleep Questionnaire (FOSQ-10) interaction.
    /// </summary>
    public class ShortFOSQData : QuestionnaireData
    {
        public ShortFOSQData()
            : base(InteractionTypes.ShortFOSQ)
        {
        }
    }
}
