/*
 * Turns an imported PatientDT into a Patient domain object, which is left in the Patient property.
 * Execute needs a container with a non-empty EntityId and asks the bulk import facade whether that
 * ID was mapped before. With a mapping, the new patient carries only the mapped GUID, and nothing
 * else is copied or validated. Without one, Execute copies demographic, address and contact fields
 * and resolves linked insurance providers, physicians and the sleep lab to local IDs through the
 * same facade. It also fills the DME office through the app config facade, adds extra fields for
 * one data source, and validates the result. Any exception is logged as an error and rethrown.
 */
namespace Encore.BL.Entity
{
    using System;
    using System.Reflection;

    using Encore.DataContainers.People;
    using Encore.EDI.DataContainers.Types.People;

    using Encore.EDI.DataContainers;
    using Encore.CoreExceptions;
    using Encore.Logger;
    using Encore.DataContainers.ConfigurationData;
    using Encore.BulkImport;

    using Encore.BL.Infrastructure;
    using Microsoft.Practices.EnterpriseLibrary.Validation;

    using Encore.DI;
    using Encore.BL.Validation.Interface;
    using Encore.DataContainers.Insurance;
    using Encore.DataContainers.BusinessUnits;
    using Physician = Encore.DataContainers.People.Physician;

    /// <summary>
    /// Patient Data Container to Encore Domain Object mapper.
    /// </summary>
    public class MapPatient : IExecute
    {
        #region Private fields

        /// <summary>
        /// Input read by Execute; a null value or an empty EntityId ends in the "entity id is
        /// required" exception.
        /// </summary>
        private PatientDT _patientContainer;
        /// <summary>
        /// Replaced by a fresh Patient on every Execute call, so a previous result never carries
        /// over.
        /// </summary>
        private Patient _patient;
        private BulkImportFacade bulkImportFacade;

        /// <summary>
        /// Used only to fill the DME office from its GUID.
        /// </summary>
        AppConfigFacade appConfigFacade;
        string userName;
        /// <summary>
        /// Company scope passed to every mapping lookup and to the office lookup.
        /// </summary>
        int companyId;
        #endregion

        #region Class Constructors

        public MapPatient()
        {
            bulkImportFacade = BulkImportFacade.Factory();
            appConfigFacade = AppConfigFacade.Factory();
        }

        #endregion

        public int CompanyID
        {
            get
            {
                return companyId;
            }
            set
            {
                companyId = value;
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        public PatientDT PatientContainer
        {
            set { _patientContainer = value; }
            get { return _patientContainer; }
        }

        /// <summary>
        /// Represents a Patient entity mapped based on the PatietnDT data contract
        /// </summary>
        public Patient Patient
        {
            set { _patient = value; }
            get { return _patient; }
        }
        #region Public Methods

        /// <summary>
        /// Execute
        /// </summary>
        public void Execute()
        {
            try
            {
                if (_patientContainer != null && !(String.IsNullOrEmpty(_patientContainer.EntityId)))
                {
                    // if a GUID is returned we do not process the PatientContainer fields
                    // this is because GUIDS mean mappings were imported previously
                    Guid entityGuid = bulkImportFacade.GetImportEntityEncoreAnywhereGUID(companyId, Encore.EDI.DataContainers.EntityType.Patient, _patientContainer.EntityId);

                    // The patient is created before the branch, so even the mapped case returns a
                    // new object rather than null.
                    _patient = new Patient(new Person());

                    if (entityGuid != Guid.Empty)
                    {
                        // In the mapped case only the person GUID is set; every other field keeps
                        // its default.
                        _patient.AssociatedPerson.GUID = entityGuid;
                    }
                    else
                    {
                        // EntityId is copied only in the unmapped branch.
                        _patient.EntityId = _patientContainer.EntityId;
                        _patient.AssociatedPerson.FirstName = _patientContainer.FirstName;
                        _patient.AssociatedPerson.FirstNamePronunciation = _patientContainer.FirstNamePronunciation;
                        _patient.AssociatedPerson.MiddleName = _patientContainer.MiddleName;
                        _patient.AssociatedPerson.LastName = _patientContainer.LastName;
                        _patient.AssociatedPerson.LastNamePronunciation = _patientContainer.LastNamePronunciation;

                        _patient.AssociatedPerson.Address.Street1 = _patientContainer.AddressLine1;
                        _patient.AssociatedPerson.Address.Street2 = _patientContainer.AddressLine2;
                        _patient.AssociatedPerson.Address.City = _patientContainer.City;
                        _patient.AssociatedPerson.Address.State = _patientContainer.State;
                        _patient.AssociatedPerson.Address.PostalCode = _patientContainer.PostalCode;
                        _patient.AssociatedPerson.Address.Country = _patientContainer.Country;

                        // DateTime.MinValue is treated as "no birth date", which leaves the
                        // patient's default birth date in place.
                        if (PatientContainer.BirthDate != DateTime.MinValue)
                        {
                            _patient.BirthDate = _patientContainer.BirthDate;
                        }

                        _patient.Comments = _patientContainer.Comments;
                        _patient.CompanyPatientId = _patientContainer.FaclityPatientID;

                        // Converted through GetGender, which turns any unrecognised value into
                        // Unknown.
                        _patient.Gender = GetGender(_patientContainer.PatientGender);

                        _patient.SetupDate = _patientContainer.CreatedDate;

                        _patient.AssociatedPerson.LastUpdateTime = _patientContainer.LastUpdate;

                        // Converted through GetMaritalStatus, which likewise falls back to
                        // Unknown.
                        _patient.MaritalStatus = GetMaritalStatus(_patientContainer.PatientMaritalStatus);

                        _patient.Active = _patientContainer.PatientActive;

                        _patient.PatientGovIssuedId = _patientContainer.PatientGovIssuedID;

                        _patient.StartOfDayHour = _patientContainer.StartOfDayHour;

                        // The primary clinician carries only the container's GUID; no mapping
                        // lookup is made for it here.
                        _patient.PrimaryClinician = new ClinicalUser(new Person());
                        _patient.PrimaryClinician.AssociatedPerson.GUID = _patientContainer.ClinicianGUID;

                        _patient.DmeOffice = new Office();
                        _patient.DmeOffice.OfficeGuid = _patientContainer.OfficeGUID; // This GUID represents the remotely owned guid which will be modified as the association is found

                        // Nothing from this call is assigned here, so any office data it resolves
                        // must reach the patient through the Office instance passed in.
                        appConfigFacade.GetOfficeByGuid(companyId, _patient.DmeOffice);

                        // Email
                        if (_patientContainer.EMail.Length > 0)
                        {
                            // Each contact method is added only when its string is non-empty, in
                            // the order email, home phone, work phone, alternate phone.
                            _patient.AssociatedPerson.ContactMethods.Add(new Encore.DataContainers.ContactMethodData(DataContainers.ContactMethodTypes.Email, _patientContainer.EMail));
                        }
                        // HomePhone
                        if (_patientContainer.HomePhone.Length > 0)
                        {
                            _patient.AssociatedPerson.ContactMethods.Add(new Encore.DataContainers.ContactMethodData(DataContainers.ContactMethodTypes.HomePhone, _patientContainer.HomePhone));
                        }
                        // WorkPhone
                        if (_patientContainer.WorkPhone.Length > 0)
                        {
                            _patient.AssociatedPerson.ContactMethods.Add(new Encore.DataContainers.ContactMethodData(DataContainers.ContactMethodTypes.WorkPhone, _patientContainer.WorkPhone));
                        }

                        // AlternatePhone
                        if (_patientContainer.AlternatePhone.Length > 0)
                        {
                            _patient.AssociatedPerson.ContactMethods.Add(new Encore.DataContainers.ContactMethodData(DataContainers.ContactMethodTypes.AlternatePhone, _patientContainer.AlternatePhone));
                        }

                        // A primary policy is built only when the provider GUID is non-empty. The
                        // provider ID comes from the Insurance mapping and is stored as returned,
                        // without a check for a missing mapping.
                        if (_patientContainer.PrimaryInsuranceInsuranceProviderEPGUID != Guid.Empty)
                        {
                            _patient.FirstPolicy = new InsurancePolicy(new InsurancePlan());
                            _patient.FirstPolicy.InsurancePlan.ProviderId = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.Insurance, _patientContainer.PrimaryInsuranceInsuranceProviderEPGUID.ToString());
                            _patient.FirstPolicy.GroupId = _patientContainer.PrimaryInsuranceGroupNumber;
                            _patient.FirstPolicy.HolderName = _patientContainer.PrimaryInsurancePolicyHolderName;
                            _patient.FirstPolicy.PolicyId = _patientContainer.PrimaryInsurancePolicyHolderIDNumber;
                            _patient.FirstPolicy.RelationshipToHolder = _patientContainer.PrimaryInsuranceRelationshipToPolicyHolder;

                        }

                        // The same steps as the primary policy, filling SecondPolicy from the
                        // secondary fields.
                        if (_patientContainer.SecondaryInsuranceInsuranceProviderEPGUID != Guid.Empty)
                        {
                            _patient.SecondPolicy = new InsurancePolicy(new InsurancePlan());
                            _patient.SecondPolicy.InsurancePlan.ProviderId = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.Insurance, _patientContainer.SecondaryInsuranceInsuranceProviderEPGUID.ToString());
                            _patient.SecondPolicy.GroupId = _patientContainer.SecondaryInsuranceGroupNumber;
                            _patient.SecondPolicy.HolderName = _patientContainer.SecondaryInsurancePolicyHolderName;
                            _patient.SecondPolicy.PolicyId = _patientContainer.SecondaryInsurancePolicyHolderIDNumber;
                            _patient.SecondPolicy.RelationshipToHolder = _patientContainer.SecondaryInsuranceRelationshipToPolicyHolder;
                        }

                        // The referring physician becomes SleepDoc. Only the person's Id is set,
                        // resolved through the Physician mapping.
                        if (_patientContainer.ReferringPhysicianEPGUID != Guid.Empty)
                        {
                            _patient.SleepDoc = new Physician(new Person());
                            _patient.SleepDoc.AssociatedPerson.Id = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.Physician, _patientContainer.ReferringPhysicianEPGUID.ToString());
                        }

                        // The PCP GUID is resolved through the same Physician mapping type as the
                        // referring physician, but it is stored in Pcp.
                        if (_patientContainer.PCPEPGUID != Guid.Empty)
                        {
                            _patient.Pcp = new Physician(new Person());
                            _patient.Pcp.AssociatedPerson.Id = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.Physician, _patientContainer.PCPEPGUID.ToString());
                        }

                        // The sleep lab is an Office whose Id comes from the Office mapping; no
                        // other office data is filled here.
                        if (_patientContainer.SleepLabEPGUID != Guid.Empty)
                        {
                            _patient.SleepLab = new Office();
                            _patient.SleepLab.Id = bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.Office, _patientContainer.SleepLabEPGUID.ToString());
                        }

                        // Fax, title, suffix, best contact time and preferred method are copied
                        // only for the CompanyToDMEFacility data source.
                        if (_patientContainer.EDIDataSource == EDIDataSourceType.CompanyToDMEFacility)
                        {
                            // Fax needed to be added for Incoming Pat. from CompanyToDMEFacility #24305.
                            if (!String.IsNullOrEmpty(_patientContainer.Fax))
                            {
                                // Fax is skipped when null or empty, so no blank fax contact
                                // method is added.
                                _patient.AssociatedPerson.ContactMethods.Add(new Encore.DataContainers.ContactMethodData(DataContainers.ContactMethodTypes.Fax, _patientContainer.Fax));
                            }
                            _patient.AssociatedPerson.Title = _patientContainer.Title;
                            _patient.AssociatedPerson.Suffix = _patientContainer.Suffix;
                            _patient.BestTimeToContact = _patientContainer.BestTimeToContact;
                            // Only a value whose underlying number is above zero replaces the
                            // patient's preferred contact method; 0 keeps the default.
                            if ((int)_patientContainer.PreferredContactMethod>0)
                                _patient.PreferredContactMethod = _patientContainer.PreferredContactMethod;
                        }

                        // Validation runs only for unmapped patients. Failure throws a generic
                        // message without the individual results or the entity ID.
                        ValidationResults results = _patient.Validate();
                        if (!results.IsValid)
                        {
                            throw new EncoreException("Patient is not valid");
                        }
                    }
                }
                else
                {
                    // Reached when the container is null or its EntityId is null or empty.
                    throw new EncoreException("Patient entity id is required");
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the EncoreExceptions thrown above, is logged as an
                // error and then rethrown with its original stack.
                Encore.Logger.Log.LogError("Error mapping patient", ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                throw;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the import gender enum to the domain enum member by member. For example, Female
        /// becomes Female, and any value outside the three listed becomes Unknown.
        /// </summary>
        private static Encore.DataContainers.Gender GetGender(Encore.EDI.DataContainers.Gender gender)
        {
            switch (gender)
            {
                case Encore.EDI.DataContainers.Gender.Unknown:
                    return Encore.DataContainers.Gender.Unknown;
                case Encore.EDI.DataContainers.Gender.Male:
                    return Encore.DataContainers.Gender.Male;
                case Encore.EDI.DataContainers.Gender.Female:
                    return Encore.DataContainers.Gender.Female;
                default:
                    return Encore.DataContainers.Gender.Unknown;
            }
        }

        /// <summary>
        /// Maps the six listed marital statuses one to one; any other value becomes Unknown.
        /// </summary>
        private static Encore.DataContainers.MaritalStatus GetMaritalStatus(Encore.EDI.DataContainers.MaritalStatus maritalStatus)
        {
            switch (maritalStatus)
            {
                case Encore.EDI.DataContainers.MaritalStatus.Unknown:
                    return Encore.DataContainers.MaritalStatus.Unknown;
                case Encore.EDI.DataContainers.MaritalStatus.Single:
                    return Encore.DataContainers.MaritalStatus.Single;
                case Encore.EDI.DataContainers.MaritalStatus.Married:
                    return Encore.DataContainers.MaritalStatus.Married;
                case Encore.EDI.DataContainers.MaritalStatus.Divorced:
                    return Encore.DataContainers.MaritalStatus.Divorced;
                case Encore.EDI.DataContainers.MaritalStatus.Widowed:
                    return Encore.DataContainers.MaritalStatus.Widowed;
                case Encore.EDI.DataContainers.MaritalStatus.Separated:
                    return Encore.DataContainers.MaritalStatus.Separated;
                default:
                    return Encore.DataContainers.MaritalStatus.Unknown;
            }
        }
        #endregion
    }
}
