namespace Encore.DataContainers
{
    /// <summary>
    /// Epworth Sleepiness Scale (ESS) questionnaire interaction.
    /// </summary>
    public class ESSData : QuestionnaireData
    {
        public ESSData()
            : base(InteractionTypes.ESS)
        {
        }
    }
}
