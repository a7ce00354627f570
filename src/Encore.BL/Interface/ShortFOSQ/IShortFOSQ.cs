using Encore.DataContainers;

namespace Encore.BL.Interface.ShortFOSQ
{
    /// <summary>
    /// Business object of a short Functional Outcomes of Sleep Questionnaire (FOSQ-10).
    /// </summary>
    public interface IShortFOSQ
    {
        /// <summary>
        /// The questionnaire the business object works on.
        /// </summary>
        ShortFOSQData Data { get; set; }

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
