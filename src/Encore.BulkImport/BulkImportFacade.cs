using System;
using System.Collections.Generic;
using System.Threading;

using Encore.BL.Interface.Prescription;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers.Communications;
using Encore.DataContainers.EDIBulkImport;
using Encore.DataContainers.Prescription;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.EDI.DataContainers.Types.People;
using Encore.DI;

namespace Encore.BulkImport
{
    /// <summary>
    /// BulkImportFacade handles the Business Logic operations of the EDI bulk import: entity mappings,
    /// EDI jobs, notes, device prescriptions and patient summarized data.
    /// </summary>
    public class BulkImportFacade
    {
        #region Member Variables

        private IBulkImportDataAccess _bulkImportDataAccess;
        private IDeviceRxDataAccess _deviceRxDataAccess;

        #endregion

        #region Construction / Dispose

        private BulkImportFacade()
        {
            _bulkImportDataAccess = (IBulkImportDataAccess)DIContext.GetObject("BulkImportDataAccess");
            _deviceRxDataAccess = (IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess");
        }

        public static BulkImportFacade Factory()
        {
            return new BulkImportFacade();
        }

        #endregion

        #region Entity Mapping

        /// <summary>
        /// Checks whether a mapping of the entity already exists.
        /// </summary>
        public bool DoesEntityMappingExist(int companyId, EntityMapping entityMapping)
        {
            return _bulkImportDataAccess.EntityMappingExists(companyId, entityMapping.EntityType, entityMapping.EntityId);
        }

        /// <summary>
        /// Adds a mapping from the external entity id to the Encore GUID.
        /// </summary>
        public void AddEntityMapping(string userName, int companyId, EntityMapping entityMapping)
        {
            _bulkImportDataAccess.InsertEntityMapping(userName, companyId, entityMapping);
        }

        /// <summary>
        /// Gets the Encore GUID mapped to an external entity id (Guid.Empty when not mapped).
        /// </summary>
        public Guid GetImportEntityEncoreAnywhereGUID(int companyId, EntityType entityType, string entityId)
        {
            return _bulkImportDataAccess.GetMappedGuid(companyId, entityType, entityId);
        }

        /// <summary>
        /// Gets the Encore id mapped to an external entity id (0 when not mapped).
        /// </summary>
        public int GetImportEntityEncoreAnywhereID(int companyId, EntityType entityType, string entityId)
        {
            return _bulkImportDataAccess.GetMappedId(companyId, entityType, entityId);
        }

        #endregion

        #region EDI Jobs

        /// <summary>
        /// Checks whether an EDI entity job exists for the entity in the job set.
        /// </summary>
        public bool DoesEDIEntityJobExistByEntityID(int companyId, int jobSetId, string entityId)
        {
            return _bulkImportDataAccess.EDIEntityJobExists(companyId, jobSetId, entityId);
        }

        /// <summary>
        /// Adds the EDI entity job of a patient and returns its id.
        /// </summary>
        public int AddEDIPatientEntityJob(int companyId, int jobSetId, string entityId, string userName, PatientDT patientContainer)
        {
            return _bulkImportDataAccess.InsertEDIEntityJob(companyId, jobSetId, entityId, patientContainer.EDIDataSource, userName);
        }

        /// <summary>
        /// Records whether all interaction data of the EDI entity job were imported.
        /// </summary>
        public void SetEDIEntityJobInteractionDataSuccess(int entityJobId, bool interactionDataSuccess)
        {
            _bulkImportDataAccess.SetEDIEntityJobInteractionDataSuccess(entityJobId, interactionDataSuccess);
        }

        /// <summary>
        /// Sets the status of an EDI entity job.
        /// </summary>
        public void SetEDIJobStatus(int entityJobId, EDIJobStatus status)
        {
            _bulkImportDataAccess.SetEDIJobStatus(entityJobId, status);
        }

        /// <summary>
        /// Gets the number of incomplete compliance interactions of an imported patient.
        /// </summary>
        public int GetIncompleteComplianceCountForEDIImportPatient(int companyId, Guid patientGuid)
        {
            return _bulkImportDataAccess.GetIncompleteComplianceCount(companyId, patientGuid);
        }

        /// <summary>
        /// Records the compliance status of an imported interaction.
        /// </summary>
        public void InsertImportComplianceInteractionStatus(string userName, int companyId, string entityId, Encore.DataContainers.InteractionTypes interactionType)
        {
            _bulkImportDataAccess.InsertImportComplianceInteractionStatus(userName, companyId, entityId, interactionType);
        }

        #endregion

        #region Patient Data

        /// <summary>
        /// Inserts a note.
        /// </summary>
        public void InsertNote(Note note)
        {
            _bulkImportDataAccess.InsertNote(note);
        }

        /// <summary>
        /// Inserts a device prescription with its settings and prescription histories.
        /// </summary>
        public void InsertDevicePrecription(DeviceRxData deviceRxData, IList<PrescriptionHistoryDT> prescriptionHistories, string userName)
        {
            IDeviceRxBO deviceRxBO = (IDeviceRxBO)DIContext.GetObject("DeviceRxBO");
            deviceRxBO.Data = deviceRxData;
            deviceRxBO.Save(userName, deviceRxData.PrescribedByPersonID);
            foreach (PrescriptionHistoryDT history in prescriptionHistories)
            {
                _deviceRxDataAccess.InsertPrescriptionHistory(deviceRxData.ID, (PrescriptionTypes)history.PrescriptionType, history.HistoryDate, history.PerformedBy);
            }
        }

        /// <summary>
        /// Updates the summarized data of a patient.
        /// </summary>
        public void UpdateAllPatientSummarizedData(int patientId)
        {
            _bulkImportDataAccess.UpdateAllPatientSummarizedData(patientId, Thread.CurrentPrincipal.Identity.Name);
        }

        /// <summary>
        /// Updates the summarized data of a patient on behalf of a user.
        /// </summary>
        public void UpdateAllPatientSummarizedData(int patientId, string userName)
        {
            _bulkImportDataAccess.UpdateAllPatientSummarizedData(patientId, userName);
        }

        #endregion
    }
}
