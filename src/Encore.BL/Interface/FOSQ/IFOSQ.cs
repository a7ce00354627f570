using Encore.DataContainers;

namespace Encore.BL.Interface.FOSQ
{
    /// <summary>
    /// Business object of a Functional Outcomes of Sleep Questionnaire (FOSQ).
    /// </summary>
    public interface IFOSQ
    {
        /// <summary>
        /// The questionnaire the business object works on.
        /// </summary>
        FOSQData Data { get; set; }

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
