using System;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// EDI data container of a compliance VIC (verified compliance check code) read from a device.
    /// </summary>
    public class ComplianceVICDT : InteractionBaseDT
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplianceVICDT"/> class.
        /// </summary>
        public ComplianceVICDT()
        {
            InteractionType2 = Encore.DataContainers.InteractionTypes.ComplianceVIC;
        }

        public int DaysMoreThan4Hours { get; set; }
        public DateTime StartDateFromDevice { get; set; }
        public string Checkcode { get; set; }
        public string ProvidedBy { get; set; }
        public string RecordedBy { get; set; }
    }
}
