/*
 * Maps one imported accessory prescription record from an EDI feed onto the application's mask,
 * humidifier or accessory prescription business object. Execute picks a mapping path from the
 * record's data source. Each path picks a populate method from the equipment type or the
 * interaction type. That method fills the data object already held in InteractionBase, resolves
 * the equipment and prescriber IDs, and validates the result. InteractionBase is both input and
 * output, so the caller must set it, along with CompanyID and AccessoryPrescriptionContainer,
 * before calling Execute.
 */
using System;
using Encore.BL.Interface.Prescription;
using Encore.BL.Infrastructure;
using Encore.BulkImport;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.EDI.DataContainers;
using Encore.CoreExceptions;
using EDIDataContainers = Encore.EDI.DataContainers;
using Encore.DI;
using Encore.BL.Interface;
using Encore.EDI.DataContainers.Types.Interaction;
using InteractionTypes = Encore.DataContainers.InteractionTypes;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Implements IExecute, so callers configure the three public properties and then invoke
    /// Execute; the class keeps no other state between calls.
    /// </summary>
    public class MapAccessoryPrescription: IExecute
    {
        /// <summary>
        /// Facade used to turn import GUIDs into application entity IDs, for both the equipment and
        /// the prescribing person.
        /// </summary>
        private BulkImportFacade _bulkImportFacade = null;

        public MapAccessoryPrescription()
        {
            // The facade is created once per instance here and reused by every populate method.
            this._bulkImportFacade = BulkImportFacade.Factory();
        }

        /// <summary>
        /// Company scope passed to every facade and data-access lookup, so IDs resolve only within
        /// this company's imported entities.
        /// </summary>
        public int CompanyID { get; set; }
        /// <summary>
        /// Source record from the EDI import; when it is null, Execute does nothing.
        /// </summary>
        public AccessoryPrescriptionDT AccessoryPrescriptionContainer { get; set; }
        /// <summary>
        /// Must already hold a data object of the type matching the record (for example
        /// MaskPrescriptionData for a mask), because the populate methods cast it; on success it is
        /// replaced with the populated business object's data.
        /// </summary>
        public InteractionData InteractionBase { get; set; }

        /// <summary>
        /// Execute Mapp
        /// </summary>
        public void Execute()
        {
            // A null container skips all mapping without an error, leaving InteractionBase as it
            // was.
            try
            {
                if (this.AccessoryPrescriptionContainer != null)
                {
                    switch (this.AccessoryPrescriptionContainer.EDIDataSource)
                    {
                        case EDIDataSourceType.ECN18:
                            this.MapEncore18Prescription();
                            break;
                        case EDIDataSourceType.ECN21:
                            this.MapEncore21Prescription();
                            break;
                        default:
                            // Any data source other than the two handled ones is rejected here,
                            // before any lookup is made.
                            throw new EncoreException("Invalid EDIDataSourceType encountered");
                    }
                }
            }
            catch (System.Exception)
            {
                // Rethrows with the original stack trace intact, so callers see exceptions from
                // the populate methods as they were raised.
                throw;
            }
        }

        /// <summary>
        /// Map Ecnore18 Accessory Prescription
        /// </summary>
        private void MapEncore18Prescription()
        {
            // Must run before the switch: the populate methods use EquipmentType2 for the lookup
            // by description when the record has no equipment GUID.
            this.AccessoryPrescriptionContainer.EquipmentType2 = this.MapEquipmentType(this.AccessoryPrescriptionContainer.EquipmentType);
            // Here the branch is chosen by the feed's equipment type; None or any unlisted value
            // matches no case and leaves InteractionBase unchanged.
            switch (this.AccessoryPrescriptionContainer.EquipmentType)
            {
                case EDIDataContainers.EquipmentType.Mask:      
                    this.InteractionBase = ((BusinessLogicObject<MaskPrescriptionData>)this.PopulateMaskPrescriptionBusinessObject()).Data;
                    break;

                case EDIDataContainers.EquipmentType.Humidifier:
                    this.InteractionBase = ((BusinessLogicObject<HumidifierPrescriptionData>)this.PopulateHumidifierBusinessObject()).Data;
                    break;

                case EDIDataContainers.EquipmentType.Other:
                    this.InteractionBase = ((BusinessLogicObject<AccessoryPrescriptionData>)this.PopulateAccessoryPrescriptionBusinessObject()).Data;
                    break;
            }
        }

        /// <summary>
        /// Map Ecnore21 Accessory Prescription
        /// </summary>
        private void MapEncore21Prescription()
        {
            // Unlike the ECN18 path, this one does not set EquipmentType2, so a lookup by
            // description uses whatever value the container already carries.
            switch (this.AccessoryPrescriptionContainer.InteractionType2)
            {
                case InteractionTypes.MaskPrescription:
                    this.InteractionBase = ((BusinessLogicObject<MaskPrescriptionData>)this.PopulateMaskPrescriptionBusinessObject()).Data;
                    break;

                case InteractionTypes.HumidifierPrescription:
                    this.InteractionBase = ((BusinessLogicObject<HumidifierPrescriptionData>)this.PopulateHumidifierBusinessObject()).Data;
                    break;

                // Filter and tubing prescriptions are accepted, but nothing is mapped for them and
                // InteractionBase is left as supplied.
                case InteractionTypes.FilterPrescription:
                case InteractionTypes.TubingPrescription:
                    break;

                // A chin strap prescription goes through the same accessory mapping as the ECN18
                // Other equipment type.
                case InteractionTypes.ChinStrapPrescription:
                    this.InteractionBase = ((BusinessLogicObject<AccessoryPrescriptionData>)this.PopulateAccessoryPrescriptionBusinessObject()).Data;
                    break;
            }
        }

        /// <summary>
        /// Populate mask precription business object
        /// </summary>
        private IMaskPrescription PopulateMaskPrescriptionBusinessObject()
        {
            EquipmentData equipmentData = null;
            // The business object is resolved by name from the DI container and then viewed as its
            // generic base to reach Data and IsValid.
            IMaskPrescription maskPrescriptionBO = (IMaskPrescription)DIContext.GetObject("MaskPrescription");
            BusinessLogicObject<MaskPrescriptionData> maskPrescription = (BusinessLogicObject<MaskPrescriptionData>)maskPrescriptionBO;
            // Reuses the caller's data object rather than creating one; an InteractionBase of
            // another type makes this cast throw InvalidCastException.
            maskPrescription.Data = (MaskPrescriptionData)this.InteractionBase;
            maskPrescription.Data.Comments = this.AccessoryPrescriptionContainer.Comments;

            // A GUID means the equipment was part of the bulk import, so its ID comes from the
            // import mapping; otherwise the equipment is looked up by description.
            if (this.AccessoryPrescriptionContainer.EquipmentGUID != Guid.Empty)
            {
                equipmentData = new EquipmentData(DataContainers.EquipmentType.Mask);
                equipmentData.ID = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(this.CompanyID, EntityType.Equipment, this.AccessoryPrescriptionContainer.EquipmentGUID.ToString());
                equipmentData.Description = this.AccessoryPrescriptionContainer.Description;
            }
            else
            {
                IEDIImportDataAccess ediImportDataAccess = (IEDIImportDataAccess)DIContext.GetObject("EDIImportDataAccess");
                // The lookup by description uses the application equipment type in EquipmentType2
                // together with the raw description from the feed.
                equipmentData = ediImportDataAccess.GetEDIEquipmentByDescription(this.CompanyID, this.AccessoryPrescriptionContainer.EquipmentType2, this.AccessoryPrescriptionContainer.Description);
            }

            //populate equipment information
            maskPrescription.Data.Equipment.ID = equipmentData.ID;
            // Only the ID and description are copied from equipmentData; the equipment type passed
            // to its constructor is not carried over.
            maskPrescription.Data.Equipment.Description = equipmentData.Description;
            // The serial or lot number always comes from the feed, whichever way the equipment was
            // resolved.
            maskPrescription.Data.Equipment.SerialNumber = this.AccessoryPrescriptionContainer.SerialNumber_LotNumber;
            // An empty prescriber GUID leaves PrescribedByPersonID at whatever the supplied data
            // object already held.
            if (this.AccessoryPrescriptionContainer.PrescribedBy != Guid.Empty)
            {
                maskPrescription.Data.PrescribedByPersonID = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(this.CompanyID, EntityType.Person, this.AccessoryPrescriptionContainer.PrescribedBy.ToString());
            }

            //check if equipment (mask) is found
            if (maskPrescription.Data.Equipment.ID == 0)
            {
                // An ID of 0 is treated as "not found". This mask path throws EncoreException,
                // while the humidifier and other paths throw EncoreSystemException, so callers
                // filtering by exception type see different types here.
                throw new EncoreException("Could not find matching equipment (mask)");
            }

            //validate business object
            if (!maskPrescription.IsValid)
            {
                // Validation runs only after the equipment ID check, so a missing mask is reported
                // as such rather than as an invalid prescription.
                throw new EncoreException("Mask prescription is invalid");
            }

            // The interface reference is returned, and the caller casts it back to the generic
            // base to read Data.
            return maskPrescriptionBO;
        }

        /// <summary>
        /// Populate humidifier precription business object
        /// </summary>
        private IHumidifierPrescription PopulateHumidifierBusinessObject()
        {
            EquipmentData equipmentData = null;
            IHumidifierPrescription humidifierPrescriptionBO = (IHumidifierPrescription)DIContext.GetObject("HumidifierPrescription");
            BusinessLogicObject<HumidifierPrescriptionData> humidifierPrescription = (BusinessLogicObject<HumidifierPrescriptionData>)humidifierPrescriptionBO;
            // Same precondition as the mask path: InteractionBase must be a
            // HumidifierPrescriptionData, or this cast throws.
            humidifierPrescription.Data = (HumidifierPrescriptionData)this.InteractionBase;
            humidifierPrescription.Data.Comments = this.AccessoryPrescriptionContainer.Comments;

            if (this.AccessoryPrescriptionContainer.EquipmentGUID != Guid.Empty)
            {
                // The equipment type is built as Humidifier here, though only the ID and
                // description are used afterwards.
                equipmentData = new EquipmentData(DataContainers.EquipmentType.Humidifier);
                equipmentData.ID = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(this.CompanyID, EntityType.Equipment, this.AccessoryPrescriptionContainer.EquipmentGUID.ToString());
                equipmentData.Description = this.AccessoryPrescriptionContainer.Description;
            }
            else
            {
                IEDIImportDataAccess ediImportDataAccess = (IEDIImportDataAccess)DIContext.GetObject("EDIImportDataAccess");
                equipmentData = ediImportDataAccess.GetEDIEquipmentByDescription(this.CompanyID, this.AccessoryPrescriptionContainer.EquipmentType2, this.AccessoryPrescriptionContainer.Description);
            }

            //populate equipment information
            humidifierPrescription.Data.Equipment.ID = equipmentData.ID;
            humidifierPrescription.Data.Equipment.Description = equipmentData.Description;
            humidifierPrescription.Data.Equipment.SerialNumber = this.AccessoryPrescriptionContainer.SerialNumber_LotNumber;
            if (this.AccessoryPrescriptionContainer.PrescribedBy != Guid.Empty)
            {
                humidifierPrescription.Data.PrescribedByPersonID = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(this.CompanyID, EntityType.Person, this.AccessoryPrescriptionContainer.PrescribedBy.ToString());
            }

            //check if equipment (humidifer) is found
            if (humidifierPrescription.Data.Equipment.ID == 0)
            {
                // This path reports missing equipment with EncoreSystemException rather than
                // EncoreException.
                throw new EncoreSystemException("Could not find matching equipment (humidifer)");
            }

            //validate business object
            if (!humidifierPrescription.IsValid)
            {
                throw new EncoreException("Humidifier prescription is invalid");
            }

            return humidifierPrescriptionBO;
        }

        /// <summary>
        /// Populate accessory precription business object
        /// </summary>
        private IAccessoryPrescription PopulateAccessoryPrescriptionBusinessObject()
        {
            EquipmentData equipmentData = null;
            IAccessoryPrescription accessoryPrescriptionBO = (IAccessoryPrescription)DIContext.GetObject("AccessoryPrescription");
            BusinessLogicObject<AccessoryPrescriptionData> accessoryPrescription = (BusinessLogicObject<AccessoryPrescriptionData>)accessoryPrescriptionBO;
            // InteractionBase must be an AccessoryPrescriptionData here; both ECN18 Other and
            // ECN21 chin strap records reach this method.
            accessoryPrescription.Data = (AccessoryPrescriptionData)this.InteractionBase;
            accessoryPrescription.Data.Comments = this.AccessoryPrescriptionContainer.Comments;

            if (this.AccessoryPrescriptionContainer.EquipmentGUID != Guid.Empty)
            {
                // The Other equipment type is used for every accessory that is not a mask or a
                // humidifier.
                equipmentData = new EquipmentData(DataContainers.EquipmentType.Other);
                equipmentData.ID = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(this.CompanyID, EntityType.Equipment, this.AccessoryPrescriptionContainer.EquipmentGUID.ToString());
                equipmentData.Description = this.AccessoryPrescriptionContainer.Description;
            }
            else
            {
                IEDIImportDataAccess ediImportDataAccess = (IEDIImportDataAccess)DIContext.GetObject("EDIImportDataAccess");
                equipmentData = ediImportDataAccess.GetEDIEquipmentByDescription(this.CompanyID, this.AccessoryPrescriptionContainer.EquipmentType2, this.AccessoryPrescriptionContainer.Description);
            }

            //populate equipment information
            accessoryPrescription.Data.Equipment.ID = equipmentData.ID;
            accessoryPrescription.Data.Equipment.Description = equipmentData.Description;
            accessoryPrescription.Data.Equipment.SerialNumber = this.AccessoryPrescriptionContainer.SerialNumber_LotNumber;
            if (this.AccessoryPrescriptionContainer.PrescribedBy != Guid.Empty)
            {
                accessoryPrescription.Data.PrescribedByPersonID = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(this.CompanyID, EntityType.Person, this.AccessoryPrescriptionContainer.PrescribedBy.ToString());
            }

            // A zero ID means neither the import mapping nor the lookup by description matched any
            // equipment.
            if (accessoryPrescription.Data.Equipment.ID == 0)
            {
                throw new EncoreSystemException("Could not find matching equipment (other)");
            }

            //validate business object
            if (!accessoryPrescription.IsValid)
            {
                // Reached only when the equipment was found but the populated object fails its own
                // validation rules.
                throw new EncoreException("Accessory (Other) prescription is invalid");
            }

            return accessoryPrescriptionBO;
        }

        /// <summary>
        /// Maps Equipment Type Ecore 18 to Ecore 21 enum
        /// </summary>
        public DataContainers.EquipmentType MapEquipmentType(EDIDataContainers.EquipmentType equipmentType)
        {                        
            // Maps the EDI enum onto the application enum one to one for Mask, Humidifier and
            // Other. None and any unlisted value fall through to None; for example, an unknown
            // numeric value cast to the EDI enum yields None.
            switch (equipmentType)
            {
                case Encore.EDI.DataContainers.EquipmentType.Mask:
                    return Encore.DataContainers.EquipmentType.Mask;
                case Encore.EDI.DataContainers.EquipmentType.Humidifier:
                    return Encore.DataContainers.EquipmentType.Humidifier;
                case Encore.EDI.DataContainers.EquipmentType.Other:
                    return Encore.DataContainers.EquipmentType.Other;
                case Encore.EDI.DataContainers.EquipmentType.None:
                default:
                    return Encore.DataContainers.EquipmentType.None;
            }            
        }
    }
}
