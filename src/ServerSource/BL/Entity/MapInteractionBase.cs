/*
 * Builds the common InteractionData object that starts every interaction mapping. The concrete
 * subclass is picked from the record's interaction type, and it is filled with the entity id, the
 * interaction time and the last-update time. Execute routes EP18i and EP2x records to separate
 * routines, because the two sources use different type enums and handle times differently. After
 * the type switch, a non-empty CreatedBy GUID is resolved to a local person id through the
 * bulk-import facade. Callers must set InteractionContainer, CompanyID, UserName, TimeZoneOffset
 * and InternalRecalc before Execute.
 */
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.DAL.Interface;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;
using System;
using Encore.BulkImport;
using Encore.Utilities;
using Encore.BL.Security;
using InteractionTypes = Encore.EDI.DataContainers.InteractionTypes;


namespace Encore.BL.Entity
{
	public class MapInteractionBase : IExecute
	{
		private InteractionBaseDT _interactionContainer;
		private InteractionData _interactionBase;
		
		/// <summary>
		/// Used for every CreatedBy lookup except when InternalRecalc is set.
		/// </summary>
		private BulkImportFacade _bulkImportFacade;
		private int companyId;
		private string userName;
		
		public MapInteractionBase()
		{
			_bulkImportFacade = BulkImportFacade.Factory();
			TimeZoneOffset = 0;
			// By default the offset is 0 and creator ids are resolved through import mappings
			// rather than person GUIDs.
			InternalRecalc = false;
		}
		
		public int CompanyID
		{
			get { return companyId; }
			set { companyId = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public InteractionBaseDT InteractionContainer
		{
			get { return _interactionContainer; }
			set { _interactionContainer = value; }
		}

		/// <summary>
		/// Read-only; stays null until Execute succeeds with a non-null container.
		/// </summary>
		public InteractionData InteractionBase
		{
			get { return _interactionBase; }
		}
		
		public double TimeZoneOffset { get; set; }
		public bool InternalRecalc { get; set; }

		/// <summary>
		/// With a null container nothing is mapped and no error is raised; an unsupported source
		/// throws. All exceptions reach the caller.
		/// </summary>
		public void Execute()
		{
			try
			{
				if (_interactionContainer != null)
				{
					switch (_interactionContainer.EDIDataSource)
					{
						case EDIDataSourceType.EP18i:
							Map18InteractionBase();
							break;
						case EDIDataSourceType.EP2x:
							Map2xInteractionBase();
							break;
						default:
							throw new EncoreException("Invalid EDI data source encountered : " +
																				_interactionContainer.EDIDataSource.ToString());
					}
				}
			}
			catch (System.Exception)
			{
				throw;
			}

		}
		
		/// <summary>
		/// Uses InteractionType from the EDI enum. It sets both times in UTC and, for a non-empty
		/// CreatedBy, looks the creator up as a clinician only.
		/// </summary>
		private void Map18InteractionBase()
		{
			AccessoryPrescriptionDT accessoryRxDT = null;

			// Picks the interaction time so it is not in the future. A past InteractionTime is
			// kept. A future one is replaced by LastUpdate when LastUpdate is not in the future;
			// otherwise the current time stays. Example: InteractionTime is tomorrow and
			// LastUpdate is yesterday, so LastUpdate is used; if both are tomorrow, Now is used.
			DateTime modifiedInteractionTime = DateTime.Now;
			DateTime modifiedInteractionTimeLastUpdate = _interactionContainer.LastUpdate;

			if (_interactionContainer.InteractionTime > DateTime.Now)
			{
				if (_interactionContainer.LastUpdate <= DateTime.Now)
				{
					modifiedInteractionTime = _interactionContainer.LastUpdate;
				}
			}
			else
			{
				modifiedInteractionTime = _interactionContainer.InteractionTime;
			}

			// On this path both the chosen interaction time and LastUpdate are converted with the
			// same offset.
			modifiedInteractionTime = Utility.ToUTCTime(modifiedInteractionTime, TimeZoneOffset);
			modifiedInteractionTimeLastUpdate = Utility.ToUTCTime(modifiedInteractionTimeLastUpdate, TimeZoneOffset);

			// Each case creates a different InteractionData subclass but fills the same three
			// fields. The accessory and device cases cast the container first, so a mismatched
			// container type throws here.
			switch (_interactionContainer.InteractionType)
			{
				case InteractionTypes.AccPrescription2:
					accessoryRxDT = (AccessoryPrescriptionDT) _interactionContainer;
					MaskPrescriptionData maskPrescriptionData = new MaskPrescriptionData();
					maskPrescriptionData.EntityId = accessoryRxDT.EntityId;
					maskPrescriptionData.InteractionTime = modifiedInteractionTime;
					maskPrescriptionData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = maskPrescriptionData;
					break;
				case InteractionTypes.DevPrescription2:
					accessoryRxDT = (AccessoryPrescriptionDT) _interactionContainer;
					HumidifierPrescriptionData humidifierPrescriptionData = new HumidifierPrescriptionData();
					humidifierPrescriptionData.EntityId = accessoryRxDT.EntityId;
					humidifierPrescriptionData.InteractionTime = modifiedInteractionTime;
					humidifierPrescriptionData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = humidifierPrescriptionData;
					break;
				case InteractionTypes.SensorPrescription2:
					accessoryRxDT = (AccessoryPrescriptionDT) _interactionContainer;
					AccessoryPrescriptionData accessoryPrescriptionData = new AccessoryPrescriptionData();
					accessoryPrescriptionData.EntityId = accessoryRxDT.EntityId;
					accessoryPrescriptionData.InteractionTime = modifiedInteractionTime;
					accessoryPrescriptionData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = accessoryPrescriptionData;
					break;
				case InteractionTypes.DevicePrescription:
					DevicePrescriptionDT devicePrescriptionDT = (DevicePrescriptionDT) _interactionContainer;
					DeviceRxData deviceRxData = new DeviceRxData();
					deviceRxData.EntityId = devicePrescriptionDT.EntityId;
					deviceRxData.InteractionTime = modifiedInteractionTime;
					deviceRxData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = deviceRxData;
					break;
				case InteractionTypes.PatientContact:
					ContactData patientContactData = new ContactData();
					patientContactData.EntityId = _interactionContainer.EntityId;
					patientContactData.InteractionTime = modifiedInteractionTime;
					patientContactData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = patientContactData;
					break;
				case InteractionTypes.FOSQDataCollection:
					FOSQData fosqData = new FOSQData();
					fosqData.EntityId = _interactionContainer.EntityId;
					fosqData.InteractionTime = modifiedInteractionTime;
					fosqData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = fosqData;
					break;
				case InteractionTypes.ShortFOSQDataCollection:
					ShortFOSQData shortFOSQData = new ShortFOSQData();
					shortFOSQData.EntityId = _interactionContainer.EntityId;
					shortFOSQData.InteractionTime = modifiedInteractionTime;
					shortFOSQData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = shortFOSQData;
					break;
				case InteractionTypes.ESSDataCollection:
					ESSData essData = new ESSData();
					essData.EntityId = _interactionContainer.EntityId;
					essData.InteractionTime = modifiedInteractionTime;
					essData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = essData;
					break;
				// Every therapy-style type maps to the same TherapyDownloadData class; the type
				// itself is not recorded on the object.
				case InteractionTypes.Therapy:
				case InteractionTypes.InitialDataEntry:
				case InteractionTypes.ManualTherapy:
				case InteractionTypes.DeviceHour:
				case InteractionTypes.TherapyDataError:
				case InteractionTypes.TherapyPressureData:
				case InteractionTypes.TherapyTimeInBed:
				case InteractionTypes.TherapyPatientDataError:
				case InteractionTypes.DemoTherapy:
					TherapyDownloadData therapyDownloadData = new TherapyDownloadData();
					therapyDownloadData.EntityId = _interactionContainer.EntityId;
					therapyDownloadData.InteractionTime = modifiedInteractionTime;
					therapyDownloadData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = therapyDownloadData;
					break;
				case InteractionTypes.PhoneInCompliance:
					PhoneInComplianceInteractionData phoneInComplianceData = new PhoneInComplianceInteractionData();
					phoneInComplianceData.EntityId = _interactionContainer.EntityId;
					phoneInComplianceData.InteractionTime = modifiedInteractionTime;
					phoneInComplianceData.LastUpdateTime = modifiedInteractionTimeLastUpdate;
					_interactionBase = phoneInComplianceData;
					break;
				default:
					throw new EncoreException("Error inserting interactions - Invalid interaction type");

			}

			// No fallback here: if the clinician lookup finds nothing, the facade's return value
			// is stored as is.
			if (_interactionContainer.CreatedBy != Guid.Empty)
			{
				_interactionBase.CreatedByPersonID = _bulkImportFacade.GetImportEntityEncoreAnywhereID
					(companyId, EntityType.Clinician, _interactionContainer.CreatedBy.ToString());
			}
		}
		
		/// <summary>
		/// Uses InteractionType2 from the DataContainers enum. It also covers the ComplianceVIC
		/// types, which the EP18i path lacks, and it resolves the creator through GetCreatedByID.
		/// </summary>
		private void Map2xInteractionBase()
		{
			// Unlike the EP18i path, the interaction time is converted as given, even if it lies
			// in the future.
			DateTime modifiedInteractionTime = Utility.ToUTCTime((_interactionContainer.InteractionTime), TimeZoneOffset);
			
			switch (_interactionContainer.InteractionType2)
			{
				case Encore.DataContainers.InteractionTypes.AccPrescription2:
					MaskPrescriptionData maskPrescriptionData = new MaskPrescriptionData();
					maskPrescriptionData.EntityId = _interactionContainer.EntityId;
					maskPrescriptionData.InteractionTime = modifiedInteractionTime;
					// LastUpdate is copied without time-zone conversion on this path, in every
					// case below.
					maskPrescriptionData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = maskPrescriptionData;
					break;
				case Encore.DataContainers.InteractionTypes.DevPrescription2:
					HumidifierPrescriptionData humidifierPrescriptionData = new HumidifierPrescriptionData();
					humidifierPrescriptionData.EntityId = _interactionContainer.EntityId;
					humidifierPrescriptionData.InteractionTime = modifiedInteractionTime;
					humidifierPrescriptionData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = humidifierPrescriptionData;
					break;
				case Encore.DataContainers.InteractionTypes.SensorPrescription2:
					AccessoryPrescriptionData accessoryPrescriptionData = new AccessoryPrescriptionData();
					accessoryPrescriptionData.EntityId = _interactionContainer.EntityId;
					accessoryPrescriptionData.InteractionTime = modifiedInteractionTime;
					accessoryPrescriptionData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = accessoryPrescriptionData;
					break;
				case Encore.DataContainers.InteractionTypes.DevicePrescription2:
					DeviceRxData deviceRxData = new DeviceRxData();
					deviceRxData.EntityId = _interactionContainer.EntityId;
					deviceRxData.InteractionTime = modifiedInteractionTime;
					deviceRxData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = deviceRxData;
					break;
				case Encore.DataContainers.InteractionTypes.PatientTimeline2:
					ContactData contactData = new ContactData();
					contactData.EntityId = _interactionContainer.EntityId;
					contactData.InteractionTime = modifiedInteractionTime;
					contactData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = contactData;
					break;
				case Encore.DataContainers.InteractionTypes.FOSQDataCollection2:
					FOSQData fosqData = new FOSQData();
					fosqData.EntityId = _interactionContainer.EntityId;
					fosqData.InteractionTime = modifiedInteractionTime;
					fosqData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = fosqData;
					break;
				case Encore.DataContainers.InteractionTypes.ShortFOSQDataCollection:
					ShortFOSQData shortFOSQData = new ShortFOSQData();
					shortFOSQData.EntityId = _interactionContainer.EntityId;
					shortFOSQData.InteractionTime = modifiedInteractionTime;
					shortFOSQData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = shortFOSQData;
					break;
				case Encore.DataContainers.InteractionTypes.ESSDataCollection2:
					ESSData essData = new ESSData();
					essData.EntityId = _interactionContainer.EntityId;
					essData.InteractionTime = modifiedInteractionTime;
					essData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = essData;
					break;
				case Encore.DataContainers.InteractionTypes.Therapy:
					TherapyDownloadData therapyDownloadData = new TherapyDownloadData();
					therapyDownloadData.EntityId = _interactionContainer.EntityId;
					therapyDownloadData.InteractionTime = modifiedInteractionTime;
					therapyDownloadData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = therapyDownloadData;
					break;
				case Encore.DataContainers.InteractionTypes.PhoneInCompliance:
					PhoneInComplianceInteractionData phoneInComplianceData = new PhoneInComplianceInteractionData();
					phoneInComplianceData.EntityId = _interactionContainer.EntityId;
					phoneInComplianceData.InteractionTime = modifiedInteractionTime;
					phoneInComplianceData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = phoneInComplianceData;
					break;
				case Encore.DataContainers.InteractionTypes.ComplianceVIC:
					ComplianceVICInteractionData complianceVICInteractionData = new ComplianceVICInteractionData();
					complianceVICInteractionData.EntityId = _interactionContainer.EntityId;
					complianceVICInteractionData.InteractionTime = modifiedInteractionTime;
					complianceVICInteractionData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = complianceVICInteractionData;
					break;
				case Encore.DataContainers.InteractionTypes.ComplianceVIC90:
					ComplianceVIC90InteractionData complianceVIC90InteractionData = new ComplianceVIC90InteractionData();
					complianceVIC90InteractionData.EntityId = _interactionContainer.EntityId;
					complianceVIC90InteractionData.InteractionTime = modifiedInteractionTime;
					complianceVIC90InteractionData.LastUpdateTime = _interactionContainer.LastUpdate;
					_interactionBase = complianceVIC90InteractionData;
					break;
			  default:
					throw new EncoreException("Error inserting interactions - Invalid interaction type");

			}

			// An empty CreatedBy leaves CreatedByPersonID at whatever the new data object defaults
			// to.
			if (_interactionContainer.CreatedBy != Guid.Empty)
			{
				_interactionBase.CreatedByPersonID = GetCreatedByID();
			}
		}

		/// <summary>
		/// Resolves the CreatedBy GUID to a local id, or returns whatever the last lookup produced,
		/// possibly 0 or negative.
		/// </summary>
		private int GetCreatedByID()
		{
			int retval = 0;
			// Normal imports resolve through bulk-import mappings; an internal recalculation
			// resolves the GUID directly as a person.
			if (!InternalRecalc)
			{
				//if connect these will all be clinicians, if home they will be patients. 
				retval = _bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.Clinician, _interactionContainer.CreatedBy.ToString());
				// Each later lookup runs only while the previous one gave 0 or less, in the order
				// clinician, patient, person; the first positive id is kept.
				if (retval <= 0)
				{
					retval = _bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.Patient, _interactionContainer.CreatedBy.ToString());
				}
        if (retval <= 0)
        {
          retval = _bulkImportFacade.GetImportEntityEncoreAnywhereID(companyId, EntityType.Person, _interactionContainer.CreatedBy.ToString());
        }

				// As a last resort the creator is taken to be the clinician tied to UserName,
				// after logging the missing mapping.
				if (retval <= 0)
				{
					Logger.Log.LogWarn("Unable to find created by user id. Entity ID  : " +
									 _interactionContainer.CreatedBy + " Company ID : " + companyId, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
					UserFacade userFacade = UserFacade.Factory();
					retval = userFacade.GetClinicianIDByUser(userName);
				}
			}
			else
			{
				// Resolved from the DI container by name on each call, so a PersonDataAccess
				// registration must exist when InternalRecalc is true.
				IPersonDataAccess iPersonDataAccess =
					(IPersonDataAccess) Encore.DI.DIContext.GetObject("PersonDataAccess");
				retval = iPersonDataAccess.GetPersonIDByGuid(_interactionContainer.CreatedBy);
			}

		    return retval;
		}
	}
}
