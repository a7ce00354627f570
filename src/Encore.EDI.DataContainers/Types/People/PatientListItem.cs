/*
 * Holds one patient's row of an entity list: GUID, names, facility id, office GUID and active
 * flag, without behavior.
 */
using System;

namespace Encore.EDI.DataContainers.Types.People
{
    /// <summary>
    /// One patient of the entity list.
    /// </summary>
    public class PatientListItem
    {
        public Guid PatientGuid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FacilityPatientId { get; set; }
        public Guid OfficeGuid { get; set; }
        public bool Active { get; set; }
    }
}
