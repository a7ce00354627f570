namespace Encore.DataContainers
{
    /// <summary>
    /// Postal address of a person, office or insurance plan.
    /// </summary>
    public class Address
    {
        public string Street1 { get; set; }

        public string Street2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }
    }
}
