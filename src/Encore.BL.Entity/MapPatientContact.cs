/*
 * Fills an existing contact interaction from an imported PatientContactDT and resolves its contact
 * reason and contact type to local list IDs. Each of the two lists is resolved the same way: first
 * through a bulk import mapping of the source GUID, then by external ID, then by description when
 * no external ID is given, and finally by creating a new list entry. Whenever a value is found or
 * created by a step after the first and the source GUID is non-empty, a new entity mapping is
 * stored, so a later import with the same GUID resolves in the first step. Notes are copied last,
 * and the result is checked by a validator from the DI container. The caller must put a
 * ContactData object in InteractionBase and set the container, CompanyID and UserName before
 * calling Execute.
 */
namespace Encore.BL.Entity
{
    using System;

    using EDI = Encore.EDI.DataContainers;
    using EDIT = Encore.EDI.DataContainers.Types.Interaction;
    using EDIDC = Encore.EDI.DataContainers.Import;
    using DC = Encore.DataContainers;
    using Encore.Logger;
    using Encore.DI;
    using Encore.BL.Infrastructure;
    using Encore.BL.Validation.Interface;
    using Encore.BL.Interface;
    using Encore.BulkImport;
    using Encore.CoreExceptions;

    /// <summary>
    /// Patient Contact Mapper.
    /// </summary>
    public class MapPatientContact : IExecute
    {
        #region Private fields
        
        /// <summary>
        /// Input. When it is null, Execute returns without changing anything and without throwing.
        /// </summary>
        private EDIT.PatientContactDT _patientContactContainer;
        /// <summary>
        /// Must already hold a ContactData before Execute, because it is cast and then filled in
        /// place.
        /// </summary>
        private DC.InteractionData _interactionBase;
        AppConfigFacade _appConfigFacade;
        BulkImportFacade _bulkImportFacade;
        int companyId;
        string userName;
        /// <summary>
        /// Reused for every mapping write, so after Execute it holds the last mapping added.
        /// </summary>
        EDIDC.EntityMapping entityMapping;
        #endregion

        #region Class Constructors

        public MapPatientContact()
        {
            _appConfigFacade = AppConfigFacade.Factory();
            _bulkImportFacade = BulkImportFacade.Factory();
        }

        #endregion

        #region Public Properties
        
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

        public EDIT.PatientContactDT PatientContactContainer
        {
            set { _patientContactContainer = value; }
            get { return _patientContactContainer ; }
        }

        public DC.InteractionData InteractionBase
        {
            set { _interactionBase = value; }
            get { return _interactionBase; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Execute
        /// </summary>
        public void Execute()
        {
            try
            {
                if (_patientContactContainer != null)
                {
                    // The cast keeps the same object, so every change below is visible through
                    // InteractionBase even if validation later throws. A value that is not a
                    // ContactData makes the cast throw.
                    DC.ContactData patientContact = (Encore.DataContainers.ContactData)_interactionBase;

                    // The description is copied first, because the description lookup and the
                    // creation step both read it.
                    patientContact.Reason.Description = _patientContactContainer.ContactReason;

                    if (_patientContactContainer.ContactReasonGUID != Guid.Empty)
                    {
                        // First step: the previously imported mapping for the reason GUID.
                        patientContact.Reason.ID = _bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.ContactReasonCode, _patientContactContainer.ContactReasonGUID.ToString());
                    }

                    /**Check for ExternalID, Call GetListTypeGUIDByExternalID, bulkimportmap, GetContactReasonByDescription*/
                    if (patientContact.Reason.ID == 0 && !String.IsNullOrEmpty(_patientContactContainer.ContactReasonExternalID))
                    {
                        int contactReasonIdByExternalId = 0;
                        // Second step, used only while the ID is still 0 and an external ID is
                        // given; the local ID comes back through the ref argument. For example, if
                        // the external ID resolves to ID 17, the mapping from the source GUID to
                        // the returned GUID is stored and the reason ID becomes 17.
                        Guid contactReasonGuidByExternalId = _appConfigFacade.GetListTypeGUIDByExternalID((int)DC.ConfigurationData.ListTypes.ContactReason, _patientContactContainer.ContactReasonExternalID, companyId, ref contactReasonIdByExternalId);
                        if (contactReasonIdByExternalId > 0 && _patientContactContainer.ContactReasonGUID != Guid.Empty)
                        {
                            entityMapping = new EDIDC.EntityMapping();
                            entityMapping.EntityId = _patientContactContainer.ContactReasonGUID.ToString();
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.ContactReasonCode;
                            entityMapping.EAGuid = contactReasonGuidByExternalId;
                            _bulkImportFacade.AddEntityMapping(userName, companyId, entityMapping);
                        }
                        // Whatever the external lookup gave is assigned. Only an exact 0 leads on
                        // to the creation step, and the description step is skipped because an
                        // external ID exists.
                        patientContact.Reason.ID = contactReasonIdByExternalId;
                    }

                    // Third step, used only when there is no external ID, so an unmatched external
                    // ID goes straight to creation rather than to a description match.
                    if (patientContact.Reason.ID == 0 && String.IsNullOrEmpty(_patientContactContainer.ContactReasonExternalID))
                    {
                        Guid contactReasonGuid = Guid.Empty;
                        patientContact.Reason.ID = _appConfigFacade.GetContactReasonByDescription(patientContact.Reason.Description, userName, companyId, ref contactReasonGuid);
                        if (patientContact.Reason.ID > 0 && _patientContactContainer.ContactReasonGUID != Guid.Empty)
                        {
                            entityMapping = new EDIDC.EntityMapping();
                            entityMapping.EntityId = _patientContactContainer.ContactReasonGUID.ToString();
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.ContactReasonCode;
                            entityMapping.EAGuid = contactReasonGuid;
                            _bulkImportFacade.AddEntityMapping(userName, companyId, entityMapping);
                        }
                    }

                    // Last step: a new reason with the imported description and external ID and
                    // sort order 0.
                    if (patientContact.Reason.ID == 0)
                    {
                        DC.ContactReasonData contactReason = new DC.ContactReasonData()
                        {
                            Description = patientContact.Reason.Description,
                            ExternalId = _patientContactContainer.ContactReasonExternalID,
                            SortOrder = 0
                        };

                        patientContact.Reason.ID = _appConfigFacade.AddContactReason(contactReason, userName, companyId);
                        // Reread after adding, because the new entry's GUID is needed for the
                        // mapping below.
                        contactReason = _appConfigFacade.GetContactReason(patientContact.Reason.ID, userName, companyId);

                        if (_patientContactContainer.ContactReasonGUID != Guid.Empty)
                        {
                            entityMapping = new EDIDC.EntityMapping();
                            entityMapping.EntityId = _patientContactContainer.ContactReasonGUID.ToString();
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.ContactReasonCode;
                            entityMapping.EAGuid = contactReason.ContactReasonGuid;
                            _bulkImportFacade.AddEntityMapping(userName, companyId, entityMapping);
                        }
                    }

                    // The contact type goes through the same four steps as the reason, using the
                    // ContactType list and ContactTypeCode mappings.
                    patientContact.Type.Description = _patientContactContainer.ContactType;

                    if (_patientContactContainer.ContactTypeGUID != Guid.Empty)
                    {
                        patientContact.Type.ID = _bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, Encore.EDI.DataContainers.EntityType.ContactTypeCode, _patientContactContainer.ContactTypeGUID.ToString());
                    }
                    
                    /**Check for ExternalID, Call GetListTypeGUIDByExternalID, bulkimportmap, GetContactTypeByDescription*/
                    if (patientContact.Type.ID == 0 && !String.IsNullOrEmpty(_patientContactContainer.ContactTypeExternalID))
                    {
                        int contactTypeIdByExternalId = 0;
                        // Second step for the type: lookup by external ID, with the local ID
                        // returned through the ref argument.
                        Guid contactTypeGuidByExternalId = _appConfigFacade.GetListTypeGUIDByExternalID((int)DC.ConfigurationData.ListTypes.ContactType, _patientContactContainer.ContactTypeExternalID, companyId, ref contactTypeIdByExternalId);
                        if (contactTypeIdByExternalId > 0 && _patientContactContainer.ContactTypeGUID != Guid.Empty)
                        {
                            entityMapping = new EDIDC.EntityMapping();
                            entityMapping.EntityId = _patientContactContainer.ContactTypeGUID.ToString();
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.ContactTypeCode;
                            entityMapping.EAGuid = contactTypeGuidByExternalId;
                            _bulkImportFacade.AddEntityMapping(userName, companyId, entityMapping);
                        }
                        // As with the reason, only an exact 0 leads on to creation.
                        patientContact.Type.ID = contactTypeIdByExternalId;
                    }

                    // Description lookup for the type, reached only when no external ID is given.
                    if (patientContact.Type.ID == 0 && String.IsNullOrEmpty(_patientContactContainer.ContactTypeExternalID))
                    {
                        Guid contactTypeGuid = Guid.Empty;
                        patientContact.Type.ID = _appConfigFacade.GetContactTypeByDescription(patientContact.Type.Description, userName, companyId, ref contactTypeGuid);
                        if (patientContact.Type.ID > 0 && _patientContactContainer.ContactTypeGUID != Guid.Empty)
                        {
                            entityMapping = new EDIDC.EntityMapping();
                            entityMapping.EntityId = _patientContactContainer.ContactTypeGUID.ToString();
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.ContactTypeCode;
                            entityMapping.EAGuid = contactTypeGuid;
                            _bulkImportFacade.AddEntityMapping(userName, companyId, entityMapping);
                        }
                    }

                    if (patientContact.Type.ID == 0)
                    {
                        DC.ContactTypeData contactType = new DC.ContactTypeData()
                        {
                            Description = patientContact.Type.Description,
                            ExternalId = _patientContactContainer.ContactTypeExternalID,
                            SortOrder = 0
                        };

                        patientContact.Type.ID = _appConfigFacade.AddContactType(contactType, userName, companyId);
                        // Reread after adding, to obtain the new type's GUID for the mapping.
                        contactType = _appConfigFacade.GetContactType(patientContact.Type.ID, userName, companyId);

                        if (_patientContactContainer.ContactTypeGUID != Guid.Empty)
                        {
                            entityMapping = new EDIDC.EntityMapping();
                            entityMapping.EntityId = _patientContactContainer.ContactTypeGUID.ToString();
                            entityMapping.EntityType = Encore.EDI.DataContainers.EntityType.ContactTypeCode;
                            entityMapping.EAGuid = contactType.ContactTypeGuid;
                            _bulkImportFacade.AddEntityMapping(userName, companyId, entityMapping);
                        }
                    }
                    
                    // Notes are copied after both lookups, so a failure there leaves the previous
                    // notes on the object.
                    patientContact.Notes = _patientContactContainer.Notes;

                    // Validation
                    IContactValidator validator = (IContactValidator)DIContext.GetObject("ContactValidator");
                    // Mappings and list entries created above are kept even when this validation
                    // fails and throws.
                    var results = validator.Validate(patientContact);
                    if (!results.IsValid)
                    {
                        throw new EncoreException("Patient contact is invalid");
                    }

                    // Reassigns the same object that was filled in place.
                    _interactionBase = patientContact;
                }               
            }
            catch (Exception)
            {
                // Rethrows unchanged, keeping the original stack trace.
                throw;
            }
        }
        #endregion
    }
}
