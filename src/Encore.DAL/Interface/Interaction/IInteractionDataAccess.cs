using System;
using Encore.DataContainers;
using Encore.DataContainers.ConfigurationData;

namespace Encore.DAL.Interface.Interaction
{
    /// <summary>
    /// Data access for a patient's interactions (contacts, questionnaires, compliance data, ...) and for the
    /// company's contact lists (reasons and types).
    /// </summary>
    public interface IInteractionDataAccess
    {
        #region Interactions

        /// <summary>
        /// Stores the interaction of its patient (type, time, creator) and sets its id.
        /// </summary>
        void InsertInteraction(InteractionData interaction, string userName);

        /// <summary>
        /// Checks whether a patient of the company has the interaction with the GUID.
        /// </summary>
        bool InteractionExists(int companyId, Guid interactionGuid);

        /// <summary>
        /// Stores the answers of the stored questionnaire interaction.
        /// </summary>
        void InsertQuestionnaireAnswers(QuestionnaireData questionnaire);

        /// <summary>
        /// Stores reason, type and notes of the stored contact interaction.
        /// </summary>
        void InsertPatientContact(ContactData contact);

        /// <summary>
        /// Stores the data of the stored phone-in compliance interaction.
        /// </summary>
        void InsertPhoneInCompliance(PhoneInComplianceInteractionData phoneIn);

        /// <summary>
        /// Stores the data of the stored compliance VIC interaction.
        /// </summary>
        void InsertComplianceVIC(ComplianceVICInteractionData complianceVIC);

        /// <summary>
        /// Stores the data of the stored compliance VIC90 interaction.
        /// </summary>
        void InsertComplianceVIC90(ComplianceVIC90InteractionData complianceVIC90);

        #endregion

        #region Contact Lists

        /// <summary>
        /// Gets the id and GUID of the company's item of the contact list (ListTypes.ContactReason or ContactType)
        /// with the description (0 and Guid.Empty when none).
        /// </summary>
        int GetContactListItemId(ListTypes listType, int companyId, string description, out Guid itemGuid);

        /// <summary>
        /// Stores a new item of the company's contact list and sets its id.
        /// </summary>
        void InsertContactListItem(ListTypes listType, ContactListItemData item, int companyId);

        /// <summary>
        /// Gets the company's item of the contact list with the id (null when none).
        /// </summary>
        T GetContactListItem<T>(ListTypes listType, int itemId, int companyId) where T : ContactListItemData, new();

        #endregion
    }
}
