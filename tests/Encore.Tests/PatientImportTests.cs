/*
 * Imports patients through CreateEntities.CreatePatients for a signed-in company, then inspects
 * the database with raw SQL and the BulkImportFacade mapping lookups. Each test signs in and
 * builds a new Related set, so the GUIDs of the patient's office, clinician, physician, sleep lab
 * and insurance already map to stored rows. It then builds PatientDT objects with the helpers and
 * imports them under its own job set id. Finally it checks the resulting rows, foreign keys and
 * EDIEntityJob status. The refused-input tests show that a duplicate within one job set, or a
 * patient that cannot be mapped, gets Guid.Empty in the returned ImportedEntity list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.BL.Entity;
using Encore.BulkImport;
using Encore.DAL;
using Encore.DataContainers.EDIBulkImport;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Security;
using Encore.DataContainers.Settings;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using Encore.EDI.DataContainers.Types.Insurance;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Reminder;
using Xunit;
using EDIPhysician = Encore.EDI.DataContainers.Types.People.Physician;
using NoteType = Encore.DataContainers.NoteType;
using Office = Encore.EDI.DataContainers.Types.BusinessUnits.Office;

namespace Encore.Tests
{
    /// <summary>
    /// Patients of a 1.8 and a 2.x source imported with their reminders, notes,
    /// settings and inactive days, and the EDI job of each patient.
    /// </summary>
    public class PatientImportTests
    {
        /// <summary>
        /// Passed as the importing user name on every CreatePatients call.
        /// </summary>
        private const string UserName = "importer";

        #region Containers

        // The office, sleep lab, physician, clinician and insurance provider a patient refers to, imported first
        // as the caller does; each is known by its external GUID.
        private sealed class Related
        {
            public readonly Guid Office;
            public readonly Guid SleepLab;
            public readonly Guid Physician;
            public readonly Guid Clinician;
            public readonly Guid Insurance;

            public Related()
            {
                // A dealer office and a sleep lab; the clinician below refers to the dealer office
                // through its EntityId GUID.
                Office office = EntityImportTests.Office("Patient Office", OfficeType.Dealer);
                Office sleepLab = EntityImportTests.Office("Patient Lab", OfficeType.SleepLab);
                EDIPhysician physician = EntityImportTests.Physician("Sleeper", "Sleep Group");
                Clinician clinician = new Clinician { EntityId = Guid.NewGuid().ToString(), FirstName = "Cal", LastName = "Nurse", OfficeGuid = new Guid(office.EntityId), Active = true };
                InsuranceProvider insurance = new InsuranceProvider { EntityId = Guid.NewGuid().ToString(), Name = "Acme Health", PlanName = "Gold", Active = true };

                // Offices are created before the clinician that names one of them. The clinician
                // and insurance ids are new GUID strings, which the Guid conversions below parse.
                CreateEntities.CreateOffices(new List<Office> { office, sleepLab });
                CreateEntities.CreatePhysicians(new List<EDIPhysician> { physician });
                CreateEntities.CreateClinicians(new List<Clinician> { clinician });
                CreateEntities.CreateInsuranceProviders(new List<InsuranceProvider> { insurance });

                // Only the external GUIDs are kept; tests turn them into internal ids with Mapped.
                Office = new Guid(office.EntityId);
                SleepLab = new Guid(sleepLab.EntityId);
                Physician = new Guid(physician.EntityId);
                Clinician = new Guid(clinician.EntityId);
                Insurance = new Guid(insurance.EntityId);
            }
        }

        /// <summary>
        /// Every patient is active, female, born 1960-05-17, and has one home phone. The last name
        /// also forms the facility patient id, so "First" gives "FP-First".
        /// </summary>
        private static PatientDT Patient(EDIDataSourceType source, Guid office, string lastName)
        {
            return new PatientDT
            {
                EntityId = Guid.NewGuid().ToString(),
                EDIDataSource = source,
                FirstName = "Pat",
                LastName = lastName,
                BirthDate = new DateTime(1960, 5, 17),
                PatientGender = Gender.Female,
                FaclityPatientID = "FP-" + lastName,
                PatientActive = true,
                OfficeGUID = office,
                HomePhone = "412-555-0199"
            };
        }

        private static ReminderDT Reminder(string text)
        {
            // Every reminder carries the 1.8 source type and a new GUID, whatever the source of
            // the patient it is added to.
            return new ReminderDT { EntityId = Guid.NewGuid().ToString(), EDIDataSource = EDIDataSourceType.Type1800, ReminderText = text, DueDate = new DateTime(2024, 6, 1) };
        }

        private static NoteDT Note(NoteType type, Guid fromUser, string text)
        {
            // FromUserGuid names the note's author by external GUID. The 2.x test expects it
            // stored as CreatedBy through the clinician or physician mapping.
            return new NoteDT { EntityID = Guid.NewGuid().ToString(), NoteType = type, FromUserGuid = fromUser, NoteText = text, DateCreated = new DateTime(2024, 2, 3) };
        }

        private static List<ImportedEntity> Import(EncoreIdentity identity, int jobSetId, params PatientDT[] patients)
        {
            // Returns one ImportedEntity per input patient in input order; the first test checks
            // that order.
            return CreateEntities.CreatePatients(patients.ToList(), identity.CompanyId, UserName, jobSetId);
        }

        #endregion

        #region Stored Data

        private static EDIJobStatus JobStatus(EncoreIdentity identity, int jobSetId, string entityId)
        {
            // Reads the EDI job row for one external entity in one job set and casts its int
            // status to EDIJobStatus.
            return (EDIJobStatus)Convert.ToInt32(Database.Scalar("SELECT Status FROM EDIEntityJob WHERE CompanyId = @p0 AND JobSetId = @p1 AND EntityId = @p2",
                identity.CompanyId, jobSetId, entityId));
        }

        private static int PatientId(Guid personGuid)
        {
            // The import hands back the Person's GUID, so the patient row is found through a join
            // to Person.
            return Convert.ToInt32(Database.Scalar("SELECT pa.Id FROM Patient pa JOIN Person p ON p.Id = pa.PersonId WHERE p.Guid = @p0", personGuid));
        }

        private static long Count(string table, int patientId)
        {
            // The table name goes into the SQL text, while the patient id is passed as a
            // parameter. The unboxing cast requires COUNT(*) to come back as a boxed long.
            return (long)Database.Scalar("SELECT COUNT(*) FROM " + table + " WHERE PatientId = @p0", patientId);
        }

        private static long PatientCount(EncoreIdentity identity)
        {
            // Counts by company only, so an expected total relies on that test's signed-in company
            // holding no other patients.
            return (long)Database.Scalar("SELECT COUNT(*) FROM Patient WHERE CompanyId = @p0", identity.CompanyId);
        }

        private static int Mapped(EncoreIdentity identity, EntityType type, object entityId)
        {
            // Looks up the internal integer id that the import recorded for an external id.
            // ToString lets a Guid or a string id be passed.
            return BulkImportFacade.Factory().GetImportEntityEncoreAnywhereID(identity.CompanyId, type, entityId.ToString());
        }

        #endregion

        #region Imports

        [Fact]
        public void PatientsOfA18SourceAreImportedWithTheirReminders()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            PatientDT first = Patient(EDIDataSourceType.Type1800, related.Office, "First");
            // Only the first patient refers to every related entity and to the primary insurance.
            // The referring physician and the PCP are the same physician.
            first.ClinicianGUID = related.Clinician;
            first.ReferringPhysicianEPGUID = related.Physician;
            first.PCPEPGUID = related.Physician;
            first.SleepLabEPGUID = related.SleepLab;
            first.PrimaryInsuranceInsuranceProviderEPGUID = related.Insurance;
            first.PrimaryInsurancePolicyHolderIDNumber = "POL-1";
            first.Reminders.Add(Reminder("Call about mask fit"));
            PatientDT second = Patient(EDIDataSourceType.Type1800, related.Office, "Second");
            second.Reminders.Add(Reminder("Check usage"));
            second.Reminders.Add(Reminder("Order filters"));

            // Both patients go in together under job set 1.
            List<ImportedEntity> imported = Import(identity, 1, first, second);

            Assert.Equal(new[] { first.EntityId, second.EntityId }, imported.Select(entity => entity.EntityId));
            Assert.Equal(imported[0].EAGuid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.Patient, first.EntityId));
            List<PatientListItem> patients = EntityImportTests.List<PatientListItem>(identity.CompanyId, EntityType.Patient);
            // The stored patient list matches the returned GUIDs and the facility ids, in input
            // order.
            Assert.Equal(imported.Select(entity => entity.EAGuid), patients.Select(patient => patient.PatientGuid));
            Assert.Equal(new[] { "FP-First", "FP-Second" }, patients.Select(patient => patient.FacilityPatientId));
            Assert.Equal(EDIJobStatus.Success, JobStatus(identity, 1, first.EntityId));
            Assert.Equal(EDIJobStatus.Success, JobStatus(identity, 1, second.EntityId));

            int patientId = PatientId(imported[0].EAGuid);
            // Reads the first patient's foreign keys and fields; each key is then compared with
            // the internal id mapped from the related GUID.
            var stored = Database.Query("SELECT PrimaryClinicianId, SleepDocId, PcpId, SleepLabId, BirthDate, Gender FROM Patient WHERE Id = @p0",
                reader => new { Clinician = reader.GetInt32(0), SleepDoc = reader.GetInt32(1), Pcp = reader.GetInt32(2), SleepLab = reader.GetInt32(3), BirthDate = reader.GetDateTime(4), Gender = reader.GetInt32(5) },
                patientId).Single();
            Assert.Equal(Mapped(identity, EntityType.Clinician, related.Clinician), stored.Clinician);
            Assert.Equal(Mapped(identity, EntityType.Physician, related.Physician), stored.SleepDoc);
            // SleepDoc equals the mapped physician, and Pcp equals SleepDoc, because both
            // references name one physician.
            Assert.Equal(stored.SleepDoc, stored.Pcp);
            Assert.Equal(Mapped(identity, EntityType.SleepLab, related.SleepLab), stored.SleepLab);
            Assert.Equal(new DateTime(1960, 5, 17), stored.BirthDate);
            Assert.Equal((int)Encore.DataContainers.Gender.Female, stored.Gender);
            // The primary insurance becomes an InsurancePolicy of rank 1 for the mapped provider,
            // holding the policy holder id.
            Assert.Equal("POL-1", Database.Scalar("SELECT PolicyId FROM InsurancePolicy WHERE PatientId = @p0 AND ProviderId = @p1 AND Rank = 1",
                patientId, Mapped(identity, EntityType.Insurance, related.Insurance)));
            // One ContactMethod row is owned by the patient's GUID; HomePhone is the only phone
            // the helper sets.
            Assert.Equal(1L, Database.Scalar("SELECT COUNT(*) FROM ContactMethod WHERE OwnerGuid = @p0", imported[0].EAGuid));

            // Each patient's reminders stay with that patient: one for the first, two for the
            // second.
            Assert.Equal(new[] { "Call about mask fit" }, Database.Query("SELECT ReminderText FROM Reminder WHERE PatientId = @p0", reader => reader.GetString(0), patientId));
            Assert.Equal(2L, Count("Reminder", PatientId(imported[1].EAGuid)));
            // A reminder's external id is mapped under EntityType.TreatmentObjective, with a
            // positive internal id.
            Assert.True(Mapped(identity, EntityType.TreatmentObjective, second.Reminders[1].EntityId) > 0);
        }

        [Fact]
        public void APatientOfA2xSourceIsImportedWithNotesSettingsAndInactiveDays()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            PatientDT patient = Patient(EDIDataSourceType.Type2x, related.Office, "Twox");
            // This 2.x patient adds a photo, notes by a clinician and by a physician, a patient
            // setting and two inactive days.
            patient.Photo = new byte[] { 1, 2, 3 };
            patient.Reminders.Add(Reminder("Renew prescription"));
            patient.Notes.Add(Note(NoteType.Clinician, related.Clinician, "Doing well"));
            patient.Notes.Add(Note(NoteType.Physician, related.Physician, "Raise pressure"));
            patient.PatientSettings = new List<PatientDTSetting> { new PatientDTSetting { SettingDefinitionId = (int)SettingsDefinitionIDs.LowSaturationThreshold, SettingValue = 88 } };
            patient.ComplianceInactiveDays.Add(new DateTime(2024, 1, 10));
            // The second inactive day carries a time of 15:30.
            patient.ComplianceInactiveDays.Add(new DateTime(2024, 1, 11, 15, 30, 0));

            // Job set 2 keeps this import's job rows apart from those of the other tests.
            Guid patientGuid = Import(identity, 2, patient)[0].EAGuid;

            Assert.Equal(EDIJobStatus.Success, JobStatus(identity, 2, patient.EntityId));
            int patientId = PatientId(patientGuid);
            // The photo bytes are stored as given, CMSAchievedNotificationRequired reads 1, and
            // the one reminder is kept.
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])Database.Scalar("SELECT Photo FROM Patient WHERE Id = @p0", patientId));
            Assert.Equal(1L, Database.Scalar("SELECT CMSAchievedNotificationRequired FROM Patient WHERE Id = @p0", patientId));
            Assert.Equal(1L, Count("Reminder", patientId));

            // Ordering by Id shows that the notes are stored in input order.
            var notes = Database.Query("SELECT NoteType, CreatedBy, Guid FROM Note WHERE PatientId = @p0 ORDER BY Id",
                reader => new { Type = (NoteType)reader.GetInt32(0), CreatedBy = reader.GetInt32(1), Guid = reader.GetGuid(2) }, patientId);
            Assert.Equal(new[] { NoteType.Clinician, NoteType.Physician }, notes.Select(note => note.Type));
            // CreatedBy holds the internal id mapped from each FromUserGuid: the clinician for the
            // first note, the physician for the second.
            Assert.Equal(new[] { Mapped(identity, EntityType.Clinician, related.Clinician), Mapped(identity, EntityType.Physician, related.Physician) },
                notes.Select(note => note.CreatedBy));
            // The second note's external EntityID maps to the stored note's Guid.
            Assert.Equal(notes[1].Guid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.Note, patient.Notes[1].EntityID));

            // The setting is stored at patient hierarchy level, with its value as the string "88".
            Assert.Equal("88", Database.Scalar("SELECT Value FROM EntitySetting WHERE HierarchyLevel = " + (int)EntityHierarchyLevel.Patient + " AND EntityId = @p0 AND DefinitionId = @p1",
                patientId, (int)SettingsDefinitionIDs.LowSaturationThreshold));
            // Inactive days become ExcludedDay rows by date only, so 2024-01-11 15:30 is read back
            // as 2024-01-11.
            Assert.Equal(new[] { new DateTime(2024, 1, 10), new DateTime(2024, 1, 11) },
                Database.Query("SELECT Day FROM ExcludedDay WHERE PatientId = @p0 ORDER BY Day", reader => reader.GetDateTime(0), patientId));
            // The patient gets a PatientSummary row with an InteractionCount of 0.
            Assert.Equal(0L, Database.Scalar("SELECT InteractionCount FROM PatientSummary WHERE PatientId = @p0", patientId));
        }

        [Fact]
        public void A2xPatientSendingOnlyALowSaturationThresholdGetsItAsASetting()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            PatientDT patient = Patient(EDIDataSourceType.Type2x, related.Office, "Oxy");
            // No PatientSettings list is given; the threshold alone is set.
            patient.LowSaturationThreshold = 85;

            int patientId = PatientId(Import(identity, 3, patient)[0].EAGuid);

            // The threshold 85 is stored as the patient-level setting "85". This query does not
            // filter on the definition id.
            Assert.Equal("85", Database.Scalar("SELECT Value FROM EntitySetting WHERE HierarchyLevel = " + (int)EntityHierarchyLevel.Patient + " AND EntityId = @p0", patientId));
        }

        [Fact]
        public void APatientImportedAgainIsFoundAndOnlyItsNewRemindersAreAdded()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            PatientDT patient = Patient(EDIDataSourceType.Type1800, related.Office, "Again");
            patient.Reminders.Add(Reminder("First reminder"));
            // First pass, under job set 4, with one reminder.
            Guid patientGuid = Import(identity, 4, patient)[0].EAGuid;

            // The same PatientDT, with its EntityId unchanged, is sent again under job set 5 with
            // a second reminder added.
            patient.Reminders.Add(Reminder("Second reminder"));
            List<ImportedEntity> again = Import(identity, 5, patient);

            // The re-import returns the existing GUID and the company still has one patient. Its
            // reminders total two, so the first reminder is not stored twice.
            Assert.Equal(patientGuid, again[0].EAGuid);
            Assert.Equal(1L, PatientCount(identity));
            Assert.Equal(2L, Count("Reminder", PatientId(patientGuid)));
            Assert.Equal(EDIJobStatus.Success, JobStatus(identity, 5, patient.EntityId));
        }

        #endregion

        #region Refused Input

        [Fact]
        public void APatientSentTwiceInOneJobSetIsImportedOnce()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            PatientDT patient = Patient(EDIDataSourceType.Type1800, related.Office, "Twice");
            // A second object with the same last name, then given the same EntityId as the first.
            PatientDT resent = Patient(EDIDataSourceType.Type1800, related.Office, "Twice");
            resent.EntityId = patient.EntityId;

            // Both copies go into job set 6 together.
            List<ImportedEntity> imported = Import(identity, 6, patient, resent);

            // The first copy is imported. The duplicate gets Guid.Empty, adds no patient, and
            // leaves a single EDIEntityJob row for the company.
            Assert.NotEqual(Guid.Empty, imported[0].EAGuid);
            Assert.Equal(Guid.Empty, imported[1].EAGuid);
            Assert.Equal(1L, PatientCount(identity));
            Assert.Equal(1L, Database.Scalar("SELECT COUNT(*) FROM EDIEntityJob WHERE CompanyId = @p0", identity.CompanyId));
        }

        [Fact]
        public void APatientThatCannotBeMappedFailsWithAFatalErrorJob()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            // Five patients, each with one defect: an empty EntityId, a Custom note, a note with a
            // null EntityID, a reminder with an empty EntityId, and the None source type.
            PatientDT withoutEntityId = Patient(EDIDataSourceType.Type1800, related.Office, "NoId");
            withoutEntityId.EntityId = string.Empty;
            PatientDT customNote = Patient(EDIDataSourceType.Type2x, related.Office, "Custom");
            customNote.Notes.Add(Note(NoteType.Custom, related.Clinician, "Custom note"));
            PatientDT noteWithoutEntityId = Patient(EDIDataSourceType.Type2x, related.Office, "NoteNoId");
            noteWithoutEntityId.Notes.Add(Note(NoteType.Clinician, related.Clinician, "Lost note"));
            noteWithoutEntityId.Notes[0].EntityID = null;
            PatientDT reminderWithoutEntityId = Patient(EDIDataSourceType.Type1800, related.Office, "ReminderNoId");
            reminderWithoutEntityId.Reminders.Add(Reminder("Lost reminder"));
            reminderWithoutEntityId.Reminders[0].EntityId = string.Empty;
            PatientDT unknownSource = Patient(EDIDataSourceType.None, related.Office, "Unknown");
            PatientDT[] patients = { withoutEntityId, customNote, noteWithoutEntityId, reminderWithoutEntityId, unknownSource };

            // All five are sent together in job set 7.
            List<ImportedEntity> imported = Import(identity, 7, patients);

            // None of them is imported: each returned entry is Guid.Empty, each patient's job row
            // is FatalError, and the company has no patients.
            Assert.All(imported, entity => Assert.Equal(Guid.Empty, entity.EAGuid));
            // The first patient's job row is looked up by its empty EntityId.
            Assert.All(patients, patient => Assert.Equal(EDIJobStatus.FatalError, JobStatus(identity, 7, patient.EntityId)));
            Assert.Equal(0L, PatientCount(identity));
        }

        #endregion
    }
}
