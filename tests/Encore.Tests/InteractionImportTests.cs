/*
 * Imports one patient at a time through CreateEntities.CreatePatients and then reads the stored
 * rows straight from the database to check each interaction type's table, columns, settings,
 * answers, histories and links. The office, physician and accessory an interaction refers to are
 * imported first, so their mapped ids can be compared afterwards. Every entity gets a fresh GUID,
 * so tests sharing the database do not meet each other's rows or mappings. Import returns the EDI
 * job status read back for the patient, and later calls to it with another job set id re-import
 * the same patient to test duplicate handling.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Encore.BL.Entity;
using Encore.BL.Validation;
using Encore.BulkImport;
using Encore.DAL;
using Encore.DataContainers.ConfigurationData;
using Encore.DataContainers.EDIBulkImport;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.DeviceData;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Prescription;
using Encore.EDI.DataContainers.Types.Reminder;
using Xunit;
using EDIInteractionTypes = Encore.EDI.DataContainers.InteractionTypes;
using EDIPhysician = Encore.EDI.DataContainers.Types.People.Physician;
using InteractionTypes = Encore.DataContainers.InteractionTypes;
using Office = Encore.EDI.DataContainers.Types.BusinessUnits.Office;

namespace Encore.Tests
{
    /// <summary>
    /// Every interaction type of a 1.8 and a 2.x patient stored, linked and mapped,
    /// and the EDI job status they lead to.
    /// </summary>
    public class InteractionImportTests
    {
        private const string UserName = "importer";

        // Interaction time in the office's time zone (UTC-5) and the times the import makes of it.
        private static readonly DateTime Time = new DateTime(2024, 3, 10, 14, 0, 0);
        /// <summary>
        /// The same moment in UTC: 14:00 plus the 5 hour offset gives 19:00. Interactions stored
        /// with their full time are compared with this value.
        /// </summary>
        private static readonly DateTime UtcTime = new DateTime(2024, 3, 10, 19, 0, 0);
        /// <summary>
        /// Local midnight of the same day in UTC: 00:00 plus 5 hours gives 05:00. Interactions
        /// stored by day only, such as 1.8 device prescriptions, accessories and contacts, are
        /// compared with this value.
        /// </summary>
        private static readonly DateTime UtcDay = new DateTime(2024, 3, 10, 5, 0, 0);

        #region Containers

        // The office, prescribing physician and accessory that interactions refer to, imported first as the
        // caller does.
        private sealed class Related
        {
            /// <summary>
            /// External GUID of the office, read back from the EntityId the office was created
            /// with. Each patient is assigned to this office.
            /// </summary>
            public readonly Guid Office;
            /// <summary>
            /// External GUID of the physician, used as PrescribedBy and later turned into the
            /// mapped physician id for comparison.
            /// </summary>
            public readonly Guid Physician;
            /// <summary>
            /// Kept whole because accessory prescriptions copy both its EquipmentGUID and its
            /// Description.
            /// </summary>
            public readonly Equipment Accessory;

            /// <summary>
            /// Each construction imports a new office, physician and accessory. The ids are read
            /// after the create calls, and the EntityId values must be GUID strings, or the Guid
            /// constructor throws.
            /// </summary>
            public Related()
            {
                Office office = EntityImportTests.Office("Interaction Office", OfficeType.Dealer);
                EDIPhysician physician = EntityImportTests.Physician("Prescriber", "Rx Group");
                Accessory = new Equipment { EquipmentGUID = Guid.NewGuid(), EquipmentType = EquipmentType.Accessories, Description = "Chin strap" };

                CreateEntities.CreateOffices(new List<Office> { office });
                CreateEntities.CreatePhysicians(new List<EDIPhysician> { physician });
                CreateEntities.CreateEquipmentItems2(new List<Equipment> { Accessory });

                Office = new Guid(office.EntityId);
                Physician = new Guid(physician.EntityId);
            }
        }

        /// <summary>
        /// A new GUID per patient keeps its mapping and EDIEntityJob row apart from every other
        /// patient in the database. The EntityId is kept as a string because Import and Mapped look
        /// it up as text.
        /// </summary>
        private static PatientDT Patient(EDIDataSourceType source, Related related)
        {
            return new PatientDT
            {
                EntityId = Guid.NewGuid().ToString(),
                EDIDataSource = source,
                FirstName = "Ira",
                LastName = "Action",
                PatientActive = true,
                OfficeGUID = related.Office
            };
        }

        /// <summary>
        /// Stamps an interaction with a fresh GUID, the given source and Time as both interaction
        /// time and last update, then returns the same instance. This lets it wrap an object
        /// initializer while the caller keeps the concrete type T.
        /// </summary>
        private static T Interaction<T>(T interaction, EDIDataSourceType source) where T : InteractionBaseDT
        {
            interaction.EntityId = Guid.NewGuid().ToString();
            interaction.EDIDataSource = source;
            interaction.InteractionTime = Time;
            interaction.LastUpdate = Time;
            return interaction;
        }

        /// <summary>
        /// A 1.8 REMstar CPAP prescription with one CPAP setting of 10.5. sentViaSmartCard alone
        /// decides the outcome under test: true is expected to be stored as Uploaded with a
        /// SmartCardImport history, false as NewOrUnsent with no history.
        /// </summary>
        private static DevicePrescriptionDT DevicePrescription(Related related, bool sentViaSmartCard)
        {
            DevicePrescriptionDT prescription = new DevicePrescriptionDT
            {
                SerialNumber = "P123",
                DeviceType = DeviceTypes.REMstar,
                UnitMode = UnitModes.CPAP,
                PrescribedBy = related.Physician,
                SentViaSmartCard = sentViaSmartCard
            };
            prescription.Settings.Add(new DeviceSettingsDataDT { DeviceSettingDefinition = DeviceSettingsTypes.CPAP, Value = "10.5" });
            return Interaction(prescription, EDIDataSourceType.EP18i);
        }

        /// <summary>
        /// Builds a 2.x prescription setting. Every setting built here is typed "Decimal", while
        /// the value stays text, as it is compared after storage.
        /// </summary>
        private static DeviceRxSettingDT Setting(string settingId, string value)
        {
            return new DeviceRxSettingDT { SettingId = settingId, Value = value, ValueType = "Decimal" };
        }

        /// <summary>
        /// reason may be null; an invalid-input test passes null to have the contact refused. The
        /// contact type and notes are fixed so the stored ContactListItem and Notes can be checked.
        /// </summary>
        private static PatientContactDT Contact(EDIDataSourceType source, string reason)
        {
            return Interaction(new PatientContactDT { ContactReason = reason, ContactType = "Phone call", Notes = "Mask leaks" }, source);
        }

        /// <summary>
        /// Numbers the answers by position starting at 1, so Answers(4, 3, 0, 2) gives questions 1
        /// to 4 with answers 4, 3, 0 and 2.
        /// </summary>
        private static List<ShortFOSQQuestionDT> Answers(params int[] answers)
        {
            return answers.Select((answer, index) => new ShortFOSQQuestionDT { QuestionNumber = index + 1, Answer = answer }).ToList();
        }

        /// <summary>
        /// With a null checkcode, the valid code is computed from the same 24 days and start date
        /// put in the object. Any other string, such as "FFFF", is stored as given so a mismatching
        /// code can be tested.
        /// </summary>
        private static ComplianceVICDT VIC(string checkcode)
        {
            return Interaction(new ComplianceVICDT
            {
                DaysMoreThan4Hours = 24,
                StartDateFromDevice = new DateTime(2024, 2, 1),
                Checkcode = checkcode ?? ComplianceVICValidator.CalculateCheckcode(24, new DateTime(2024, 2, 1)),
                ProvidedBy = "Patient",
                RecordedBy = "Clinician"
            }, EDIDataSourceType.EP2x);
        }

        #endregion

        #region Stored Data

        private static List<Dictionary<string, object>> Rows(string sql, params object[] args)
        {
            return Database.Query(sql, reader =>
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                return row;
            }, args);
        }

        /// <summary>
        /// Only the value is a parameter; table and column are pasted into the SQL, so they must be
        /// literal names. Assert.Single fails on zero rows as well as on several.
        /// </summary>
        private static Dictionary<string, object> Row(string table, string column, object value)
        {
            return Assert.Single(Rows("SELECT * FROM " + table + " WHERE " + column + " = @p0", value));
        }

        // The stored interaction of the external entity id, checked to be mapped for the next import.
        private static Dictionary<string, object> StoredInteraction(EncoreIdentity identity, string entityId, InteractionTypes type)
        {
            // The type column holds the Encore InteractionTypes value, not the EDI one, so a
            // SensorPrescription2 accessory must read back as Accessories.
            Dictionary<string, object> interaction = Row("Interaction", "EntityId", entityId);
            Assert.Equal((long)type, interaction["InteractionType"]);
            // Mapped returns int while the Id column comes back as long, so the mapped id is cast
            // before comparing.
            Assert.Equal(interaction["Id"], (long)Mapped(identity, EntityType.Interaction, entityId));
            return interaction;
        }

        private static bool IsStored(string entityId)
        {
            // True when any Interaction row has this external id. Used to prove that refused
            // interactions left no row.
            return Rows("SELECT Id FROM Interaction WHERE EntityId = @p0", entityId).Count > 0;
        }

        private static DateTime Date(object value)
        {
            // Date columns come back as text and are parsed with the invariant culture, so the
            // result does not depend on the test machine's locale.
            return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// SetIndex 0 holds the primary settings and 1 the secondary ones, as the
        /// DevicePrescription3 check reads them. ToDictionary throws if a set stores the same
        /// SettingId twice.
        /// </summary>
        private static Dictionary<string, string> Settings(object interactionId, int setIndex)
        {
            return Rows("SELECT SettingId, Value FROM PrescriptionSetting WHERE InteractionId = @p0 AND SetIndex = @p1", interactionId, setIndex)
                .ToDictionary(row => (string)row["SettingId"], row => (string)row["Value"]);
        }

        private static List<long> Answers(object interactionId)
        {
            // Ordered by QuestionNumber, so the list lines up with the order the answers were
            // passed to the other Answers overload.
            return Rows("SELECT Answer FROM QuestionnaireAnswer WHERE InteractionId = @p0 ORDER BY QuestionNumber", interactionId)
                .Select(row => (long)row["Answer"]).ToList();
        }

        /// <summary>
        /// Takes object so that both Guid and string ids can be passed. Guid.ToString gives the
        /// same lowercase form that Guid.NewGuid().ToString() put into EntityId, so both find the
        /// same mapping.
        /// </summary>
        private static int Mapped(EncoreIdentity identity, EntityType type, object entityId)
        {
            return BulkImportFacade.Factory().GetImportEntityEncoreAnywhereID(identity.CompanyId, type, entityId.ToString());
        }

        /// <summary>
        /// Imports only this patient under the given job set, then reads the status of that
        /// patient's job row for the same company and job set. A second import needs a new jobSetId
        /// to get its own status row.
        /// </summary>
        private static EDIJobStatus Import(EncoreIdentity identity, int jobSetId, PatientDT patient)
        {
            CreateEntities.CreatePatients(new List<PatientDT> { patient }, identity.CompanyId, UserName, jobSetId);
            // The scalar's runtime type comes from the provider, so it goes through
            // Convert.ToInt32 before being cast to the enum.
            return (EDIJobStatus)Convert.ToInt32(Database.Scalar("SELECT Status FROM EDIEntityJob WHERE CompanyId = @p0 AND JobSetId = @p1 AND EntityId = @p2",
                identity.CompanyId, jobSetId, patient.EntityId));
        }

        #endregion

        #region Imports

        [Fact]
        public void InteractionsOfA18PatientAreStored()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            PatientDT patient = Patient(EDIDataSourceType.Type1800, related);
            // Three otherwise equal prescriptions, so the smart-card flag and the auto SV device
            // type are the only differences between their stored rows.
            DevicePrescriptionDT smartCardRx = DevicePrescription(related, true);
            DevicePrescriptionDT newRx = DevicePrescription(related, false);
            DevicePrescriptionDT autoSVRx = DevicePrescription(related, false);
            autoSVRx.DeviceType = DeviceTypes.BiPAPautoSV;
            // A PRVelvetShape setting on a BiPAPautoSV prescription is expected to be stored under
            // the name RampEnabled, with the device saved as BiPAPAutoSVSmartCard.
            autoSVRx.Settings.Add(new DeviceSettingsDataDT { DeviceSettingDefinition = DeviceSettingsTypes.PRVelvetShape, Value = "1" });
            // An EDI sensor prescription of equipment type Other, checked below to be stored as an
            // Accessories interaction that points at the mapped accessory.
            AccessoryPrescriptionDT accessoryRx = Interaction(new AccessoryPrescriptionDT
            {
                InteractionType = EDIInteractionTypes.SensorPrescription2,
                EquipmentType = EquipmentType.Other,
                EquipmentGUID = related.Accessory.EquipmentGUID,
                Description = related.Accessory.Description,
                SerialNumber_LotNumber = "LOT-7",
                Comments = "Replace monthly",
                PrescribedBy = related.Physician
            }, EDIDataSourceType.EP18i);
            PatientContactDT contact = Contact(EDIDataSourceType.EP18i, "Follow-up");
            // Giving the reason its own GUID makes the import map the created ContactListItem as a
            // ContactReasonCode, which the contact checks confirm.
            contact.ContactReasonGUID = Guid.NewGuid();
            FOSQDT fosq = Interaction(new FOSQDT { Questions = Answers(4, 3, 0, 2) }, EDIDataSourceType.EP18i);
            patient.Interactions.AddRange(new InteractionBaseDT[] { smartCardRx, newRx, autoSVRx, accessoryRx, contact, fosq });

            Assert.Equal(EDIJobStatus.Success, Import(identity, 1, patient));

            // The patient's mapping yields its PersonId, and the Patient row found by that
            // PersonId gives the Id that interactions store as PatientId.
            object patientId = Row("Patient", "PersonId", Mapped(identity, EntityType.Patient, patient.EntityId))["Id"];
            int physicianId = Mapped(identity, EntityType.Physician, related.Physician);

            Dictionary<string, object> smartCard = StoredInteraction(identity, smartCardRx.EntityId, InteractionTypes.Device);
            Assert.Equal(patientId, smartCard["PatientId"]);
            // A 1.8 device prescription keeps only the day, so 14:00 local becomes 05:00 UTC,
            // whereas the FOSQ below keeps 19:00.
            Assert.Equal(UtcDay, Date(smartCard["InteractionTime"]));
            Dictionary<string, object> prescription = Row("Prescription", "InteractionId", smartCard["Id"]);
            Assert.Equal("REMstar", prescription["Device"]);
            Assert.Equal("P123", prescription["SerialNumber"]);
            Assert.Equal((long)physicianId, prescription["PrescribedById"]);
            Assert.Equal((long)PrescriptionState.Uploaded, prescription["RxState"]);
            // The stored checksum is expected as exactly eight uppercase hexadecimal digits.
            Assert.Matches("^[0-9A-F]{8}$", (string)prescription["CheckSum"]);
            Dictionary<string, string> settings = Settings(smartCard["Id"], 0);
            Assert.Equal("10.5", settings["CPAP"]);
            // No Mode setting was sent; it is expected to be derived from UnitMode CPAP.
            Assert.Equal("ModeCPAP", settings["Mode"]);
            Assert.Equal((long)PrescriptionTypes.SmartCardImport, Row("PrescriptionHistory", "InteractionId", smartCard["Id"])["PrescriptionType"]);
            Dictionary<string, object> unsent = StoredInteraction(identity, newRx.EntityId, InteractionTypes.Device);
            Assert.Equal((long)PrescriptionState.NewOrUnsent, Row("Prescription", "InteractionId", unsent["Id"])["RxState"]);
            // Only the smart-card prescription gets a history row; the unsent one gets none.
            Assert.Empty(Rows("SELECT * FROM PrescriptionHistory WHERE InteractionId = @p0", unsent["Id"]));
            Dictionary<string, object> autoSV = StoredInteraction(identity, autoSVRx.EntityId, InteractionTypes.Device);
            Assert.Equal("BiPAPAutoSVSmartCard", Row("Prescription", "InteractionId", autoSV["Id"])["Device"]);
            Assert.Equal("1", Settings(autoSV["Id"], 0)["RampEnabled"]);

            Dictionary<string, object> accessory = StoredInteraction(identity, accessoryRx.EntityId, InteractionTypes.Accessories);
            Assert.Equal(UtcDay, Date(accessory["InteractionTime"]));
            prescription = Row("Prescription", "InteractionId", accessory["Id"]);
            Assert.Equal((long)Mapped(identity, EntityType.Equipment, related.Accessory.EquipmentGUID), prescription["EquipmentId"]);
            Assert.Equal("LOT-7", prescription["SerialNumber"]);
            Assert.Equal("Replace monthly", prescription["Comments"]);

            Dictionary<string, object> storedContact = StoredInteraction(identity, contact.EntityId, InteractionTypes.VisualInterfaceContact);
            Assert.Equal(UtcDay, Date(storedContact["InteractionTime"]));
            Dictionary<string, object> contactRow = Row("PatientContact", "InteractionId", storedContact["Id"]);
            Assert.Equal("Mask leaks", contactRow["Notes"]);
            // Reason and type are stored as ContactListItem rows and found through their
            // descriptions.
            Assert.Equal("Follow-up", Row("ContactListItem", "Id", contactRow["ContactReasonId"])["Description"]);
            Assert.Equal("Phone call", Row("ContactListItem", "Id", contactRow["ContactTypeId"])["Description"]);
            Assert.Equal(contactRow["ContactReasonId"], (long)Mapped(identity, EntityType.ContactReasonCode, contact.ContactReasonGUID));

            Dictionary<string, object> storedFosq = StoredInteraction(identity, fosq.EntityId, InteractionTypes.FOSQ);
            Assert.Equal(UtcTime, Date(storedFosq["InteractionTime"]));
            Assert.Equal(new long[] { 4, 3, 0, 2 }, Answers(storedFosq["Id"]));
        }

        [Fact]
        public void InteractionsOfA2xPatientAreStoredAndLinked()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Related related = new Related();
            PatientDT patient = Patient(EDIDataSourceType.Type2x, related);
            // 2.x prescriptions carry the device as text and named settings instead of setting
            // definitions.
            DevicePrescription2DT rx2 = Interaction(new DevicePrescription2DT { Device = "REMstarAuto", SerialNumber = "A200", PrescribedBy = related.Physician }, EDIDataSourceType.EP2x);
            rx2.Settings.AddRange(new[] { Setting("MinPressure", "5"), Setting("MaxPressure", "15") });
            // Two histories out of date order of entry would be harmless: they are read back
            // ordered by HistoryDate.
            rx2.PrescriptionHistories.Add(new PrescriptionHistoryDT { HistoryDate = new DateTime(2024, 3, 1), PrescriptionType = (int)PrescriptionTypes.New, PerformedBy = "dr.prescriber" });
            rx2.PrescriptionHistories.Add(new PrescriptionHistoryDT { HistoryDate = new DateTime(2024, 3, 5), PrescriptionType = (int)PrescriptionTypes.Downloaded, PerformedBy = "device" });
            DevicePrescription3DT rx3 = Interaction(new DevicePrescription3DT { Device = "DreamStation" }, EDIDataSourceType.EP2x);
            rx3.Settings.Add(Setting("CPAP", "8"));
            // Secondary settings go to SetIndex 1 and may reuse a SettingId from the primary set.
            rx3.SecondarySettings.Add(Setting("CPAP", "9.5"));
            ESSDT ess = Interaction(new ESSDT { Questions = Answers(1, 2, 3, 0, 1, 2, 3, 0) }, EDIDataSourceType.EP2x);
            ShortFOSQDT shortFosq = Interaction(new ShortFOSQDT { Questions = Answers(4, 4, 3) }, EDIDataSourceType.EP2x);
            PhoneInComplianceDT phoneIn = Interaction(new PhoneInComplianceDT
            {
                TherapyStartDate = new DateTime(2024, 1, 15),
                TotalBlowerHours = 300,
                TotalTherapyHours = 250,
                TotalSessions4Hours = 40,
                Checksum = PhoneInComplianceValidator.CalculateChecksum(300, 250, 40),
                HumidifierSettings = 3,
                TherapyHours7DayAverage = 6.5,
                TherapyHours30DayAverage = 6.1,
                SessionsMoreThan4HoursIn7Days = 6,
                SessionsMoreThan4HoursIn30Days = 25
            }, EDIDataSourceType.EP2x);
            ComplianceVICDT vic = VIC(null);
            ComplianceVIC90DT vic90 = Interaction(new ComplianceVIC90DT
            {
                StartDate = new DateTime(2023, 12, 1),
                EndDate = new DateTime(2024, 2, 28),
                Best30StartDate = new DateTime(2024, 1, 1),
                Best30EndDate = new DateTime(2024, 1, 30),
                Best30CompliantDays = 28,
                CompliantDays = 75,
                DaysWithUsage = 80,
                RangeAchieved = true,
                AverageTherapyHoursPerDay = 6.2,
                AverageCode = "A6",
                VIC90Code = "V90-1",
                ProvidedBy = "Patient"
            }, EDIDataSourceType.EP2x);
            DownloadDT download = Interaction(new DownloadDT(), EDIDataSourceType.EP2x);
            patient.Interactions.AddRange(new InteractionBaseDT[] { rx2, rx3, ess, shortFosq, phoneIn, vic, vic90, download });
            // The reminder is stored on its own and linked to the ESS interaction by GUID through
            // ReminderInteractions.
            ReminderDT reminder = new ReminderDT { EntityId = Guid.NewGuid().ToString(), EDIDataSource = EDIDataSourceType.Type2x, ReminderText = "Ask about sleepiness", DueDate = new DateTime(2024, 4, 1) };
            patient.Reminders.Add(reminder);
            patient.ReminderInteractions.Add(new ReminderInteractionDT { InteractionGuid = new Guid(ess.EntityId), ReminderGuid = new Guid(reminder.EntityId) });
            // Links the download to rx2 by their external GUIDs. Both are imported in the same
            // call, so the link is checked against their stored ids.
            patient.DownloadRxLinks.Add(new DownloadPrescriptionLinkDT { DownloadGUID = new Guid(download.EntityId), PrescriptionGUID = new Guid(rx2.EntityId) });

            Assert.Equal(EDIJobStatus.Success, Import(identity, 1, patient));

            Dictionary<string, object> storedRx2 = StoredInteraction(identity, rx2.EntityId, InteractionTypes.Device);
            // Unlike the 1.8 device prescription, a 2.x prescription keeps the full time, 19:00
            // UTC.
            Assert.Equal(UtcTime, Date(storedRx2["InteractionTime"]));
            Dictionary<string, object> prescription = Row("Prescription", "InteractionId", storedRx2["Id"]);
            Assert.Equal("REMstarAuto", prescription["Device"]);
            Assert.Equal((long)Mapped(identity, EntityType.Physician, related.Physician), prescription["PrescribedById"]);
            Dictionary<string, string> settings = Settings(storedRx2["Id"], 0);
            // HumidifierEnabled was not sent; it is expected to be added with the value "0".
            Assert.Equal(new[] { "5", "15", "0" }, new[] { settings["MinPressure"], settings["MaxPressure"], settings["HumidifierEnabled"] });
            List<Dictionary<string, object>> histories = Rows("SELECT * FROM PrescriptionHistory WHERE InteractionId = @p0 ORDER BY HistoryDate", storedRx2["Id"]);
            Assert.Equal(new long[] { (long)PrescriptionTypes.New, (long)PrescriptionTypes.Downloaded }, histories.Select(history => (long)history["PrescriptionType"]));
            Assert.Equal(new[] { "dr.prescriber", "device" }, histories.Select(history => (string)history["PerformedBy"]));
            // History dates are stored as given, with no time-zone shift: 5 March stays midnight 5
            // March.
            Assert.Equal(new DateTime(2024, 3, 5), Date(histories[1]["HistoryDate"]));
            Dictionary<string, object> storedRx3 = StoredInteraction(identity, rx3.EntityId, InteractionTypes.Device);
            Assert.Equal("8", Settings(storedRx3["Id"], 0)["CPAP"]);
            Assert.Equal("9.5", Settings(storedRx3["Id"], 1)["CPAP"]);

            Dictionary<string, object> storedEss = StoredInteraction(identity, ess.EntityId, InteractionTypes.ESS);
            Assert.Equal(new long[] { 1, 2, 3, 0, 1, 2, 3, 0 }, Answers(storedEss["Id"]));
            Assert.Equal(new long[] { 4, 4, 3 }, Answers(StoredInteraction(identity, shortFosq.EntityId, InteractionTypes.ShortFOSQ)["Id"]));

            Dictionary<string, object> storedPhoneIn = Row("PhoneInCompliance", "InteractionId", StoredInteraction(identity, phoneIn.EntityId, InteractionTypes.ImportPatientPhoneIn)["Id"]);
            // HumidifierSettings is stored in the HumidifierSetting column, and the three totals
            // are stored unchanged.
            Assert.Equal(new long[] { 300, 250, 40, 3 }, new[] { "TotalBlowerHours", "TotalTherapyHours", "TotalSessions4Hours", "HumidifierSetting" }.Select(column => (long)storedPhoneIn[column]));
            Assert.Equal(6.5, storedPhoneIn["TherapyHours7DayAverage"]);
            Dictionary<string, object> storedVic = Row("ComplianceVIC", "InteractionId", StoredInteraction(identity, vic.EntityId, InteractionTypes.ImportPatientVIC)["Id"]);
            Assert.Equal(vic.Checkcode, storedVic["Checkcode"]);
            Assert.Equal(24L, storedVic["DaysMoreThan4Hours"]);
            Dictionary<string, object> storedVic90Interaction = StoredInteraction(identity, vic90.EntityId, InteractionTypes.ImportPatientVIC90);
            Assert.Equal(UtcTime, Date(storedVic90Interaction["InteractionTime"]));
            Dictionary<string, object> storedVic90 = Row("ComplianceVIC90", "InteractionId", storedVic90Interaction["Id"]);
            // Expected column mapping: CompliantDays goes to CompliantDaysIn90DayPeriod,
            // Best30CompliantDays to CompliantDaysIn30DayPeriod, and RangeAchieved true is stored
            // as 1.
            Assert.Equal(new object[] { "V90-1", 75L, 28L, 1L }, new[] { "VIC90Code", "CompliantDaysIn90DayPeriod", "CompliantDaysIn30DayPeriod", "NinetyDayRangeAchieved" }.Select(column => storedVic90[column]));

            // A download is stored as a Therapy interaction.
            Dictionary<string, object> storedDownload = StoredInteraction(identity, download.EntityId, InteractionTypes.Therapy);
            Dictionary<string, object> link = Row("DownloadPrescriptionLink", "DownloadInteractionId", storedDownload["Id"]);
            // The link holds stored interaction ids, not the external GUIDs it was sent with.
            Assert.Equal(storedRx2["Id"], link["PrescriptionInteractionId"]);
            Dictionary<string, object> reminderInteraction = Row("ReminderInteraction", "InteractionId", storedEss["Id"]);
            Assert.Equal((long)Mapped(identity, EntityType.Reminder, reminder.EntityId), reminderInteraction["ReminderId"]);
        }

        [Fact]
        public void InteractionsThatCannotBeMappedKeepTheJobFromSuccessWhileTheOthersAreStored()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            PatientDT patient = Patient(EDIDataSourceType.Type2x, new Related());
            // One interaction with no entity id, one base interaction whose type has no mapping,
            // and one valid short FOSQ as the control.
            ShortFOSQDT withoutEntityId = Interaction(new ShortFOSQDT { Questions = Answers(2) }, EDIDataSourceType.EP2x);
            withoutEntityId.EntityId = null;
            InteractionBaseDT unknownType = Interaction(new InteractionBaseDT { InteractionType2 = InteractionTypes.FilterPrescription }, EDIDataSourceType.EP2x);
            ShortFOSQDT stored = Interaction(new ShortFOSQDT { Questions = Answers(3) }, EDIDataSourceType.EP2x);
            patient.Interactions.AddRange(new InteractionBaseDT[] { withoutEntityId, unknownType, stored });

            // The job is marked HasInteractionMapProblem rather than failing, and the valid
            // interaction is still stored.
            Assert.Equal(EDIJobStatus.HasInteractionMapProblem, Import(identity, 1, patient));

            Dictionary<string, object> interaction = StoredInteraction(identity, stored.EntityId, InteractionTypes.ShortFOSQ);
            // The patient has a single interaction row, which shows the interaction without an
            // entity id was not stored either.
            Assert.Single(Rows("SELECT Id FROM Interaction WHERE PatientId = @p0", interaction["PatientId"]));
            Assert.False(IsStored(unknownType.EntityId));
        }

        [Fact]
        public void AnInteractionAlreadyMappedIsNotStoredTwiceNorAreItsLinks()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            PatientDT patient = Patient(EDIDataSourceType.Type2x, new Related());
            ComplianceVICDT vic = VIC(null);
            DevicePrescription2DT rx = Interaction(new DevicePrescription2DT { Device = "REMstarAuto" }, EDIDataSourceType.EP2x);
            DownloadDT download = Interaction(new DownloadDT(), EDIDataSourceType.EP2x);
            ReminderDT reminder = new ReminderDT { EntityId = Guid.NewGuid().ToString(), EDIDataSource = EDIDataSourceType.Type2x, ReminderText = "Check VIC", DueDate = new DateTime(2024, 4, 1) };
            patient.Interactions.AddRange(new InteractionBaseDT[] { vic, rx, download });
            patient.Reminders.Add(reminder);
            patient.ReminderInteractions.Add(new ReminderInteractionDT { InteractionGuid = new Guid(vic.EntityId), ReminderGuid = new Guid(reminder.EntityId) });
            patient.DownloadRxLinks.Add(new DownloadPrescriptionLinkDT { DownloadGUID = new Guid(download.EntityId), PrescriptionGUID = new Guid(rx.EntityId) });
            // The first import stores everything and records the mappings that the second import
            // meets.
            Assert.Equal(EDIJobStatus.Success, Import(identity, 1, patient));

            // A second job set gives the re-import its own status row. Already-mapped interactions
            // are expected to be skipped, not reported as errors.
            Assert.Equal(EDIJobStatus.Success, Import(identity, 2, patient));

            Assert.Single(Rows("SELECT Id FROM Interaction WHERE EntityId = @p0", vic.EntityId));
            // The child rows (VIC detail, reminder link and download link) are checked by joins on
            // the external id, so a duplicate in any of them fails Assert.Single.
            Assert.Single(Rows("SELECT c.InteractionId FROM ComplianceVIC c JOIN Interaction i ON i.Id = c.InteractionId WHERE i.EntityId = @p0", vic.EntityId));
            Assert.Single(Rows("SELECT r.ReminderId FROM ReminderInteraction r JOIN Interaction i ON i.Id = r.InteractionId WHERE i.EntityId = @p0", vic.EntityId));
            Assert.Single(Rows("SELECT l.CompanyId FROM DownloadPrescriptionLink l JOIN Interaction i ON i.Id = l.DownloadInteractionId WHERE i.EntityId = @p0", download.EntityId));
        }

        [Fact]
        public void AnInvalidVIC90OrContactIsRefusedWhileAVICWithOnlyABadCheckCodeIsAccepted()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            PatientDT patient = Patient(EDIDataSourceType.Type2x, new Related());
            // An end date before the start date makes this VIC90 invalid.
            ComplianceVIC90DT vic90 = Interaction(new ComplianceVIC90DT { StartDate = new DateTime(2024, 2, 1), EndDate = new DateTime(2024, 1, 1), VIC90Code = "V90", AverageCode = "A" }, EDIDataSourceType.EP2x);
            PatientContactDT contact = Contact(EDIDataSourceType.EP2x, null);
            // "FFFF" does not match the computed checkcode, yet the VIC is still stored with it.
            ComplianceVICDT vic = VIC("FFFF");
            patient.Interactions.AddRange(new InteractionBaseDT[] { vic90, contact, vic });

            // The two refused interactions set the job to HasInteractionMapProblem, while the
            // accepted VIC is still stored.
            Assert.Equal(EDIJobStatus.HasInteractionMapProblem, Import(identity, 1, patient));

            Assert.False(IsStored(vic90.EntityId));
            Assert.False(IsStored(contact.EntityId));
            Dictionary<string, object> storedVic = StoredInteraction(identity, vic.EntityId, InteractionTypes.ImportPatientVIC);
            Assert.Equal("FFFF", Row("ComplianceVIC", "InteractionId", storedVic["Id"])["Checkcode"]);
        }

        [Fact]
        public void AContactReasonMetByDescriptionIsReused()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            PatientDT patient = Patient(EDIDataSourceType.Type2x, new Related());
            PatientContactDT first = Contact(EDIDataSourceType.EP2x, "Mask fit");
            PatientContactDT second = Contact(EDIDataSourceType.EP2x, "Mask fit");
            patient.Interactions.AddRange(new InteractionBaseDT[] { first, second });

            Assert.Equal(EDIJobStatus.Success, Import(identity, 1, patient));

            // Two contacts with the same reason text must leave a single ContactReason list item
            // for the company, matched by description, and both contacts must point at it.
            Dictionary<string, object> reason = Assert.Single(Rows("SELECT Id FROM ContactListItem WHERE CompanyId = @p0 AND ListType = @p1 AND Description = @p2", identity.CompanyId, ListTypes.ContactReason, "Mask fit"));
            Assert.All(new[] { first, second }, contact => Assert.Equal(reason["Id"],
                Row("PatientContact", "InteractionId", StoredInteraction(identity, contact.EntityId, InteractionTypes.VisualInterfaceContact)["Id"])["ContactReasonId"]));
        }

        #endregion
    }
}
