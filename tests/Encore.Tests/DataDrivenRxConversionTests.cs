/*
 * Imports a patient who has two device prescriptions and a mask prescription through the bulk
 * import calls, runs DataDrivenRxConversion.ConvertDataDrivenPrescriptionData on that patient, and
 * inspects the result with direct SQL. Import returns the values the assertions compare against:
 * the patient id, the clinician's generated user name, and the physician and mask ids looked up
 * through the import mapping. The first test expects each stored prescription to be replaced by a
 * converted one that carries over the device, equipment, prescriber, creator, settings, history
 * and reminder link. The second test breaks one prescription's setting type. It then expects that
 * prescription to stay as it was while the others are converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.BL;
using Encore.BL.Entity;
using Encore.DAL;
using Encore.DataContainers.Prescription;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Prescription;
using Encore.EDI.DataContainers.Types.Reminder;
using Xunit;
using EDIPhysician = Encore.EDI.DataContainers.Types.People.Physician;
using InteractionTypes = Encore.DataContainers.InteractionTypes;
using Office = Encore.EDI.DataContainers.Types.BusinessUnits.Office;

namespace Encore.Tests
{
    /// <summary>
    /// A patient's stored prescriptions converted to data-driven prescriptions.
    /// </summary>
    public class DataDrivenRxConversionTests
    {
        /// <summary>
        /// Holds what Import created, so tests can find rows by the containers' entity ids and
        /// compare them with ids mapped at import.
        /// </summary>
        private sealed class Imported
        {
            public int PatientId;
            public string ClinicianUserName;
            public int PhysicianId;
            public int MaskId;
            public DevicePrescription2DT Device;
            public AccessoryPrescriptionDT Mask;
            public DevicePrescription2DT SecondDevice;
        }

        /// <summary>
        /// Stamps the fields every imported interaction needs: a fresh GUID entity id, the EP2x
        /// data source, and one fixed interaction time that is also used as the last update. It
        /// returns the same object, so it can wrap an object initializer.
        /// </summary>
        private static T Prescription<T>(T prescription) where T : InteractionBaseDT
        {
            prescription.EntityId = Guid.NewGuid().ToString();
            prescription.EDIDataSource = EDIDataSourceType.EP2x;
            prescription.InteractionTime = new DateTime(2024, 4, 2, 9, 0, 0);
            prescription.LastUpdate = prescription.InteractionTime;
            return prescription;
        }

        /// <summary>
        /// Builds a device prescription with one decimal CPAP setting whose value is the given
        /// string, and one "new" history entry. The serial number is built from that value, so two
        /// devices made with 10.5 and 8 get distinct serials "P-10.5" and "P-8".
        /// </summary>
        private static DevicePrescription3DT Device(Guid prescriber, string cpap)
        {
            DevicePrescription3DT device = Prescription(new DevicePrescription3DT { Device = "REMstarPro", SerialNumber = "P-" + cpap, PrescribedBy = prescriber });
            device.Settings.Add(new DeviceRxSettingDT { SettingId = "CPAP", Value = cpap, ValueType = "Decimal" });
            device.PrescriptionHistories.Add(new PrescriptionHistoryDT { PrescriptionType = (int)PrescriptionTypes.New, HistoryDate = new DateTime(2024, 4, 1), PerformedBy = "rt" });
            return device;
        }

        // A 2.x patient with two device prescriptions and a mask prescription (answering a reminder), imported
        // through CreateEntities and CreatePatients as the caller does.
        private static Imported Import(EncoreIdentity identity)
        {
            // The patient below refers to the office, physician and mask by their GUIDs, so these
            // are imported before the patient.
            Office office = EntityImportTests.Office("Conversion Office", OfficeType.Dealer);
            EDIPhysician physician = EntityImportTests.Physician("Converter", "Rx Group");
            Equipment mask = new Equipment { EquipmentGUID = Guid.NewGuid(), EquipmentType = EquipmentType.Mask, Description = "Nasal pillow" };
            Clinician clinician = new Clinician { EntityId = Guid.NewGuid().ToString(), FirstName = "Cleo", LastName = "Convert", OfficeGuid = new Guid(office.EntityId), Active = true };
            CreateEntities.CreateOffices(new List<Office> { office });
            CreateEntities.CreatePhysicians(new List<EDIPhysician> { physician });
            CreateEntities.CreateEquipmentItems2(new List<Equipment> { mask });
            Imported imported = new Imported();
            // CreateClinicians returns the user name it generated. The conversion test expects
            // every converted prescription's CreatedBy to equal it.
            imported.ClinicianUserName = CreateEntities.CreateClinicians(new List<Clinician> { clinician })[0].Username;

            Guid prescriber = new Guid(physician.EntityId);
            imported.Device = Device(prescriber, "10.5");
            // The second device has CPAP 8 as its primary setting and 9.5 as a secondary one. The
            // test compares its full stored settings before and after conversion, so the secondary
            // set must survive.
            DevicePrescription3DT secondDevice = Device(prescriber, "8");
            secondDevice.SecondarySettings.Add(new DeviceRxSettingDT { SettingId = "CPAP", Value = "9.5", ValueType = "Decimal" });
            imported.SecondDevice = secondDevice;
            // The mask prescription uses the AccPrescription2 type and the imported mask's GUID.
            // After conversion it is expected as a Masks prescription whose EquipmentId is the
            // mask's mapped id.
            imported.Mask = Prescription(new AccessoryPrescriptionDT
            {
                InteractionType2 = InteractionTypes.AccPrescription2,
                EquipmentGUID = mask.EquipmentGUID,
                Description = mask.Description,
                SerialNumber_LotNumber = "LOT-1",
                PrescribedBy = prescriber
            });
            // This reminder is linked to the mask prescription below. Conversion must move the
            // link to the new interaction's id.
            ReminderDT reminder = new ReminderDT { EntityId = Guid.NewGuid().ToString(), ReminderText = "Replace mask", DueDate = new DateTime(2024, 7, 1) };
            PatientDT patient = new PatientDT
            {
                EntityId = Guid.NewGuid().ToString(),
                EDIDataSource = EDIDataSourceType.Type2x,
                FirstName = "Rex",
                LastName = "Convert",
                PatientActive = true,
                OfficeGUID = new Guid(office.EntityId)
            };
            // The assertions read converted rows ordered by id and expect device, second device
            // and mask, in the order they are added here.
            patient.Interactions.AddRange(new InteractionBaseDT[] { imported.Device, imported.SecondDevice, imported.Mask });
            patient.Reminders.Add(reminder);
            patient.ReminderInteractions.Add(new ReminderInteractionDT { InteractionGuid = new Guid(imported.Mask.EntityId), ReminderGuid = new Guid(reminder.EntityId) });

            // CreatePatients returns the imported entities. The first one's EAGuid is turned into
            // the numeric patient id that the conversion and the SQL queries take.
            Guid patientGuid = CreateEntities.CreatePatients(new List<PatientDT> { patient }, identity.CompanyId, "importer", 1)[0].EAGuid;
            imported.PatientId = PatientFacade.Factory().GetPatientIDByGuid(patientGuid);
            imported.PhysicianId = Encore.BulkImport.BulkImportFacade.Factory().GetImportEntityEncoreAnywhereID(identity.CompanyId, EntityType.Physician, physician.EntityId);
            imported.MaskId = Encore.BulkImport.BulkImportFacade.Factory().GetImportEntityEncoreAnywhereID(identity.CompanyId, EntityType.Equipment, mask.EquipmentGUID.ToString());
            return imported;
        }

        /// <summary>
        /// True while an Interaction row still carries this entity id. Conversion deletes the old
        /// rows, so false afterwards means a prescription was replaced.
        /// </summary>
        private static bool IsStored(string entityId)
        {
            return Database.Scalar("SELECT 1 FROM Interaction WHERE EntityId = @p0", entityId) != null;
        }

        // The patient's stored prescriptions: interaction id, type, device or equipment, prescriber, creator.
        private static List<Tuple<long, long, string, long, long, string>> Prescriptions(int patientId)
        {
            // IFNULL turns a missing equipment or prescriber into 0 so GetInt64 can read it, while
            // a missing device name or creator is read as null. Ordering by Id keeps rows in
            // insertion order.
            return Database.Query("SELECT i.Id, i.InteractionType, p.Device, IFNULL(p.EquipmentId, 0), IFNULL(p.PrescribedById, 0), i.CreatedBy FROM Interaction i " +
                "JOIN Prescription p ON p.InteractionId = i.Id WHERE i.PatientId = @p0 ORDER BY i.Id",
                reader => Tuple.Create(reader.GetInt64(0), reader.GetInt64(1), reader.IsDBNull(2) ? null : reader.GetString(2), reader.GetInt64(3), reader.GetInt64(4), reader.IsDBNull(5) ? null : reader.GetString(5)),
                patientId);
        }

        [Fact]
        public void StoredPrescriptionsAreConvertedAndTheOldOnesDeleted()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Imported imported = Import(identity);
            // Import stores all three prescriptions before conversion.
            Assert.Equal(3, Prescriptions(imported.PatientId).Count);
            // For one prescription, joins every setting's set index, id, value and value type into
            // a single string and appends the prescription checksum. Comparing this string before
            // and after checks that secondary settings and the checksum carry over.
            string settingsSql = "SELECT GROUP_CONCAT(SetIndex || SettingId || '=' || Value || ValueType) || p.CheckSum FROM PrescriptionSetting s JOIN Prescription p ON p.InteractionId = s.InteractionId WHERE s.InteractionId = ";
            // Read before conversion, because conversion deletes the old rows this query finds.
            object secondSettings = Database.Scalar(settingsSql + "(SELECT Id FROM Interaction WHERE EntityId = @p0)", imported.SecondDevice.EntityId);

            Assert.True(DataDrivenRxConversion.ConvertDataDrivenPrescriptionData(imported.PatientId));

            // None of the three original interactions remain after a fully successful conversion.
            Assert.False(IsStored(imported.Device.EntityId));
            Assert.False(IsStored(imported.SecondDevice.EntityId));
            Assert.False(IsStored(imported.Mask.EntityId));
            List<Tuple<long, long, string, long, long, string>> converted = Prescriptions(imported.PatientId);
            // Both devices convert to the Device type and keep their device name; the mask
            // converts to Masks with no device name.
            Assert.Equal(new long[] { (long)InteractionTypes.Device, (long)InteractionTypes.Device, (long)InteractionTypes.Masks }, converted.Select(rx => rx.Item2));
            Assert.Equal(new[] { "REMstarPro", "REMstarPro", null }, converted.Select(rx => rx.Item3));
            Assert.Equal(imported.MaskId, converted[2].Item4);
            Assert.All(converted, rx => Assert.Equal(imported.PhysicianId, rx.Item5));
            Assert.All(converted, rx => Assert.Equal(imported.ClinicianUserName, rx.Item6));
            // The first converted device keeps its CPAP value as the text "10.5" and exactly one
            // history row, the one created at import.
            Assert.Equal("10.5", Database.Scalar("SELECT Value FROM PrescriptionSetting WHERE InteractionId = @p0 AND SettingId = 'CPAP'", converted[0].Item1));
            Assert.Equal(1L, Database.Scalar("SELECT COUNT(*) FROM PrescriptionHistory WHERE InteractionId = @p0", converted[0].Item1));
            Assert.Equal(secondSettings, Database.Scalar(settingsSql + "@p0", converted[1].Item1));
            // The patient's only reminder link now points at the converted mask, not the deleted
            // original.
            Assert.Equal(converted[2].Item1, Database.Scalar("SELECT InteractionId FROM ReminderInteraction ri JOIN Reminder r ON r.Id = ri.ReminderId WHERE r.PatientId = @p0", imported.PatientId));
        }

        [Fact]
        public void APrescriptionThatFailsToMapIsLoggedAndTheOthersAreConverted()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Imported imported = Import(identity);
            // Changes the second device's setting type to Boolean while its values stay "8" and
            // "9.5", so mapping that one prescription fails.
            Database.Execute("UPDATE PrescriptionSetting SET ValueType = 'Boolean' WHERE InteractionId = (SELECT Id FROM Interaction WHERE EntityId = @p0)",
                imported.SecondDevice.EntityId);

            // The call still returns true even though one of the three prescriptions failed.
            Assert.True(DataDrivenRxConversion.ConvertDataDrivenPrescriptionData(imported.PatientId));

            Assert.False(IsStored(imported.Device.EntityId));
            // The failed prescription stays stored, so the count is still 3: two converted
            // prescriptions and the untouched original.
            Assert.True(IsStored(imported.SecondDevice.EntityId));
            Assert.False(IsStored(imported.Mask.EntityId));
            Assert.Equal(3, Prescriptions(imported.PatientId).Count);
        }
    }
}
