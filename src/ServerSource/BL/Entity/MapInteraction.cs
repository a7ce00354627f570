/*
 * Turns one imported interaction record into an InteractionData object for the business layer. The
 * container must be an EP18i or an EP2x record. Callers set CompanyID, UserName, TimeZoneOffset
 * and InteractionContainer, then call the Execute overload for the record's source, and read the
 * result from InteractionBase when it returns true. Each run first asks the bulk-import facade
 * whether the entity already has an InteractionGUID, then has MapInteractionBase build the common
 * base object. If no GUID exists, a per-type helper fills in the type-specific details. Failures
 * are logged and reported as false rather than thrown.
 */
using System;
using System.Collections.Generic;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.BulkImport;
using Encore.Utilities;
using InteractionTypes = Encore.EDI.DataContainers.InteractionTypes;

namespace Encore.BL.Entity
{
	public class MapInteraction
	{
		/// <summary>
		/// Input record for the mapping; the per-type helpers cast it to their own container type,
		/// so its runtime type must match its interaction type.
		/// </summary>
		private InteractionBaseDT _interactionContainer;
		/// <summary>
		/// Output of the mapping, replaced first by the base mapper and then, possibly, by a
		/// per-type helper's result.
		/// </summary>
		private InteractionData _interactionBase;
	
		/// <summary>
		/// Created once in the constructor and used only for the existing-GUID lookup.
		/// </summary>
		private BulkImportFacade bulkImportFacade;

		private int companyId;
		private string userName;
		
		public MapInteraction()
		{
			bulkImportFacade = BulkImportFacade.Factory();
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
	
		public InteractionData InteractionBase
		{
			get { return _interactionBase; }
			set { _interactionBase = value; }
		}
	
		/// <summary>
		/// Only passed on to MapInteractionBase, which uses it when converting interaction times to
		/// UTC.
		/// </summary>
		public double TimeZoneOffset { get; set; }

		/// <summary>
		/// Maps an EP18i record: validates the entity id and source, builds the base object, then,
		/// when no existing GUID is found, runs the type-specific mapper. The dictionary is used
		/// only for DevicePrescription records. Returns true on success; any exception is logged
		/// and gives false.
		/// </summary>
		public bool Execute(Dictionary<string, bool> devicePrescriptionsSentViaSmartCard)
		{
			EncoreIdentity encoreIdentity = null;
			bool retVal = false;
			try
			{
				// A null container, a null entity id or an empty entity id are all rejected by the
				// throw in the else branch, which the catch below turns into a false result.
				if( _interactionContainer != null && _interactionContainer.EntityId != null && _interactionContainer.EntityId.Length > 0 )
				{
					// This overload accepts only EP18i; EP2x records must go through the
					// parameterless Execute.
					if( _interactionContainer.EDIDataSource != EDIDataSourceType.EP18i )
					{
						throw new EncoreException("This method is for EP1.8i mapping. Invalid EDIData Source Encountered : " + _interactionContainer.EDIDataSource.ToString());
					}
					// The lookup runs before the base mapping, so its result decides below whether
					// the per-type mapping happens at all.
					Guid encoreAnywhereGUID = bulkImportFacade.GetImportEntityEncoreAnywhereGUID
						(companyId, EntityType.Interaction, _interactionContainer.EntityId);

					// The base mapper must run first, because every per-type helper starts from
					// the object it produces in InteractionBase.
					MapInteractionBase mib = new MapInteractionBase();
					mib.InteractionContainer = _interactionContainer;
					mib.CompanyID = companyId;
					mib.UserName = userName;
			    mib.TimeZoneOffset = TimeZoneOffset;
					mib.Execute();

					_interactionBase = mib.InteractionBase;
		
					// When the facade returns a GUID, the record is treated as already known: it
					// keeps only the base mapping and is given that GUID, and no type-specific
					// mapping is done.
					if( encoreAnywhereGUID != Guid.Empty )
					{
						_interactionBase.InteractionGUID = encoreAnywhereGUID;
					}
					else
					{
						// Therapy-style types and PhoneInCompliance need nothing beyond the base
						// object here; every other listed type is replaced by a helper's richer
						// result.
						switch( _interactionContainer.InteractionType )
						{
							case InteractionTypes.Therapy:
							case InteractionTypes.InitialDataEntry:
							case InteractionTypes.ManualTherapy:
							case InteractionTypes.DeviceHour:
							case InteractionTypes.TherapyDataError:
							case InteractionTypes.TherapyPressureData:
							case InteractionTypes.TherapyTimeInBed:
							case InteractionTypes.TherapyPatientDataError:
							case InteractionTypes.DemoTherapy:
							case InteractionTypes.PhoneInCompliance:
								break;
						
							//mask, humidifier , accessory are not currently used 
							//just mapped here for future development to have a similar structure to other device prescriptions
							case InteractionTypes.AccPrescription2:
							case InteractionTypes.DevPrescription2:
							case InteractionTypes.SensorPrescription2:
								// All three accessory types share one helper, which casts the
								// container to AccessoryPrescriptionDT.
								_interactionBase = MapAccessoryPrescription();
								break;
							case InteractionTypes.DevicePrescription:
								_interactionBase = MapDevicePrescription(devicePrescriptionsSentViaSmartCard); 
								break;
							case InteractionTypes.PatientContact:
								_interactionBase = MapPatientContact();
								break;
							case InteractionTypes.FOSQDataCollection:
								_interactionBase = MapFosq();
								break;
							case InteractionTypes.ShortFOSQDataCollection:
								_interactionBase = MapShortFosq();
							break;
							case InteractionTypes.ESSDataCollection:
								_interactionBase = MapESS(); 
							break;
							default:
								// Any unlisted type ends in this exception and therefore a false
								// return, even though InteractionBase already holds the base
								// object.
								throw new EncoreException("Error inserting interactions - Invalid interaction type");
						}
					}
					// Reached only when no step threw, so true means InteractionBase holds a
					// complete mapping.
					retVal = true;
				}
				else
				{
					throw new EncoreException("Interaction entity id is required");
				}
			}
			catch (System.Exception eX)
			{
				// Exceptions are not rethrown; the entity id is added to the log only when the
				// container exists, and the caller sees only the false return.
				Logger.Log.LogError(("Error mapping interaction - " + ErrorInformation.Get(encoreIdentity, EntityType.Interaction, _interactionContainer != null ? _interactionContainer.EntityId : null)), eX, eX.GetType());
			}

			return retVal;
		}
		
		/// <summary>
		/// Maps an EP2x record using the same entity-id checks as the EP18i overload. EP2x work is
		/// done in MapEP2XInteractions inside the try, so its exceptions are also logged and turned
		/// into false.
		/// </summary>
		public bool Execute()
		{
			EncoreIdentity encoreIdentity = null;
			bool retVal = false;
			
			try
			{
				if( _interactionContainer != null && _interactionContainer.EntityId != null && _interactionContainer.EntityId.Length > 0 )
				{
					if( _interactionContainer.EDIDataSource == EDIDataSourceType.EP2x )
					{
						retVal = MapEP2XInteractions();
					}
					else
					{
						throw new EncoreException("Invalid EDI Data Source Encoutered.");
					}
				}
				else
				{
					throw new EncoreException("Interaction entity id is required");
				}
			}
			catch (System.Exception eX)
			{
				Logger.Log.LogError(("Error mapping interaction - " + ErrorInformation.Get(encoreIdentity, EntityType.Interaction, _interactionContainer != null ? _interactionContainer.EntityId : null)), eX, eX.GetType());
			}
			return retVal;
		}

		/// <summary>
		/// Follows the same steps as the EP18i path, except that it switches on InteractionType2.
		/// It returns true once a case completes; invalid types throw to the caller's catch.
		/// </summary>
		private Boolean MapEP2XInteractions()
		{		
			Guid encoreAnywhereGUID = bulkImportFacade.GetImportEntityEncoreAnywhereGUID
				(companyId, EntityType.Interaction, _interactionContainer.EntityId);
			MapInteractionBase mib = new MapInteractionBase();
			mib.InteractionContainer = _interactionContainer;
			mib.CompanyID = companyId;
			mib.UserName = userName;
		  mib.TimeZoneOffset = TimeZoneOffset;
			mib.Execute();

			_interactionBase = mib.InteractionBase;
		
			if( encoreAnywhereGUID != Guid.Empty )
			{
				_interactionBase.InteractionGUID = encoreAnywhereGUID;
			}
			else
			{
				switch (_interactionContainer.InteractionType2)
				{
					// On this path only Therapy keeps the bare base object; PhoneInCompliance gets
					// its own mapper here, unlike on the EP18i path.
					case Encore.DataContainers.InteractionTypes.Therapy:
						break;
					case Encore.DataContainers.InteractionTypes.AccPrescription2:
					case Encore.DataContainers.InteractionTypes.DevPrescription2:
					case Encore.DataContainers.InteractionTypes.SensorPrescription2:
						_interactionBase = MapAccessoryPrescription();
						break;
					case Encore.DataContainers.InteractionTypes.DevicePrescription2:
						// A single interaction type is served by two container classes, so the
						// helper picks the mapper from the container's runtime type.
						_interactionBase = MapDevicePrecription2();
						break;
					case Encore.DataContainers.InteractionTypes.PatientTimeline2:
						_interactionBase = MapPatientContact();
						break;
					case Encore.DataContainers.InteractionTypes.FOSQDataCollection2:
						_interactionBase = MapFosq();
						break;
					case Encore.DataContainers.InteractionTypes.ShortFOSQDataCollection:
						_interactionBase = MapShortFosq();
						break;
					case Encore.DataContainers.InteractionTypes.ESSDataCollection2:
						_interactionBase = MapESS();
						break;
					case Encore.DataContainers.InteractionTypes.PhoneInCompliance:
						_interactionBase = MapPhoneInCompliance();
						break;
					case Encore.DataContainers.InteractionTypes.ComplianceVIC:
						_interactionBase = MapComplianceVIC();
						break;
					case Encore.DataContainers.InteractionTypes.ComplianceVIC90:
						_interactionBase = MapComplianceVIC90();
						break;
					default:
						throw new EncoreException("Error inserting interactions - Invalid interaction type");
				}
			}
			return true;
		}

		/// <summary>
		/// Each helper follows the same pattern: seed the mapper with the current base object and
		/// the cast container, run it, and return the mapper's InteractionBase. A cast to the wrong
		/// container type throws InvalidCastException, which Execute logs.
		/// </summary>
		private InteractionData MapAccessoryPrescription()
		{
			MapAccessoryPrescription mapAccessoryPrescription = new MapAccessoryPrescription();
			mapAccessoryPrescription.InteractionBase = _interactionBase;
			mapAccessoryPrescription.AccessoryPrescriptionContainer = (AccessoryPrescriptionDT) _interactionContainer;
			mapAccessoryPrescription.CompanyID = companyId;
			mapAccessoryPrescription.Execute();

			return mapAccessoryPrescription.InteractionBase;
		}

		private InteractionData MapDevicePrescription(Dictionary<string, bool> devicePrescriptionsSentViaSmartCard)
		{
			MapDevicePrescription mapDevicePrescription = new MapDevicePrescription();
			mapDevicePrescription.InteractionBase = _interactionBase;
			mapDevicePrescription.DevicePrescriptionContainer = (DevicePrescriptionDT) _interactionContainer;
			mapDevicePrescription.CompanyID = companyId;
			mapDevicePrescription.Execute(devicePrescriptionsSentViaSmartCard);
			return mapDevicePrescription.InteractionBase;
		}

		/// <summary>
		/// The only helper that also receives the user name besides the company id.
		/// </summary>
		private InteractionData MapPatientContact()
		{
			MapPatientContact mapPatientContact = new MapPatientContact();
			mapPatientContact.InteractionBase = _interactionBase;
			mapPatientContact.PatientContactContainer = (PatientContactDT) _interactionContainer;
			mapPatientContact.CompanyID = companyId;
			mapPatientContact.UserName = userName;
			mapPatientContact.Execute();
			return mapPatientContact.InteractionBase;
		}
		
		/// <summary>
		/// The FOSQ, ShortFOSQ, ESS, PhoneInCompliance and ComplianceVIC helpers are given neither
		/// the company id nor the user name.
		/// </summary>
		private InteractionData MapFosq()
		{
			MapFOSQ mapFosq = new MapFOSQ();
			mapFosq.InteractionBase = _interactionBase;
			mapFosq.FOSQContainer = (FOSQDT) _interactionContainer;
			mapFosq.Execute();
			return mapFosq.InteractionBase;
		}

		private InteractionData MapShortFosq()
		{
			MapShortFOSQ mapShortFosq = new MapShortFOSQ();
			mapShortFosq.InteractionBase = _interactionBase;
			mapShortFosq.ShortFOSQContainer = (ShortFOSQDT) _interactionContainer;
			mapShortFosq.Execute();
			return mapShortFosq.InteractionBase;
		}

		private InteractionData MapESS()
		{
			MapESS mapESS= new MapESS();
			mapESS.InteractionBase = _interactionBase;
			mapESS.ESSContainer = (ESSDT) _interactionContainer;
			mapESS.Execute();
			return mapESS.InteractionBase;
		}

		/// <summary>
		/// Matches exact runtime types with GetType, so a subclass of either container does not
		/// qualify. Any other type throws.
		/// </summary>
		private InteractionData MapDevicePrecription2()
		{
			if (_interactionContainer.GetType() == typeof(DevicePrescription2DT))
			{
				MapDevicePrescription2 mapDevicePrescription2 = new MapDevicePrescription2();
				mapDevicePrescription2.InteractionBase = _interactionBase;
				mapDevicePrescription2.DevicePrescriptionContainer = (DevicePrescription2DT)_interactionContainer;
				mapDevicePrescription2.CompanyID = companyId;
				mapDevicePrescription2.Execute();
				return mapDevicePrescription2.InteractionBase;
			}
			if (_interactionContainer.GetType() == typeof(DevicePrescription3DT))
			{
				MapDevicePrescription3 mapDevicePrescription3 = new MapDevicePrescription3();
				mapDevicePrescription3.InteractionBase = _interactionBase;
				mapDevicePrescription3.DevicePrescriptionContainer = (DevicePrescription3DT)_interactionContainer;
				mapDevicePrescription3.CompanyID = companyId;
				mapDevicePrescription3.Execute();
				return mapDevicePrescription3.InteractionBase;
			}
			throw new EncoreException("Invalid Device Prescription Data Container Type");
		}

		private InteractionData MapPhoneInCompliance()
		{
			MapPhoneInCompliance mapPhoneInCompliance = new MapPhoneInCompliance();
			mapPhoneInCompliance.InteractionBase = _interactionBase;
			mapPhoneInCompliance.PhoneInComplianceContainer = (PhoneInComplianceDT)_interactionContainer;
			mapPhoneInCompliance.Execute();
			return mapPhoneInCompliance.InteractionBase;
		}

		private InteractionData MapComplianceVIC()
		{
			MapComplianceVIC mapComplianceVIC = new MapComplianceVIC();
			mapComplianceVIC.InteractionBase = _interactionBase;
			mapComplianceVIC.ComplianceVICContainer = (ComplianceVICDT)_interactionContainer;
			mapComplianceVIC.Execute();
			return mapComplianceVIC.InteractionBase;
		}

		private InteractionData MapComplianceVIC90()
		{
			MapComplianceVIC90 mapComplianceVIC90 = new MapComplianceVIC90();
			mapComplianceVIC90.InteractionBase = _interactionBase;
			mapComplianceVIC90.ComplianceVIC90Container = (ComplianceVIC90DT)_interactionContainer;
			mapComplianceVIC90.Execute();
			return mapComplianceVIC90.InteractionBase;
		}

	}
}
