namespace Encore.DataContainers
{
    /// <summary>
    /// One way of contacting a person, office or insurance plan (phone, fax, e-mail, URL).
    /// </summary>
    public class ContactMethodData
    {
        public ContactMethodData(ContactMethodTypes type, string value)
        {
            Type = type;
            Value = value;
        }

        public ContactMethodTypes Type { get; set; }

        public string Value { get; set; }
    }
}
