using System;
using System.Collections.Generic;

using Encore.DAL.Interface.EPBulkExport;
using Encore.DI;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.EDIBulkExport
{
    /// <summary>
    /// EDIBulkExporter reads a patient's stored prescriptions as EDI data containers.
    /// </summary>
    public class EDIBulkExporter
    {
        private IEDIExportDataAccess _exportDataAccess;

        /// <summary>
        /// Creates the exporter.
        /// </summary>
        public EDIBulkExporter()
        {
            _exportDataAccess = (IEDIExportDataAccess)DIContext.GetObject("EDIExportDataAccess");
        }

        /// <summary>
        /// Gets the patient's device prescriptions for the data-driven conversion, keyed by the patient's id.
        /// </summary>
        public IDictionary<int, IList<InteractionBaseDT>> GetDevicePrescriptions_DataDrivenConversion(int patientId)
        {
            Dictionary<int, IList<InteractionBaseDT>> prescriptions = new Dictionary<int, IList<InteractionBaseDT>>();
            prescriptions.Add(patientId, _exportDataAccess.GetDevicePrescriptions(patientId));
            return prescriptions;
        }

        /// <summary>
        /// Gets the patient's mask, humidifier and accessory prescriptions for the data-driven conversion.
        /// </summary>
        public IList<AccessoryPrescriptionDT> GetAccessoryPrescriptions_DataDrivenConversion(int patientId)
        {
            return _exportDataAccess.GetAccessoryPrescriptions(patientId);
        }
    }
}
