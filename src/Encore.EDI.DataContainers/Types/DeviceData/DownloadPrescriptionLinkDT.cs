using System;

namespace Encore.EDI.DataContainers.Types.DeviceData
{
    /// <summary>
    /// EDI data container linking a therapy download interaction to the prescription it was made under.
    /// </summary>
    public class DownloadPrescriptionLinkDT
    {
        public Guid DownloadGUID { get; set; }
        public Guid PrescriptionGUID { get; set; }
    }
}
