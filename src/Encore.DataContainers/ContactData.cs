namespace Encore.DataContainers
{
    /// <summary>
    /// Patient contact (timeline) interaction: reason, type and notes of a contact with the patient.
    /// </summary>
    public class ContactData : InteractionData
    {
        public ContactData()
        {
            InteractionType = InteractionTypes.VisualInterfaceContact;
            Reason = new ContactReasonData();
            Type = new ContactTypeData();
        }

        public ContactReasonData Reason { get; set; }

        public ContactTypeData Type { get; set; }

        public string Notes { get; set; }
    }
}
