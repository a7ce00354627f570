using System;
using System.Collections.Generic;

using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.EDIBulkExport
{
    /// <summary>
    /// EDIBulkExporter reads a patient's stored prescriptions as EDI data containers.
    /// </summary>
    public class EDIBulkExporter
    {
        /// <summary>
        /// Creates the exporter.
        /// </summary>
        public EDIBulkExporter()
        {
        }

        /// <summary>
        /// Gets the patient's device prescriptions for the data-driven conversion, grouped by device.
        /// </summary>
        public IDictionary<int, IList<InteractionBaseDT>> GetDevicePrescriptions_DataDrivenConversion(int patientId)
        {
            throw new NotImplementedException("#8");
        }

        /// <summary>
        /// Gets the patient's mask, humidifier and accessory prescriptions for the data-driven conversion.
        /// </summary>
        public IList<AccessoryPrescriptionDT> GetAccessoryPrescriptions_DataDrivenConversion(int patientId)
        {
            throw new NotImplementedException("#8");
        }
    }
}
