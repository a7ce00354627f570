using System;
using System.Collections.Generic;
using Encore.DataContainers.BusinessUnits;

namespace Encore.DataContainers.People
{
    /// <summary>
    /// A person known to Encore: patient, physician or user.
    /// </summary>
    public class Person
    {
        public Person()
        {
            Address = new Address();
            ContactMethods = new List<ContactMethodData>();
            PersonsOffice = new Office();
        }

        public int Id { get; set; }

        public Guid GUID { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string FirstNamePronunciation { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string LastNamePronunciation { get; set; }

        public string Suffix { get; set; }

        public Address Address { get; set; }

        public List<ContactMethodData> ContactMethods { get; set; }

        /// <summary>
        /// The office the person works in (users).
        /// </summary>
        public Office PersonsOffice { get; set; }

        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// A person can be saved when the first and the last name are present.
        /// </summary>
        public bool IsSavable
        {
            get
            {
                return !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName);
            }
        }
    }
}
