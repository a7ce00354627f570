using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One clinician of the entity list.
    /// </summary>
    public class ClinicianListItem : UserAccountListItem
    {
        public Guid ClinicianGuid { get; set; }
    }
}
