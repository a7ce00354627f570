/*!
* \file     BL/Entity/DataDrivenRxConversion.cs
* \brief    Data Driven Rx Conversion.
*
* Reconcile patient prescription.
*
* \date       2016-8-4
* \language   C#
*
* Data return:
*            1, Successfully - true.
*            2, not successfully - false.
*            
*/

using System;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;

using Encore.Logger;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;
using InteractionTypes = Encore.DataContainers.InteractionTypes;
using Encore.DataContainers;
using Encore.DataContainers.People;
using Encore.DataContainers.Prescription;
using Encore.DI;
using Encore.DAL.Interface.PatientTherapyData;
using Encore.DAL.Interface.EPBulkExport;
using Encore.DAL.Interface.ProductSupport;
using Encore.BL.Infrastructure;
using Encore.BL.EDIBulkExport;
using Encore.BL.Interface.Prescription;
using Encore.BulkImport;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Stateless holder for one conversion routine; every call gets its own data-access objects, so
    /// calls share no state.
    /// </summary>
    public static class DataDrivenRxConversion
    {
        /// <summary>
        /// DataDrivenPrescriptionConversion has single responsibility convting prescription to data driven prescription.
        /// </summary>
        /// <param name="patientID">The parameter is int. Data driven prescription will be converted by this parameter 
        /// in database in the background.</param>
        /// <returns>It returns bool because it will facilitate the test work.</returns>
        public static bool ConvertDataDrivenPrescriptionData(int patientID)
        {
            // Used after each successful conversion to delete the old interaction, and in some
            // accessory cases to move its reminders.
            IPatientRecalculationDataAccess patientRecalcDataAccess = (IPatientRecalculationDataAccess)DIContext.GetObject("PatientRecalculationDataAccess");
            // Only the outer catch sets this to false. A single prescription that fails is logged
            // in its own catch and still leaves the result true.
            bool returnValue = true;
            
            EDIBulkExporter bulkExporter = new EDIBulkExporter();

            try
            {
                // Device prescriptions come grouped under int keys; only the values are walked
                // below, so the keys do not affect the conversion.
                IDictionary<int, IList<InteractionBaseDT>> prescriptionCollection = bulkExporter.GetDevicePrescriptions_DataDrivenConversion(patientID);
                PatientFacade patientFacade = PatientFacade.Factory();
                // The company ID drives the user lookup and is passed to every mapper and to each
                // delete and reminder move.
                int companyId = patientFacade.GetPatientCompanyId(patientID); 
                
                //Get company admin user.
                IProductSupportUserDataAccess userDataAccess = (IProductSupportUserDataAccess)DIContext.GetObject("UserDataAccess");
                // Only the first user that the enumeration yields is taken; the order depends on
                // the data access.
                IEnumerable<UserPersonProfile> adminUsers = userDataAccess.GetCompanyAdminUsersForCompany(companyId);
                UserPersonProfile adminUser = null;
                if (adminUsers != null)
                {
                    foreach (UserPersonProfile user in adminUsers)
                    {
                        //Get first one and exit the loop.
                        adminUser = user;
                        break;
                    }
                }

                // The user name falls back in order from company admin to office admin to
                // clinician. If all of them come back empty, an error is logged but the conversion
                // still runs with that empty or null name.
                string userName = string.Empty;
                if (adminUser != null && adminUser.Username != null)
                {
                    userName = adminUser.Username;
                }
                else
                {
                    IEDIExportDataAccess dataAccess = (IEDIExportDataAccess)DIContext.GetObject("EDIExportDataAccess");

                    //Use any username
                    userName = dataAccess.GetOfficeAdminUserForCompany(companyId);
                    if (string.IsNullOrEmpty(userName))
                    {
                        userName = dataAccess.GetClinicianForCompany(companyId);

                        if (string.IsNullOrEmpty(userName))
                        {
                            Log.LogError("Error finding the admin user for the company.", MethodInfo.GetCurrentMethod().DeclaringType);
                        }
                    }
                }

                // Missing or null collections are skipped quietly, so a patient with no device
                // prescriptions goes straight on to accessories.
                if (prescriptionCollection != null && prescriptionCollection.Values  != null)
                {
                    foreach (IList<InteractionBaseDT> prescriptionList in prescriptionCollection.Values)
                    {
                        if (prescriptionList != null)
                        {
                            foreach (InteractionBaseDT prescriptionContainer in prescriptionList)
                            {
                                if (prescriptionContainer != null)
                                {
                                    // The per-prescription try keeps one bad record from stopping
                                    // the rest; anything thrown here is logged and the loop
                                    // continues.
                                    try
                                    {
                                        // The first mapping pass builds generic interaction data
                                        // from the container with a zero time-zone offset and the
                                        // internal-recalc flag set; the type-specific mapper then
                                        // fills in the rest of it.
                                        MapInteractionBase interactionBaseMapper = new MapInteractionBase();
                                        interactionBaseMapper.InteractionContainer = prescriptionContainer;
                                        interactionBaseMapper.CompanyID = companyId;
                                        interactionBaseMapper.UserName = userName;
                                        interactionBaseMapper.TimeZoneOffset = 0;
                                        interactionBaseMapper.InternalRecalc = true;
                                        interactionBaseMapper.Execute();

                                        InteractionData interactionData = interactionBaseMapper.InteractionBase;

                                        // Every device entry is assumed to be a
                                        // DevicePrescription2DT. Any other subtype throws
                                        // InvalidCastException, which the inner catch logs, and
                                        // the entry is left unconverted.
                                        DevicePrescription2DT prescriptionContainer_DataDriven = (DevicePrescription2DT)prescriptionContainer;
                                        // PrescribedBy is saved and cleared on the source
                                        // container before mapping, so the mapper sees Guid.Empty;
                                        // the saved value is put back on the mapped record below.
                                        // The container itself keeps the cleared value.
                                        Guid prescribedBy = prescriptionContainer_DataDriven.PrescribedBy;
                                        prescriptionContainer_DataDriven.PrescribedBy = Guid.Empty;

                                        MapDevicePrescription2 devicePrescriptionMapper = new MapDevicePrescription2();
                                        devicePrescriptionMapper.InteractionBase = interactionData;
                                        devicePrescriptionMapper.DevicePrescriptionContainer = prescriptionContainer_DataDriven;
                                        devicePrescriptionMapper.CompanyID = interactionBaseMapper.CompanyID;
                                        devicePrescriptionMapper.Execute();

                                        interactionData = devicePrescriptionMapper.InteractionBase;

                                        // The creator comes from the source container, replacing
                                        // whatever the mappers set.
                                        interactionData.CreatedByPersonGuid = prescriptionContainer.CreatedBy;
                                        // The mapped interaction data is treated as DeviceRxData
                                        // so that the prescriber and patient can be set before
                                        // insertion.
                                        DeviceRxData deviceRxData = (DeviceRxData)interactionData;
                                        deviceRxData.PrescribedByPersonGuid = prescribedBy;

                                        BulkImportFacade bulkImportManager = BulkImportFacade.Factory();
                                        deviceRxData.PatientID = patientID;
                                        // The prescription histories from the source container are
                                        // inserted with the new record under the resolved user
                                        // name.
                                        bulkImportManager.InsertDevicePrecription(deviceRxData, prescriptionContainer_DataDriven.PrescriptionHistories, userName);

                                        // The delete runs only after the insert returns, so a
                                        // failed insert leaves the original in place. A non-GUID
                                        // EntityId throws FormatException here, and the catch logs
                                        // it. The delete is recorded under the thread principal's
                                        // name, not the resolved userName.
                                        patientRecalcDataAccess.DeleteInteraction(new Guid(prescriptionContainer.EntityId), Thread.CurrentPrincipal.Identity.Name, companyId);
                                    }
                                    catch (System.Exception exception)
                                    {
                                        Log.LogError("Error converting device prescription.   CompanyID: " + companyId.ToString() + ",PatientID: " + patientID.ToString() + ", Prescription Entity ID: " + prescriptionContainer.EntityId, exception, MethodInfo.GetCurrentMethod().DeclaringType);
                                    }
                                }                                
                            }
                        }
                    }
                }
                
                //Mask, humidifier and accessory prescriptions.
                IList<AccessoryPrescriptionDT> accessoryPrescriptionCollection = bulkExporter.GetAccessoryPrescriptions_DataDrivenConversion(patientID);
                // Accessory prescriptions go through the same two-pass mapping as devices, but
                // they are saved by type through DI-resolved business objects instead of the
                // bulk-import facade.
                if (accessoryPrescriptionCollection != null)
                {
                    foreach (AccessoryPrescriptionDT prescriptionContainer in accessoryPrescriptionCollection)
                    {
                        if (prescriptionContainer != null)
                        {
                            try
                            {
                                MapInteractionBase interactionBaseMapper = new MapInteractionBase();
                                interactionBaseMapper.InteractionContainer = prescriptionContainer;
                                interactionBaseMapper.CompanyID = companyId;
                                interactionBaseMapper.UserName = userName;
                                interactionBaseMapper.TimeZoneOffset = 0;
                                interactionBaseMapper.InternalRecalc = true;
                                interactionBaseMapper.Execute();

                                InteractionData interactionData = interactionBaseMapper.InteractionBase;

                                // This is the same object as the loop variable, not a copy, so
                                // clearing PrescribedBy changes the source container.
                                AccessoryPrescriptionDT prescriptionContainer_DataDriven = prescriptionContainer;
                                Guid prescribedBy = prescriptionContainer_DataDriven.PrescribedBy;
                                prescriptionContainer_DataDriven.PrescribedBy = Guid.Empty;

                                MapAccessoryPrescription accessoryPrescriptionMapper = new MapAccessoryPrescription();
                                accessoryPrescriptionMapper.InteractionBase = interactionData;
                                accessoryPrescriptionMapper.AccessoryPrescriptionContainer = prescriptionContainer_DataDriven;
                                accessoryPrescriptionMapper.CompanyID = interactionBaseMapper.CompanyID;
                                accessoryPrescriptionMapper.Execute();

                                interactionData = accessoryPrescriptionMapper.InteractionBase;

                                interactionData.CreatedByPersonGuid = prescriptionContainer.CreatedBy;

                                // PatientID is set on the base interaction data here, before the
                                // switch, whereas the device path sets it on the DeviceRxData
                                // cast.
                                interactionData.PatientID = patientID;

                                // The branch follows the interaction type that the mapper
                                // produced. Each handled case restores the saved prescriber on the
                                // typed data before Save.
                                switch(interactionData.InteractionType)
                                {                                    
                                    case InteractionTypes.MaskPrescription:
                                        IMaskPrescription insertMask = (IMaskPrescription)DIContext.GetObject("MaskPrescription");
                                        insertMask.Data = (MaskPrescriptionData)interactionData;
                                        insertMask.Data.PrescribedByPersonGuid = prescribedBy;
                                        insertMask.Save(userName);
                                        // The new InteractionID exists only after Save, so
                                        // reminders can be moved from the old entity ID only at
                                        // this point.
                                        patientRecalcDataAccess.MoveInteractionReminder(new Guid(prescriptionContainer.EntityId), insertMask.Data.InteractionID, companyId);
                                        break;
                                    case InteractionTypes.HumidifierPrescription:
                                        IHumidifierPrescription insertHumidifier = (IHumidifierPrescription)DIContext.GetObject("HumidifierPrescription");
                                        insertHumidifier.Data = (HumidifierPrescriptionData)interactionData;
                                        insertHumidifier.Data.PrescribedByPersonGuid = prescribedBy;
                                        insertHumidifier.Save(userName);
                                        break;
                                    case InteractionTypes.AccessoryPrescription:
                                        IAccessoryPrescription insertAccessory = (IAccessoryPrescription)DIContext.GetObject("AccessoryPrescription");
                                        insertAccessory.Data = (AccessoryPrescriptionData)interactionData;
                                        insertAccessory.Data.PrescribedByPersonGuid = prescribedBy;
                                        insertAccessory.Save(userName);
                                        // Reminders of the original accessory interaction move to
                                        // the newly saved ID before the original is deleted below.
                                        patientRecalcDataAccess.MoveInteractionReminder(new Guid(prescriptionContainer.EntityId), insertAccessory.Data.InteractionID, companyId);
                                        break;
                                }

                                // Deleting comes last so that the reminder moves above can still
                                // reference the old interaction's ID.
                                patientRecalcDataAccess.DeleteInteraction(new Guid(prescriptionContainer.EntityId), Thread.CurrentPrincipal.Identity.Name, companyId);
                            }
                            catch (System.Exception exception)
                            {
                                // The log names the company, patient and source entity ID, so a
                                // failed record can be traced while the loop carries on.
                                Log.LogError("Error converting equipment prescription.   CompanyID: " + companyId.ToString() + ", PatientID: " + patientID.ToString() + ", Prescription Entity ID: " + prescriptionContainer.EntityId, exception, MethodInfo.GetCurrentMethod().DeclaringType);
                            }
                        }                        
                    }
                }

                //Update Patient Summarized Data
                BulkImportFacade bulkImportFacade = BulkImportFacade.Factory();
                // Summaries are rebuilt once after both loops, whether or not individual
                // prescriptions failed. If this throws, the outer catch makes the method return
                // false.
                bulkImportFacade.UpdateAllPatientSummarizedData(patientID, userName);
            }
            catch (System.Exception exception)
            {
                // Reached for failures outside the per-prescription tries, such as the exporter
                // queries, the company or user lookups, the accessory fetch or the summary update.
                Log.LogError("Error processing Data Driven Prescription conversion.   PatientID: " + patientID.ToString(), exception, MethodInfo.GetCurrentMethod().DeclaringType);

                returnValue = false;
            }

            // True unless the outer catch ran, so a true result can still hide prescriptions that
            // were logged and skipped.
            return returnValue;
        }
    }
}
