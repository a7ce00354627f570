/*
 * Stores and reads the EDI bulk import's bookkeeping in SQL through the Database helper: mappings
 * from external ids to Encore Guids, one job row per imported entity and job set, compliance
 * status rows of imported interactions, notes and per-patient summaries. Mapping lookups widen a
 * general entity type into the numeric kinds it covers and, for ids, resolve the mapped Guid in
 * the table of the entity's kind. Status rows reach their patient only through the interaction's
 * mapping and its Interaction row, so a status whose interaction was never mapped or stored is
 * neither counted nor completed. The statements use SQLite forms such as INSERT OR REPLACE and
 * rowid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.DataContainers.Communications;
using Encore.DataContainers.EDIBulkImport;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using InteractionTypes = Encore.DataContainers.InteractionTypes;

namespace Encore.DAL
{
    /// <summary>
    /// Data access of the EDI bulk import. A mapping is stored under the entity's own type; a lookup under a
    /// general type (Office, Person, PrescriberPerson, Download, ReminderInteraction, TreatmentObjective) also
    /// finds the kinds of entity that type covers.
    /// Each imported patient has an EDI entity job (one per entity id and job set). Each stored interaction gets a
    /// compliance status row; it is complete unless the interaction is a compliance interaction (phone-in, VIC,
    /// VIC90) not yet counted in its patient's summarized data. The summarized data of a patient are one
    /// PatientSummary row (interaction count, last interaction time, compliance interaction count); updating them
    /// marks the patient's statuses complete. A patient's incomplete compliance count is the number of its
    /// incomplete status rows (the job then ends NoCompliance instead of Success).
    /// </summary>
    public class BulkImportDataAccess : IBulkImportDataAccess
    {
        #region Entity Kinds

        /// <summary>
        /// This array is shared by Person and PrescriberPerson, so both lookups search the same six
        /// person kinds.
        /// </summary>
        private static readonly EntityType[] _persons = new EntityType[]
        {
            EntityType.Person, EntityType.Physician, EntityType.Clinician, EntityType.ClinicalAssistant,
            EntityType.User, EntityType.Patient
        };

        /// <summary>
        /// These lookup types expand to several stored kinds; a type missing here matches only
        /// itself.
        /// </summary>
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
            { EntityType.Reminder, "Reminder" },
            { EntityType.Note, "Note" },
            { EntityType.Equipment, "Equipment" },
            { EntityType.Interaction, "Interaction" },
            { EntityType.ContactReasonCode, "ContactListItem" },
            { EntityType.ContactTypeCode, "ContactListItem" },
        };

        /// <summary>
        /// Builds the body of an SQL IN list from enum numbers. For Office it gives the numbers of
        /// Office and SleepLab separated by a comma; for Equipment, which is not a key here, it
        /// gives just the Equipment number.
        /// </summary>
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
            // The stored type is matched exactly, without the widening of KindsOf. A mapping
            // stored as SleepLab is therefore not found when asked with Office, though
            // GetMappedGuid would find it.
            return Database.Scalar("SELECT 1 FROM EntityMapping WHERE CompanyId = @p0 AND EntityType = @p1 AND EntityId = @p2",
                companyId, entityType, entityId) != null;
        }

        public void InsertEntityMapping(string userName, int companyId, EntityMapping entityMapping)
        {
            // The mapping is kept under entityMapping.EntityType exactly as given and stamped with
            // the current UTC time.
            Database.Execute("INSERT INTO EntityMapping (CompanyId, EntityType, EntityId, EAGuid, CreatedBy, CreatedOn) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                companyId, entityMapping.EntityType, entityMapping.EntityId, entityMapping.EAGuid, userName, DateTime.UtcNow);
        }

        public Guid GetMappedGuid(int companyId, EntityType entityType, string entityId)
        {
            // When several kinds match, which row's Guid comes back is left to the database. A
            // null result gives Guid.Empty; otherwise EAGuid is read back as a string and parsed.
            object guid = Database.Scalar("SELECT EAGuid FROM EntityMapping WHERE CompanyId = @p0 AND EntityId = @p1 AND EntityType IN (" + KindsOf(entityType) + ")",
                companyId, entityId);
            return guid == null ? Guid.Empty : new Guid((string)guid);
        }

        public int GetMappedId(int companyId, EntityType entityType, string entityId)
        {
            // For example, asking for Person with entity id 42 reads mappings stored under any of
            // the six person kinds; a mapping stored as Patient then resolves through the Person
            // table.
            var mappings = Database.Query("SELECT EntityType, EAGuid FROM EntityMapping WHERE CompanyId = @p0 AND EntityId = @p1 AND EntityType IN (" + KindsOf(entityType) + ")",
                reader => new { Kind = (EntityType)reader.GetInt32(0), Guid = reader.GetString(1) }, companyId, entityId);
            foreach (var mapping in mappings)
            {
                string table;
                // Kinds without a table are skipped. A mapped Guid with no row in its table moves
                // on to the next mapping, and the first id found is returned.
                if (_tables.TryGetValue(mapping.Kind, out table))
                {
                    object id = Database.Scalar("SELECT Id FROM " + table + " WHERE Guid = @p0", mapping.Guid);
                    if (id != null)
                    {
                        return Convert.ToInt32(id);
                    }
                }
            }
            // 0 means no mapping led to an existing row.
            return 0;
        }

        #endregion

        #region EDI Jobs

        // Compliance interactions stay incomplete until the patient's summarized data include them.
        private static readonly InteractionTypes[] _complianceTypes = new InteractionTypes[]
        {
            InteractionTypes.ImportPatientPhoneIn, InteractionTypes.ImportPatientVIC, InteractionTypes.ImportPatientVIC90
        };

        // The compliance statuses of interactions (s) with their stored interaction (i), found through the
        // interaction's mapping.
        private static readonly string _statusesOfInteractions = "FROM ImportComplianceInteractionStatus s " +
            "JOIN EntityMapping m ON m.CompanyId = s.CompanyId AND m.EntityType = " + (int)EntityType.Interaction + " AND m.EntityId = s.InteractionEntityId " +
            "JOIN Interaction i ON i.Guid = m.EAGuid ";

        public bool EDIEntityJobExists(int companyId, int jobSetId, string entityId)
        {
            // Jobs are scoped by job set, so the same entity id can have a job in each job set.
            return Database.Scalar("SELECT 1 FROM EDIEntityJob WHERE CompanyId = @p0 AND JobSetId = @p1 AND EntityId = @p2",
                companyId, jobSetId, entityId) != null;
        }

        public int InsertEDIEntityJob(int companyId, int jobSetId, string entityId, EDIDataSourceType ediDataSource, string userName)
        {
            // Every job starts InProgress, and the returned value is the job id that the two
            // setters below take.
            return Database.Insert("INSERT INTO EDIEntityJob (CompanyId, JobSetId, EntityId, EDIDataSource, Status, CreatedBy, CreatedOn) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                companyId, jobSetId, entityId, ediDataSource, EDIJobStatus.InProgress, userName, DateTime.UtcNow);
        }

        public void SetEDIEntityJobInteractionDataSuccess(int entityJobId, bool interactionDataSuccess)
        {
            // Both setters also refresh UpdatedOn with the current UTC time.
            Database.Execute("UPDATE EDIEntityJob SET InteractionDataSuccess = @p1, UpdatedOn = @p2 WHERE Id = @p0", entityJobId, interactionDataSuccess, DateTime.UtcNow);
        }

        public void SetEDIJobStatus(int entityJobId, EDIJobStatus status)
        {
            Database.Execute("UPDATE EDIEntityJob SET Status = @p1, UpdatedOn = @p2 WHERE Id = @p0", entityJobId, status, DateTime.UtcNow);
        }

        public void InsertImportComplianceInteractionStatus(string userName, int companyId, string entityId, InteractionTypes interactionType)
        {
            // Complete is written false only for the three compliance interaction types. For
            // example, ImportPatientVIC gives Complete 0, and every other type gives 1. INSERT OR
            // REPLACE overwrites a row that collides with the table's unique key instead of
            // failing.
            Database.Execute("INSERT OR REPLACE INTO ImportComplianceInteractionStatus (CompanyId, InteractionEntityId, InteractionType, Complete, CreatedBy, CreatedOn) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                companyId, entityId, interactionType, !_complianceTypes.Contains(interactionType), userName, DateTime.UtcNow);
        }

        public int GetIncompleteComplianceCount(int companyId, Guid patientGuid)
        {
            // The patient is matched by its Person row's Guid, reached from the interaction
            // through Patient.PersonId, and only rows with Complete 0 are counted.
            return Convert.ToInt32(Database.Scalar("SELECT COUNT(*) " + _statusesOfInteractions +
                "JOIN Patient pa ON pa.Id = i.PatientId JOIN Person p ON p.Id = pa.PersonId WHERE s.CompanyId = @p0 AND p.Guid = @p1 AND s.Complete = 0",
                companyId, patientGuid));
        }

        #endregion

        #region Patient Data

        public void InsertNote(Note note)
        {
            // A Guid is assigned on the caller's note when it is missing, so the caller can read
            // it after the call.
            if (note.NoteGuid == Guid.Empty)
            {
                note.NoteGuid = Guid.NewGuid();
            }
            Database.Execute("INSERT INTO Note (Guid, PatientId, NoteType, NoteText, CreatedBy, DateCreated) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                note.NoteGuid, note.PatientId, note.NoteType, note.NoteText, note.CreatedBy, note.DateCreated);
        }

        public void UpdateAllPatientSummarizedData(int patientId, string userName)
        {
            // The compliance type numbers form the IN list used by the summary subquery.
            string complianceTypes = string.Join(", ", _complianceTypes.Select(type => ((int)type).ToString()));
            // An aggregate without GROUP BY returns one row even when the patient has no
            // interactions, so the summary is still written, with InteractionCount 0 and a null
            // LastInteractionTime. ComplianceInteractionCount counts the patient's compliance
            // status rows whether or not they are complete. INSERT OR REPLACE overwrites a row
            // that collides on the table's unique key.
            Database.Execute("INSERT OR REPLACE INTO PatientSummary (PatientId, InteractionCount, LastInteractionTime, ComplianceInteractionCount, UpdatedBy, UpdatedOn) " +
                "SELECT @p0, COUNT(*), MAX(InteractionTime), (SELECT COUNT(*) " + _statusesOfInteractions + "WHERE i.PatientId = @p0 AND s.InteractionType IN (" + complianceTypes + ")), @p1, @p2 " +
                "FROM Interaction WHERE PatientId = @p0",
                patientId, userName, DateTime.UtcNow);
            // After the summary is written, every status row of the patient's stored interactions
            // is marked complete, so GetIncompleteComplianceCount then returns 0 for this patient.
            // rowid is SQLite's built-in row id.
            Database.Execute("UPDATE ImportComplianceInteractionStatus SET Complete = 1 WHERE rowid IN (SELECT s.rowid " + _statusesOfInteractions + "WHERE i.PatientId = @p0)",
                patientId);
        }

        #endregion
    }
}
