using System;
using System.Collections.Generic;
using System.Linq;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;

namespace Encore.DAL
{
    /// <summary>
    /// Data access of the EDI bulk import. A mapping is stored under the entity's own type; a lookup under a
    /// general type (Office, Person, PrescriberPerson, Download, ReminderInteraction, TreatmentObjective) also
    /// finds the kinds of entity that type covers.
    /// </summary>
    public class BulkImportDataAccess : IBulkImportDataAccess
    {
        #region Entity Kinds

        private static readonly EntityType[] _persons = new EntityType[]
        {
            EntityType.Person, EntityType.Physician, EntityType.Clinician, EntityType.ClinicalAssistant,
            EntityType.User, EntityType.Patient
        };

        private static readonly Dictionary<EntityType, EntityType[]> _covered = new Dictionary<EntityType, EntityType[]>
        {
            { EntityType.Office, new EntityType[] { EntityType.Office, EntityType.SleepLab } },
            { EntityType.Person, _persons },
            { EntityType.PrescriberPerson, _persons },
            { EntityType.Download, new EntityType[] { EntityType.Interaction } },
            { EntityType.ReminderInteraction, new EntityType[] { EntityType.Interaction } },
            { EntityType.TreatmentObjective, new EntityType[] { EntityType.Reminder } },
        };

        // The table that holds each kind of mapped entity (every one has the columns Id and Guid).
        private static readonly Dictionary<EntityType, string> _tables = new Dictionary<EntityType, string>
        {
            { EntityType.Office, "Office" },
            { EntityType.SleepLab, "Office" },
            { EntityType.Person, "Person" },
            { EntityType.Physician, "Person" },
            { EntityType.Clinician, "Person" },
            { EntityType.ClinicalAssistant, "Person" },
            { EntityType.User, "Person" },
            { EntityType.Patient, "Person" },
            { EntityType.Insurance, "InsuranceProvider" },
            { EntityType.Equipment, "Equipment" },
        };

        private static string KindsOf(EntityType entityType)
        {
            EntityType[] kinds;
            if (!_covered.TryGetValue(entityType, out kinds))
            {
                kinds = new EntityType[] { entityType };
            }
            return string.Join(", ", kinds.Select(kind => ((int)kind).ToString()));
        }

        #endregion

        #region Entity Mapping

        public bool EntityMappingExists(int companyId, EntityType entityType, string entityId)
        {
            return Database.Scalar("SELECT 1 FROM EntityMapping WHERE CompanyId = @p0 AND EntityType = @p1 AND EntityId = @p2",
                companyId, entityType, entityId) != null;
        }

        public void InsertEntityMapping(string userName, int companyId, EntityMapping entityMapping)
        {
            Database.Execute("INSERT INTO EntityMapping (CompanyId, EntityType, EntityId, EAGuid, CreatedBy, CreatedOn) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                companyId, entityMapping.EntityType, entityMapping.EntityId, entityMapping.EAGuid, userName, DateTime.UtcNow);
        }

        public Guid GetMappedGuid(int companyId, EntityType entityType, string entityId)
        {
            object guid = Database.Scalar("SELECT EAGuid FROM EntityMapping WHERE CompanyId = @p0 AND EntityId = @p1 AND EntityType IN (" + KindsOf(entityType) + ")",
                companyId, entityId);
            return guid == null ? Guid.Empty : new Guid((string)guid);
        }

        public int GetMappedId(int companyId, EntityType entityType, string entityId)
        {
            var mappings = Database.Query("SELECT EntityType, EAGuid FROM EntityMapping WHERE CompanyId = @p0 AND EntityId = @p1 AND EntityType IN (" + KindsOf(entityType) + ")",
                reader => new { Kind = (EntityType)reader.GetInt32(0), Guid = reader.GetString(1) }, companyId, entityId);
            foreach (var mapping in mappings)
            {
                string table;
                if (_tables.TryGetValue(mapping.Kind, out table))
                {
                    object id = Database.Scalar("SELECT Id FROM " + table + " WHERE Guid = @p0", mapping.Guid);
                    if (id != null)
                    {
                        return Convert.ToInt32(id);
                    }
                }
            }
            return 0;
        }

        #endregion
    }
}
