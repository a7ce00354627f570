/*
 * Imports a patient's compliance and prescription interactions (mask, humidifier, accessory and
 * device prescriptions, questionnaires, contacts and other logged interactions) for a patient that
 * already has an ID. Execute picks a loop by EDISource. Each loop saves every interaction in its
 * own DAL transaction, so one failure is logged and rolled back while the rest still import. A
 * per-item dispatcher routes each interaction by type to the matching business object or facade.
 * Interactions whose GUID the company already has are skipped. Each new one gets an entity mapping
 * and a compliance status row, and any failure clears AllInteractionsSuccessful.
 */
using System;
using System.Collections.Generic;
using Encore.BulkImport;

using Encore.BL;

using Encore.CoreExceptions;
using Encore.DAL;
using Encore.DataContainers;
using Encore.DataContainers.People;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Settings;
using Encore.Logger;
using Encore.Utilities;

using Philips.Respironics.TherapyDataContainers;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyParsing.Main;
using PTD = Philips.Respironics.TherapyDataContainers.PTD;

using EDIDC = Encore.EDI.DataContainers;
using EDIDCMappers = Encore.EDI.DataContainers.Import;
using Encore.DAL.Interface.Prescription;
using Encore.SqlServer.Contract;
using Encore.DI;
using Encore.BL.Interface.Prescription;
using Encore.BL.Interface.FOSQ;
using Encore.BL.Interface.ShortFOSQ;
using Encore.BL.Interface.ESS;

namespace Encore.BL.Entity
{
    /// <summary>
    /// The caller sets CompanyID, UserName, Patient, Interactions and EDISource, plus the
    /// smart-card map or PrescriptionHistories needed by the chosen path, then calls Execute and
    /// reads AllInteractionsSuccessful.
    /// </summary>
    public class ImportPatientNonCompliance : IExecute
    {
        #region parameters

        private Patient _patient = null;
        private List<InteractionData> _interactions = null;
        /// <summary>
        /// Stored and exposed, but not read by any of the import steps.
        /// </summary>
        private int _ediEntityJobId = 0;
        private BulkImportFacade bulkImportFacade;
        private AppConfigFacade appConfigFacade;
        private OfficeFacade officeFacade;
        private PatientFacade patientFacade;
        /// <summary>
        /// Starts true and is only ever set to false, when at least one interaction failed to
        /// import.
        /// </summary>
        private bool _allInteractionsSuccessful = true;

        private Int32 companyId;
        /// <summary>
        /// The importing user; used for mappings and status rows, and as the fallback author when
        /// an interaction has no resolvable creator.
        /// </summary>
        private string userName;
        /// <summary>
        /// Read on the DIDecoupled path, keyed by interaction EntityId; a true value marks a device
        /// prescription that came from a smart card.
        /// </summary>
        private Dictionary<string, bool> devicePrescriptionsSentViaSmartCard;
        private PatientTherapyDataFacade _ptFacade;

        /// <summary>
        /// Used only to record the smart-card prescription history entry for DIDecoupled device
        /// prescriptions.
        /// </summary>
        private IDeviceRxDataAccess _deviceRxDA;
       #endregion

        #region constructor
        public ImportPatientNonCompliance()
        {
            bulkImportFacade = BulkImportFacade.Factory();
            appConfigFacade = AppConfigFacade.Factory();
            officeFacade = OfficeFacade.Factory();
            patientFacade = PatientFacade.Factory();
            _ptFacade = PatientTherapyDataFacade.Factory();
            _deviceRxDA = (IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess");

        }
        #endregion

        #region Properties

        public Int32 CompanyID
        {
            get { return this.companyId; }
            set { this.companyId = value; }
        }

        public string UserName
        {
            get { return this.userName; }
            set { this.userName = value; }
        }

        public Patient Patient
        {
            get { return this._patient; }
            set { this._patient = value; }
        }

        public List<InteractionData> Interactions
        {
            get { return this._interactions; }
            set { this._interactions = value; }
        }

        public int EdiEntityJobId
        {
            get { return _ediEntityJobId; }
            set { _ediEntityJobId = value; }
        }

        /// <summary>
        /// Must be set before a DIDecoupled Execute, since every new interaction is looked up in
        /// it.
        /// </summary>
        public Dictionary<string, bool> DevicePrescriptionsSentViaSmartCard
        {
            get
            {
                return devicePrescriptionsSentViaSmartCard;
            }
            set
            {
                devicePrescriptionsSentViaSmartCard = value;
            }
        }

        /// <summary>
        /// Read-only; meaningful only after Execute, and stays true if Execute found nothing to
        /// import.
        /// </summary>
        public bool AllInteractionsSuccessful
        {
            get { return this._allInteractionsSuccessful; }
        }

        public EDIDC.EDIDataSourceType EDISource { get; set; }

        /// <summary>
        /// Keyed by device prescription EntityId; supplies the history rows saved with each
        /// NetExtDecoupled device prescription.
        /// </summary>
        public Dictionary<string, IList<EDIDC.Types.Interaction.PrescriptionHistoryDT>> PrescriptionHistories { get; set; }

        #endregion

        #region SaveObject

        public void Execute()
        {
            // Nothing is imported unless the patient already has a positive ID and there is at
            // least one interaction; the default case is only reached when these hold.
            if (this._patient != null && this._patient.PatientID > 0 && this._interactions != null && this._interactions.Count > 0)
            {
                switch (EDISource)
                {
                    case EDIDC.EDIDataSourceType.DIDecoupled:
                        // A false result means at least one interaction failed; the others may
                        // still have been committed.
                        if (!this.Add18Interactions(_interactions))
                        {
                            _allInteractionsSuccessful = false;
                            return;
                        }
                        break;

                    case EDIDC.EDIDataSourceType.NetExtDecoupled:
                        if (!this.Add2XInteractions(_interactions))
                        {
                            _allInteractionsSuccessful = false;
                            return;
                        }
                        break;
                    default:
                        throw new EncoreException("Invalid EDI Source Encountered " + EDISource.ToString());
                }
            }
        }

        /// <summary>
        /// Loops over the interactions and imports each one in its own transaction. An item that
        /// throws is logged as a warning, rolled back and counted as a failure, and the loop moves
        /// on. Returns false if any item failed, true otherwise, including for an empty list.
        /// </summary>
        private bool Add18Interactions(IList<InteractionData> interactions)
        {
            bool success = true;
            InteractionData interaction = null;
            EDIDCMappers.EntityMapping importEntityMap = null;
            IDALTransaction dalTransaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
            if (interactions != null && interactions.Count > 0)
            {
                for (int i = 0; i < interactions.Count; i++)
                {
                    try
                    {
                        dalTransaction.BeginTransaction();
                        interaction = _interactions[i];
                        // Each interaction is bound to this patient before saving, overwriting any
                        // patient ID from the feed.
                        interaction.PatientID = _patient.PatientID;

                        // An interaction whose GUID the company already has is skipped but still
                        // committed as an empty transaction, and is not counted as a failure.
                        if (!appConfigFacade.CompanyInteractionExists(companyId, interaction.InteractionGUID))
                        {
                            Add18Interaction(interaction);
                            bool sentViaSmartCard;
                            // Runs after the prescription is saved so deviceData.ID holds the
                            // stored record's ID; entries that are missing or false add no
                            // history.
                            if(devicePrescriptionsSentViaSmartCard.TryGetValue(interaction.EntityId,out sentViaSmartCard))
                            {
                                if(sentViaSmartCard)
                                {
                                    DeviceRxData deviceData = (DeviceRxData)interaction;
                                    // The history row is credited to the current thread
                                    // principal's name, not to UserName.
                                    _deviceRxDA.InsertPrescriptionHistory(deviceData.ID, PrescriptionTypes.SmartCardImport, System.Threading.Thread.CurrentPrincipal.Identity.Name);

                                }
                            }
                            importEntityMap = new EDIDCMappers.EntityMapping();
                            importEntityMap.EntityId = interaction.EntityId;
                            importEntityMap.EAGuid = interaction.InteractionGUID;
                            importEntityMap.EntityType = EDIDC.EntityType.Interaction;

                            // Mapping and status row are written in the same transaction as the
                            // interaction, so all three commit or roll back together.
                            bulkImportFacade.AddEntityMapping(userName, companyId, importEntityMap);

                            bulkImportFacade.InsertImportComplianceInteractionStatus(userName, companyId, importEntityMap.EntityId, interaction.InteractionType);
                        }

                        dalTransaction.CommitTransaction();
                    }
                    catch (System.Exception ex)
                    {
                        // interaction can be null only if the failure came before the list item
                        // was read, for example in BeginTransaction on the first pass.
                        if (interaction != null)
                        {
                            Log.LogWarn("Error inserting interaction, InteractionType: " + interaction.InteractionTypeDescription + ", Interaction Entity ID: " + interaction.EntityId, ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                        }
                        dalTransaction.RollbackTransaction();
                        success = false;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Saves one DIDecoupled interaction by type. Prescription types and visual interface
        /// contacts have their time cut to the start of the day and shifted to UTC by the patient's
        /// office offset. Questionnaires are saved as-is. Log and communication types go through
        /// AddInteraction, and any other type throws, failing just this item.
        /// </summary>
        private void Add18Interaction(InteractionData interactionData)
        {
            EncoreTimeZone tz;
            switch (interactionData.InteractionType)
            {
                case InteractionTypes.Masks:
                    // The offset comes from the office linked to the patient, so each of these
                    // types pays one lookup per interaction.
                    tz = officeFacade.GetTzOffsetByPatient(_patient.PatientID);
                    //Null the seconds
                    interactionData.InteractionTime = new DateTime(interactionData.InteractionTime.Year, interactionData.InteractionTime.Month, interactionData.InteractionTime.Day, 0, 0, 0);
                    //Convert to UTC
                    interactionData.InteractionTime = Utility.ToUTCTime(interactionData.InteractionTime, tz.TimeZoneOffset);

                    IMaskPrescription maskPrescription = (IMaskPrescription)DIContext.GetObject("MaskPrescription");
                    maskPrescription.Data = (MaskPrescriptionData)interactionData;

                    maskPrescription.Save();
                    break;
                case InteractionTypes.Humidifiers:
                    tz = officeFacade.GetTzOffsetByPatient(_patient.PatientID);
                    //Null the seconds
                    interactionData.InteractionTime = new DateTime(interactionData.InteractionTime.Year, interactionData.InteractionTime.Month, interactionData.InteractionTime.Day, 0, 0, 0);
                    //Convert to UTC
                    interactionData.InteractionTime = Utility.ToUTCTime(interactionData.InteractionTime, tz.TimeZoneOffset);

                    IHumidifierPrescription humidifierPrescription = (IHumidifierPrescription)DIContext.GetObject("HumidifierPrescription");
                    humidifierPrescription.Data = (HumidifierPrescriptionData)interactionData;

                    humidifierPrescription.Save();
                    break;
                case InteractionTypes.Accessories:
                    tz = officeFacade.GetTzOffsetByPatient(_patient.PatientID);
                    //Null the seconds
                    interactionData.InteractionTime = new DateTime(interactionData.InteractionTime.Year, interactionData.InteractionTime.Month, interactionData.InteractionTime.Day, 0, 0, 0);
                    //Convert to UTC
                    interactionData.InteractionTime = Utility.ToUTCTime(interactionData.InteractionTime, tz.TimeZoneOffset);

                    IAccessoryPrescription accessoryPrescription = (IAccessoryPrescription)DIContext.GetObject("AccessoryPrescription");
                    accessoryPrescription.Data = (AccessoryPrescriptionData)interactionData;

                    accessoryPrescription.Save();
                    break;
                case InteractionTypes.Device:
                    tz = officeFacade.GetTzOffsetByPatient(_patient.PatientID);
                    //Null the seconds
                    interactionData.InteractionTime = new DateTime(interactionData.InteractionTime.Year, interactionData.InteractionTime.Month, interactionData.InteractionTime.Day, 0, 0, 0);
                    //Convert to UTC
                    interactionData.InteractionTime = Utility.ToUTCTime(interactionData.InteractionTime, tz.TimeZoneOffset);

                    IDeviceRxBO deviceRxBO = (IDeviceRxBO)DIContext.GetObject("DeviceRxBO");
                    deviceRxBO.Data = (DeviceRxData)interactionData;

                    // This local hides the userName field; unlike GetUserName, it stays empty
                    // rather than falling back to the importing user when there is no creator.
                    string userName = "";
                    if (deviceRxBO.Data.CreatedByPersonID > 0)
                    {
                        Encore.BL.Security.UserManagement userManagement = new Encore.BL.Security.UserManagement();
                        Encore.DataContainers.People.UserPersonProfile userPersonProfile = userManagement.GetUserById(deviceRxBO.Data.CreatedByPersonID);
                        userName = userPersonProfile.Username;
                    }

                    // The device prescription is saved with the creator's name and the prescriber
                    // ID carried on the data.
                    deviceRxBO.Save(userName, deviceRxBO.Data.PrescribedByPersonID);
                    break;
                case InteractionTypes.VisualInterfaceContact:
                    tz = officeFacade.GetTzOffsetByPatient(_patient.PatientID);
                    interactionData.InteractionTime = new DateTime(interactionData.InteractionTime.Year, interactionData.InteractionTime.Month, interactionData.InteractionTime.Day, 0, 0, 0);
                    interactionData.InteractionTime = Utility.ToUTCTime(interactionData.InteractionTime, tz.TimeZoneOffset);
                    patientFacade.AddPatientContact((ContactData)interactionData, companyId);
                    break;
                // Questionnaire types keep their feed time unchanged; no day truncation or UTC
                // shift is applied.
                case InteractionTypes.FOSQ:
                    IFOSQ fosq = (IFOSQ)DIContext.GetObject("FOSQ");
                    fosq.Data = (FOSQData)interactionData;
                    fosq.Save();
                    break;
                case InteractionTypes.ShortFOSQ:
                    IShortFOSQ shortFosq = (IShortFOSQ)DIContext.GetObject("ShortFOSQ");
                    shortFosq.Data = (ShortFOSQData)interactionData;
                    shortFosq.Save();
                    break;
                case InteractionTypes.ESS:
                    IESS ess = (IESS)DIContext.GetObject("ESS");
                    ess.Data = (ESSData)interactionData;
                    ess.Save();
                    break;
                // These types are stored as plain interactions with no type-specific object and no
                // time change.
                case InteractionTypes.Default:
                case InteractionTypes.Deprecated:
                case InteractionTypes.CommunicationLogEntry:
                case InteractionTypes.DocumentUpload:
                case InteractionTypes.DocumentDownload:
                case InteractionTypes.CommunicationSMS:
                case InteractionTypes.CommunicationEmail:
                case InteractionTypes.CommunicationLetter:
                case InteractionTypes.CommunicationCall:
                case InteractionTypes.ImportPatientPhoneIn:
                    patientFacade.AddInteraction(interactionData);
                    break;
                default:
                    // Types outside this list, such as the VIC and phone-in compliance types
                    // handled on the NetExtDecoupled path, throw here, and that item is rolled
                    // back.
                    throw new EncoreException("Error inserting interactions - Invalid interaction type");
            }
        }

        /// <summary>
        /// Saves one NetExtDecoupled interaction by type, with no time adjustment. Each case
        /// resolves an author through GetUserName and passes it to the save call. Compliance
        /// imports (phone-in, VIC, VIC90) go to the therapy data facade. Log and communication
        /// types other than Default are not handled here and throw.
        /// </summary>
        private void Add2XInteraction(InteractionData interactionData)
        {           
            switch (interactionData.InteractionType)
            {
                case InteractionTypes.Masks:
                    IMaskPrescription maskPrescription = (IMaskPrescription)DIContext.GetObject("MaskPrescription");
                    // Declared in this case but shared by the whole switch, which is why later
                    // cases assign it without a type.
                    string userName = GetUserName( interactionData);
                    maskPrescription.Data = (MaskPrescriptionData)interactionData;
                    maskPrescription.Save(userName);
                    break;

                case InteractionTypes.Humidifiers:
                    IHumidifierPrescription humidifierPrescription = (IHumidifierPrescription)DIContext.GetObject("HumidifierPrescription");
                    userName = GetUserName( interactionData);
                    humidifierPrescription.Data = (HumidifierPrescriptionData)interactionData;
                    humidifierPrescription.Save(userName);
                    break;

                case InteractionTypes.Accessories:
                    IAccessoryPrescription accessoryPrescription = (IAccessoryPrescription)DIContext.GetObject("AccessoryPrescription");
                    userName = GetUserName( interactionData);
                    accessoryPrescription.Data = (AccessoryPrescriptionData)interactionData;
                    accessoryPrescription.Save(userName);
                    break;

                case InteractionTypes.Device:
                    userName = GetUserName( interactionData);
                    DeviceRxData deviceRxData = (DeviceRxData)interactionData;
                    IList<EDIDC.Types.Interaction.PrescriptionHistoryDT> histories;
                    // A device prescription with no entry in PrescriptionHistories is saved with
                    // an empty history list rather than failing.
                    if (!PrescriptionHistories.TryGetValue(deviceRxData.EntityId, out histories))
                    {
                        histories = new List<Encore.EDI.DataContainers.Types.Interaction.PrescriptionHistoryDT>();
                    }
                    bulkImportFacade.InsertDevicePrecription(deviceRxData, histories, userName);
                    break;

                case InteractionTypes.FOSQ:
                    userName = GetUserName( interactionData);
                    IFOSQ fosq = (IFOSQ)DIContext.GetObject("FOSQ");
                    fosq.Data = (FOSQData)interactionData;
                    fosq.Save(userName);
                    break;

                case InteractionTypes.VisualInterfaceContact:
                    userName = GetUserName( interactionData);
                    patientFacade.AddPatientContact((ContactData)interactionData, userName, companyId);
                    break;
                case InteractionTypes.Default:
                    userName = GetUserName( interactionData);
                    // Only the Default type is stored as a plain interaction on this path.
                    patientFacade.AddInteraction(interactionData, userName, companyId);
                    break;
                case InteractionTypes.ShortFOSQ:
                    IShortFOSQ shortFosq= (IShortFOSQ)DIContext.GetObject("ShortFOSQ");
                    userName = GetUserName( interactionData);
                    shortFosq.Data = (ShortFOSQData)interactionData;
                    shortFosq.Save(userName);
                    break;
                case InteractionTypes.ESS:
                    IESS ess = (IESS)DIContext.GetObject("ESS");
                    userName = GetUserName( interactionData);
                    ess.Data = (ESSData)interactionData;
                    ess.Save(userName);
                    break;
                case InteractionTypes.ImportPatientPhoneIn:
                    userName = GetUserName(interactionData);
                    PhoneInComplianceInteractionData phoneInComplianceInteractionData = (PhoneInComplianceInteractionData)interactionData;
                    _ptFacade.InsertPhoneInData(phoneInComplianceInteractionData, userName);
                    break;
                case InteractionTypes.ImportPatientVIC:
                    ComplianceVICInteractionData complianceVICInteractionData = (ComplianceVICInteractionData)interactionData;
                    userName = GetUserName(interactionData);
                    _ptFacade.InsertComplianceVICData(complianceVICInteractionData,userName);
                    break;
                case InteractionTypes.ImportPatientVIC90:
                    ComplianceVIC90InteractionData complianceVIC90InteractionData = (ComplianceVIC90InteractionData)interactionData;
                    userName = GetUserName(interactionData);
                    _ptFacade.InsertComplianceVIC90Data(complianceVIC90InteractionData, userName);
                    break;
                default:
                    throw new EncoreException("Error inserting interactions - Invalid interaction type : " + interactionData.InteractionType.ToString());
            }
        }

        /// <summary>
        /// Same per-item transaction loop as the DIDecoupled path, without the smart-card history
        /// step: failures are logged, rolled back and turn the result false while the loop
        /// continues.
        /// </summary>
        private bool Add2XInteractions(IList<InteractionData> interactions)
        {
            bool success = true;
            InteractionData interaction = null;
            EDIDCMappers.EntityMapping importEntityMap = null;
            IDALTransaction dalTransaction = (IDALTransaction)DIContext.GetObject("DALTransaction");
            if (interactions != null && interactions.Count > 0)
            {
                for (int i = 0; i < interactions.Count; i++)
                {
                    try
                    {
                        dalTransaction.BeginTransaction();
                        interaction = _interactions[i];
                        interaction.PatientID = _patient.PatientID;
                        // Already-known GUIDs are skipped without counting as failures, so
                        // re-importing the same batch leaves the result true.
                        if (!appConfigFacade.CompanyInteractionExists(companyId, interaction.InteractionGUID))
                        {
                            Add2XInteraction(interaction);

                            importEntityMap = new EDIDCMappers.EntityMapping();
                            importEntityMap.EntityId = interaction.EntityId;
                            importEntityMap.EAGuid = interaction.InteractionGUID;
                            importEntityMap.EntityType = EDIDC.EntityType.Interaction;

                            bulkImportFacade.AddEntityMapping(userName, companyId, importEntityMap);
                            bulkImportFacade.InsertImportComplianceInteractionStatus(userName, companyId, importEntityMap.EntityId, interaction.InteractionType);
                        }

                        dalTransaction.CommitTransaction();
                    }
                    catch (System.Exception ex)
                    {
                        if (interaction != null)
                        {
                            Log.LogWarn("Error inserting interaction, InteractionType: " + interaction.InteractionTypeDescription + ", Interaction Entity ID: " + interaction.EntityId, ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                        }
                        dalTransaction.RollbackTransaction();
                        success = false;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns the username of the interaction's creator when CreatedByPersonID is positive and
        /// that user has a non-empty name; otherwise the importing UserName. For example,
        /// CreatedByPersonID 0 gives this.userName without any user lookup.
        /// </summary>
        private string GetUserName(InteractionData interaction)
        {
            string userName = string.Empty;
            if (interaction.CreatedByPersonID > 0)
            {
                Encore.BL.Security.UserManagement userManagement = new Encore.BL.Security.UserManagement();
                Encore.DataContainers.People.UserPersonProfile userPersonProfile = userManagement.GetUserById(interaction.CreatedByPersonID);
                userName = userPersonProfile.Username;
            }

            if (string.IsNullOrEmpty(userName))
            {
                userName = this.userName;
            }

            return userName;
        }

        #endregion
    }
}
