using Encore.DataContainers;

namespace Encore.BL.Interface.ESS
{
    /// <summary>
    /// Business object of an Epworth Sleepiness Scale (ESS) questionnaire.
    /// </summary>
    public interface IESS
    {
        /// <summary>
        /// The questionnaire the business object works on.
        /// </summary>
        ESSData Data { get; set; }

        /// <summary>
        /// True when the questionnaire's answers obey the business rules.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Stores the questionnaire.
        /// </summary>
        void Save();

        /// <summary>
        /// Stores the questionnaire on behalf of the given user.
        /// </summary>
        void Save(string userName);
    }
}
