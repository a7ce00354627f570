/*
 * Carries one patient as an EDI data container: identity, demographics, address and contact,
 * related entities and insurance by GUID, settings, and child lists of interactions, reminders,
 * notes, reminder links, inactive compliance days and prescription download links. The class has
 * no behavior beyond the constructor. The constructor gives five string fields an empty value and
 * each list in the child data region an empty instance, so a new object can be filled without null
 * checks on those members. The other strings, the photo bytes and PatientSettings start as null,
 * and value fields start at their defaults (Guid.Empty, DateTime.MinValue, 0, false).
 */
using System;
using System.Collections.Generic;
using Encore.EDI.DataContainers.Types.DeviceData;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.EDI.DataContainers.Types.Reminder;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// EDI data container of a patient: demographics, insurance, related entities (by their
    /// external GUIDs) and the patient's reminders, notes, interactions and settings.
    /// </summary>
    public class PatientDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatientDT"/> class with empty collections.
        /// </summary>
        public PatientDT()
        {
            // Only these five strings start empty; the other string fields, such as FirstName,
            // Fax, the address and the insurance strings, stay null until set, so code that reads
            // them must allow for null.
            EntityId = string.Empty;
            EMail = string.Empty;
            HomePhone = string.Empty;
            WorkPhone = string.Empty;
            AlternatePhone = string.Empty;
            // Each child-data list starts empty so items can be added at once; PatientSettings is
            // not created here and stays null until assigned.
            Interactions = new List<InteractionBaseDT>();
            Reminders = new List<ReminderDT>();
            Notes = new List<NoteDT>();
            ReminderInteractions = new List<ReminderInteractionDT>();
            ComplianceInactiveDays = new List<DateTime>();
            DownloadRxLinks = new List<DownloadPrescriptionLinkDT>();
        }

        #region Identity

        public string EntityId { get; set; }
        public EDIDataSourceType EDIDataSource { get; set; }
        /// <summary>
        /// A GUID that is never assigned holds Guid.Empty, which is what a consumer sees for a
        /// missing identity or link.
        /// </summary>
        public Guid PatientGUID { get; set; }
        public string FaclityPatientID { get; set; }
        public string PatientGovIssuedID { get; set; }
        public bool PatientActive { get; set; }
        /// <summary>
        /// Unset DateTime fields here and in BirthDate hold DateTime.MinValue; nothing in this
        /// class checks that they are set or in order.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime LastUpdate { get; set; }

        #endregion

        #region Demographics

        public string Title { get; set; }
        public string FirstName { get; set; }
        public string FirstNamePronunciation { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string LastNamePronunciation { get; set; }
        public string Suffix { get; set; }
        public DateTime BirthDate { get; set; }
        public Gender PatientGender { get; set; }
        public MaritalStatus PatientMaritalStatus { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// No range check is made on this hour; an unset value is 0.
        /// </summary>
        public int StartOfDayHour { get; set; }
        public byte[] Photo { get; set; }

        #endregion

        #region Address and contact

        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string EMail { get; set; }
        public string HomePhone { get; set; }
        public string WorkPhone { get; set; }
        public string AlternatePhone { get; set; }
        /// <summary>
        /// Unlike the three phone fields and EMail, Fax is not defaulted and starts as null.
        /// </summary>
        public string Fax { get; set; }
        public string BestTimeToContact { get; set; }
        public Encore.DataContainers.ContactMethodTypes PreferredContactMethod { get; set; }

        #endregion

        #region Related entities (external GUIDs)

        /// <summary>
        /// Each related entity is only a GUID reference, with no name or details, and is Guid.Empty
        /// when unset.
        /// </summary>
        public Guid OfficeGUID { get; set; }
        public Guid ClinicianGUID { get; set; }
        public Guid ReferringPhysicianEPGUID { get; set; }
        public Guid PCPEPGUID { get; set; }
        public Guid SleepLabEPGUID { get; set; }

        #endregion

        #region Insurance

        /// <summary>
        /// Primary and secondary insurance each have a provider GUID plus four strings that start
        /// null; neither set is required to be filled.
        /// </summary>
        public Guid PrimaryInsuranceInsuranceProviderEPGUID { get; set; }
        public string PrimaryInsuranceGroupNumber { get; set; }
        public string PrimaryInsurancePolicyHolderName { get; set; }
        public string PrimaryInsurancePolicyHolderIDNumber { get; set; }
        public string PrimaryInsuranceRelationshipToPolicyHolder { get; set; }
        public Guid SecondaryInsuranceInsuranceProviderEPGUID { get; set; }
        public string SecondaryInsuranceGroupNumber { get; set; }
        public string SecondaryInsurancePolicyHolderName { get; set; }
        public string SecondaryInsurancePolicyHolderIDNumber { get; set; }
        public string SecondaryInsuranceRelationshipToPolicyHolder { get; set; }

        #endregion

        #region Settings

        /// <summary>
        /// Gets or sets the patient settings; may be null when the source sends none.
        /// </summary>
        public List<PatientDTSetting> PatientSettings { get; set; }

        /// <summary>
        /// Gets or sets the low saturation threshold sent by sources that do not send it
        /// among <see cref="PatientSettings"/>; 0 when not sent.
        /// </summary>
        public int LowSaturationThreshold { get; set; }

        #endregion

        #region Child data

        /// <summary>
        /// The list is typed by the base class, so derived interactions such as ShortFOSQDT can be
        /// stored together; each one marks its kind through the InteractionType values set in its
        /// constructor.
        /// </summary>
        public List<InteractionBaseDT> Interactions { get; set; }
        public List<ReminderDT> Reminders { get; set; }
        public List<NoteDT> Notes { get; set; }
        public List<ReminderInteractionDT> ReminderInteractions { get; set; }
        /// <summary>
        /// Plain list of dates: no uniqueness or ordering is enforced, and time parts are kept as
        /// given.
        /// </summary>
        public List<DateTime> ComplianceInactiveDays { get; set; }
        public List<DownloadPrescriptionLinkDT> DownloadRxLinks { get; set; }

        #endregion
    }
}
