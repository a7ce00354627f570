using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Encore.BL.Entity;
using Encore.BulkImport;
using Encore.DAL;
using Encore.DAL.Interface;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.DI;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using Encore.EDI.DataContainers.Types.DeviceData;
using Encore.EDI.DataContainers.Types.People;
using Encore.EDI.DataContainers.Types.Prescription;
using Encore.TherapyData;
using Xunit;
using EDIEquipmentType = Encore.EDI.DataContainers.EquipmentType;
using Office = Encore.EDI.DataContainers.Types.BusinessUnits.Office;
using OfficeType = Encore.EDI.DataContainers.OfficeType;

namespace Encore.Tests
{
    /// <summary>
    /// Equipment, clinicians, clinical assistants, users, device status and private-label devices
    /// imported and listed.
    /// </summary>
    public class PeopleAndEquipmentTests
    {
        #region Containers

        /// <summary>
        /// The EquipmentGUID is the external id later used for the mapping lookups.
        /// </summary>
        private static Equipment Equipment(EDIEquipmentType type, string description)
        {
            return new Equipment { EquipmentGUID = Guid.NewGuid(), EquipmentType = type, Description = description };
        }

        /// <summary>
        /// Works for Clinician, ClinicalAssistant and User because of the User constraint. It
        /// returns the same instance so it can be built inline. Guid.Empty means no office, and
        /// externalId may be null.
        /// </summary>
        private static T Person<T>(T person, string firstName, string lastName, Guid officeGuid, string externalId) where T : User
        {
            person.EntityId = Guid.NewGuid().ToString();
            person.FirstName = firstName;
            person.LastName = lastName;
            person.OfficeGuid = officeGuid;
            person.ExternalID = externalId;
            person.LastUpdate = new DateTime(2024, 3, 1);
            person.Active = true;
            return person;
        }

        /// <summary>
        /// Each call gets a new 32-hex-digit serial number. The trial values 30, 12 and 14 are read
        /// back as issued, used and total days.
        /// </summary>
        private static DeviceStatusDT DeviceStatus(string firmware)
        {
            return new DeviceStatusDT
            {
                SerialNumber = Guid.NewGuid().ToString("N"),
                UnitModel = "REMstar 560",
                DeviceFirmwareVersion = firmware,
                AutoTrialCapable = true,
                GPAPCapable = true,
                AutoTrialRxDaysIssued = 30,
                AutoTrialRxdaysUsed = 12,
                TotalAutoTrialDays = 14
            };
        }

        private static PrivateLabelDeviceDT PrivateLabelDevice(string deviceCode, string file)
        {
            return new PrivateLabelDeviceDT { DeviceCode = deviceCode, DeviceFile = Encoding.UTF8.GetBytes(file) };
        }

        private static string DeviceFile(string deviceCode)
        {
            // One Key=Value per line. A Setting line is Id;Type;Min;Max, and Label leaves min and
            // max empty. For "PL-A" the name becomes "Private Label PL-A".
            return "DeviceCode=" + deviceCode + "\nName=Private Label " + deviceCode + "\nManufacturer=Acme Medical\nSetting=Pressure;Int32;4;20\nSetting=Label;String;;\n";
        }

        private static DeviceStatusDataContainer StoredStatus(string serialNumber)
        {
            // Returns null for a serial number never stored.
            return ((ITherapyDeviceDataAccess)DIContext.GetObject("TherapyDeviceDataAccess")).GetDeviceStatusBySerialNumber(serialNumber);
        }

        private static IEnumerable<string> ImportedDeviceCodes(EncoreIdentity identity)
        {
            IDeviceDefinitionDataAccess dataAccess = (IDeviceDefinitionDataAccess)DIContext.GetObject("DeviceDefinitionDataAccess");
            return dataAccess.GetImportedDevices(identity.Name, identity.CompanyId).Select(device => device.DeviceCode);
        }

        #endregion

        #region Imports

        [Fact]
        public void EquipmentItemsAreImportedAndListed()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Equipment mask = Equipment(EDIEquipmentType.Mask, "Nasal mask M");
            Equipment humidifier = Equipment(EDIEquipmentType.Humidifier, "Heated humidifier");
            humidifier.ExternalID = "EXT-H";

            List<ImportedEquipment> imported = CreateEntities.CreateEquipmentItems(new List<Equipment> { mask, humidifier });

            // This import returns the stored Id rather than a GUID mapping.
            Assert.Equal(new[] { "Nasal mask M", "Heated humidifier" }, imported.Select(item => item.Description));
            Assert.All(imported, item => Assert.True(item.Id > 0));
            List<EquipmentListItem> items = EntityImportTests.List<EquipmentListItem>(identity.CompanyId, EntityType.Equipment);
            Assert.Equal(new[] { EDIEquipmentType.Mask, EDIEquipmentType.Humidifier }, items.Select(item => item.EquipmentType));
            // An unset ExternalID is listed as null.
            Assert.Equal(new[] { null, "EXT-H" }, items.Select(item => item.ExternalId));
            Assert.All(items, item => Assert.False(item.Deleted));
            Assert.Equal(items[0].EquipmentGuid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.Equipment, mask.EquipmentGUID.ToString()));
            Assert.Equal(imported[1].Id, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereID(identity.CompanyId, EntityType.Equipment, humidifier.EquipmentGUID.ToString()));
        }

        [Fact]
        public void EquipmentItemsAreImportedWithTheirGuidsAndListedWithTheLastUpdate()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Equipment accessory = Equipment(EDIEquipmentType.Accessories, "Filter pack");
            accessory.Deleted = true;

            // Deleted items are still imported.
            List<ImportedEntity> imported = CreateEntities.CreateEquipmentItems2(new List<Equipment> { accessory, Equipment(EDIEquipmentType.Mask, "Full face mask") });

            Assert.Equal(2, imported.Count);
            // Called with true, the list returns EquipmentListItem2 rows, and here they include
            // the deleted accessory.
            List<EquipmentListItem2> items = EntityImportTests.List<EquipmentListItem2>(identity.CompanyId, EntityType.Equipment, true);
            Assert.Equal(imported.Select(entity => entity.EAGuid), items.Select(item => item.EquipmentGuid));
            Assert.Equal(new[] { "Filter pack", "Full face mask" }, items.Select(item => item.Description));
            Assert.Equal(new[] { EDIEquipmentType.Accessories, EDIEquipmentType.Mask }, items.Select(item => item.EquipmentType));
            Assert.Equal(new[] { true, false }, items.Select(item => item.Deleted));
            // No LastUpdate is given, so it is set at import and compared with UTC now, allowing
            // five minutes.
            Assert.All(items, item => Assert.True(item.LastUpdate > DateTime.UtcNow.AddMinutes(-5)));
        }

        [Fact]
        public void CliniciansAreImportedAndListedByOffice()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Office office = EntityImportTests.Office("Clinic Office", OfficeType.Dealer);
            Guid officeGuid = CreateEntities.CreateOffices(new List<Office> { office })[0].EAGuid;
            Clinician first = Person(new Clinician(), "Carl", "Myers", new Guid(office.EntityId), "EXT-C1");
            Clinician second = Person(new Clinician(), "Cora", "O'Neil", Guid.Empty, null);

            List<ImportedUserEntity> imported = CreateEntities.CreateClinicians(new List<Clinician> { first, second });

            Assert.Equal(new[] { first.EntityId, second.EntityId }, imported.Select(entity => entity.EntityId));
            // Usernames are the lowercased first initial plus the last name without punctuation,
            // then digits: "Cora O'Neil" gives "coneil" plus digits.
            Assert.Matches("^cmyers[0-9]+$", imported[0].Username);
            Assert.Matches("^coneil[0-9]+$", imported[1].Username);
            List<ClinicianListItem> clinicians = EntityImportTests.List<ClinicianListItem>(identity.CompanyId, EntityType.Clinician);
            Assert.Equal(imported.Select(entity => entity.EAGuid), clinicians.Select(clinician => clinician.ClinicianGuid));
            Assert.Equal(imported.Select(entity => entity.Username), clinicians.Select(clinician => clinician.Username));
            Assert.Equal(new[] { "Myers", "O'Neil" }, clinicians.Select(clinician => clinician.LastName));
            // The office is listed by the GUID CreateOffices returned, not the external office id.
            // Guid.Empty stays Guid.Empty.
            Assert.Equal(new[] { officeGuid, Guid.Empty }, clinicians.Select(clinician => clinician.OfficeGuid));
            Assert.Equal(new[] { "EXT-C1", null }, clinicians.Select(clinician => clinician.ExternalId));
            Assert.All(clinicians, clinician => Assert.True(clinician.Active));

            List<ClinicianListItem> inOffice = new List<ClinicianListItem>();
            // Filtering by office returns only the clinician placed in it.
            EntityFacade.Factory().GetEntityList(identity.CompanyId, EntityType.Clinician, new List<Guid> { officeGuid }, inOffice, EncoreListItemSerializationVersion.Version1);
            Assert.Equal(imported[0].EAGuid, Assert.Single(inOffice).ClinicianGuid);
        }

        [Fact]
        public void ClinicalAssistantsAreImportedAndListed()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            ClinicalAssistant first = Person(new ClinicalAssistant(), "Ada", "Lane", Guid.Empty, "EXT-A1");
            ClinicalAssistant second = Person(new ClinicalAssistant(), "Ben", "Lane", Guid.Empty, null);
            second.Active = false;

            List<ImportedUserEntity> imported = CreateEntities.CreateClinicalAssistants(new List<ClinicalAssistant> { first, second });

            Assert.Equal(2, imported.Count);
            // Same last name, yet each user gets a distinct username.
            Assert.NotEqual(imported[0].Username, imported[1].Username);
            List<ClinicalAssistantListItem> assistants = EntityImportTests.List<ClinicalAssistantListItem>(identity.CompanyId, EntityType.ClinicalAssistant);
            Assert.Equal(imported.Select(entity => entity.EAGuid), assistants.Select(assistant => assistant.ClinicalAssistantGuid));
            Assert.Equal(new[] { "Ada", "Ben" }, assistants.Select(assistant => assistant.FirstName));
            Assert.Equal(new[] { true, false }, assistants.Select(assistant => assistant.Active));
            // Clinical assistants never appear in the clinician list.
            Assert.Empty(EntityImportTests.List<ClinicianListItem>(identity.CompanyId, EntityType.Clinician));
        }

        [Fact]
        public void UsersAreImportedAndListed()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            User first = Person(new User(), "Uma", "Reed", Guid.Empty, "EXT-U1");
            User second = Person(new User(), "Ugo", "Stark", Guid.Empty, "EXT-U2");
            second.UserRoles.Add(EncoreRoleType.OfficeAdministrator);

            List<ImportedUserEntity> imported = CreateEntities.CreateUsers(new List<User> { first, second });

            Assert.Equal(2, imported.Count);
            List<UserListItem> users = EntityImportTests.List<UserListItem>(identity.CompanyId, EntityType.User);
            Assert.Equal(imported.Select(entity => entity.EAGuid), users.Select(user => user.UserGuid));
            Assert.Equal(imported.Select(entity => entity.Username), users.Select(user => user.Username));
            Assert.Equal(new[] { "EXT-U1", "EXT-U2" }, users.Select(user => user.ExternalId));
            Assert.Equal(imported[1].EAGuid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.User, second.EntityId));
        }

        [Fact]
        public void DeviceStatusAndAutoIQTrialStatusAreImported()
        {
            TestCaller.SignIn();
            DeviceStatusDT status = DeviceStatus("2.1");
            status.SuperComplianceCapable = true;
            AutoIQTrialStatusDT trial = new AutoIQTrialStatusDT
            {
                SerialNumber = Guid.NewGuid().ToString("N"),
                DeviceFirmwareVersion = "3.0",
                AutoCheckCapable = true,
                IsInAutoTrialMode = true,
                TotalAutoTrialDays = 7
            };

            // Placed first to show that a row without a serial number is skipped while the rows
            // after it are still stored.
            DeviceStatusDT withoutSerialNumber = DeviceStatus("2.0");
            withoutSerialNumber.SerialNumber = null;
            CreateEntities.CreateDeviceStatusData(new List<DeviceStatusDT> { withoutSerialNumber, status, DeviceStatus("2.2") });
            CreateEntities.CreateAutoIQTrialStatusData(new List<AutoIQTrialStatusDT> { trial });

            DeviceStatusDataContainer stored = StoredStatus(status.SerialNumber);
            Assert.Equal("2.1", stored.DeviceFirmwareVersion);
            Assert.Equal("REMstar 560", stored.UnitModelNumber);
            Assert.True(stored.GPAPCapable && stored.SuperComplianceCapable && stored.AutoTrialCapable);
            Assert.Equal(new[] { 30, 12, 14 }, new[] { stored.AutoTrialRxDaysIssued, stored.AutoTrialRxDaysUsed, stored.TotalAutoIQTrialDays });
            DeviceStatusDataContainer storedTrial = StoredStatus(trial.SerialNumber);
            // AutoCheckCapable is stored as CPAPCheckCapable. GPAPCapable was not set, so it stays
            // false.
            Assert.True(storedTrial.CPAPCheckCapable && storedTrial.IsInAutoTrialMode);
            Assert.False(storedTrial.GPAPCapable);
            Assert.Equal(7, storedTrial.TotalAutoIQTrialDays);
            Assert.Null(StoredStatus(Guid.NewGuid().ToString("N")));
            Assert.Null(Database.Scalar("SELECT 1 FROM DeviceStatus WHERE SerialNumber IS NULL"));
        }

        [Fact]
        public void PrivateLabelDevicesAreImported()
        {
            EncoreIdentity identity = TestCaller.SignIn();

            CreateEntities.CreatePrivateLabelDevices(new List<PrivateLabelDeviceDT>
            {
                PrivateLabelDevice("PL-A", DeviceFile("PL-A")),
                PrivateLabelDevice("PL-B", DeviceFile("PL-B"))
            });

            Assert.Equal(new[] { "PL-A", "PL-B" }, ImportedDeviceCodes(identity));
            // Empty min and max values join into two trailing spaces on the Label row.
            Assert.Equal(new[] { "Private Label PL-A Acme Medical Label String  ", "Private Label PL-A Acme Medical Pressure Int32 4 20" },
                Database.Query("SELECT d.Name, d.Manufacturer, s.SettingId, s.ValueType, s.MinValue, s.MaxValue FROM ImportedDevice d JOIN ImportedDeviceSetting s ON s.CompanyId = d.CompanyId AND s.DeviceCode = d.DeviceCode " +
                    "WHERE d.CompanyId = @p0 AND d.DeviceCode = @p1 ORDER BY s.SettingId", reader => string.Join(" ", Enumerable.Range(0, 6).Select(i => reader.GetString(i))), identity.CompanyId, "PL-A"));
        }

        #endregion

        #region Rules

        [Fact]
        public void TheClinicianRoleIsAddedAndAUserWithItIsMappedAsAClinician()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Clinician clinician = Person(new Clinician(), "Ida", "Vance", Guid.Empty, null);
            clinician.UserRoles.Add(EncoreRoleType.OfficeAdministrator);
            User user = Person(new User(), "Hal", "Wood", Guid.Empty, null);
            user.UserRoles.Add(EncoreRoleType.Clinician);

            Guid clinicianGuid = CreateEntities.CreateClinicians(new List<Clinician> { clinician })[0].EAGuid;
            Guid userGuid = CreateEntities.CreateUsers(new List<User> { user })[0].EAGuid;

            // A Clinician keeps its other roles, and a User holding the Clinician role is listed
            // and mapped as a clinician.
            Assert.Equal(new[] { clinicianGuid, userGuid }, EntityImportTests.List<ClinicianListItem>(identity.CompanyId, EntityType.Clinician).Select(item => item.ClinicianGuid));
            Assert.Equal(userGuid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.Clinician, user.EntityId));
        }

        [Fact]
        public void AnExistingUserExternalIdMapsToTheExistingUser()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            ImportedUserEntity existing = CreateEntities.CreateUsers(new List<User> { Person(new User(), "Eve", "Park", Guid.Empty, "EXT-E") })[0];
            // Only the external id matches. The differing names do not create a second user.
            ClinicalAssistant sameUser = Person(new ClinicalAssistant(), "Eva", "Parker", Guid.Empty, "EXT-E");

            ImportedUserEntity mapped = CreateEntities.CreateClinicalAssistants(new List<ClinicalAssistant> { sameUser })[0];

            Assert.Equal(existing.EAGuid, mapped.EAGuid);
            Assert.Equal(existing.Username, mapped.Username);
            Assert.Single(EntityImportTests.List<UserListItem>(identity.CompanyId, EntityType.User));
            Assert.Equal(existing.EAGuid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.ClinicalAssistant, sameUser.EntityId));
        }

        [Fact]
        public void EquipmentOfTypeInvalidIsRefused()
        {
            EncoreIdentity identity = TestCaller.SignIn();

            List<ImportedEntity> imported = CreateEntities.CreateEquipmentItems2(new List<Equipment>
            {
                Equipment(EDIEquipmentType.Invalid, "Unknown thing"),
                Equipment(EDIEquipmentType.Humidifier, "Humidifier H")
            });

            // The Invalid item is dropped from the result, so results are not index-aligned with
            // the input.
            Assert.Single(imported);
            Assert.Equal("Humidifier H", Assert.Single(EntityImportTests.List<EquipmentListItem>(identity.CompanyId, EntityType.Equipment)).Description);
        }

        [Fact]
        public void EquipmentWithAnExistingDescriptionOrExternalIdIsNotAddedTwice()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Equipment first = Equipment(EDIEquipmentType.Mask, "Nasal pillows");
            // Same description as first, so it maps to first's item.
            Equipment second = Equipment(EDIEquipmentType.Mask, "Nasal pillows");
            Equipment third = Equipment(EDIEquipmentType.Humidifier, "Humidifier X");
            third.ExternalID = "EXT-X";
            Equipment fourth = Equipment(EDIEquipmentType.Humidifier, "Humidifier X2");
            // Same external id as third, with a different description, so it maps to third's item.
            fourth.ExternalID = "EXT-X";

            List<ImportedEquipment> imported = CreateEntities.CreateEquipmentItems(new List<Equipment> { first, second, third, fourth });

            Assert.Equal(imported[0].Id, imported[1].Id);
            Assert.Equal(imported[2].Id, imported[3].Id);
            List<EquipmentListItem> items = EntityImportTests.List<EquipmentListItem>(identity.CompanyId, EntityType.Equipment);
            Assert.Equal(2, items.Count);
            // second's external GUID maps to the item created for first.
            Assert.Equal(items[0].EquipmentGuid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.Equipment, second.EquipmentGUID.ToString()));
        }

        [Fact]
        public void ADeviceStatusKnownBySerialNumberIsNotInsertedAgain()
        {
            TestCaller.SignIn();
            DeviceStatusDT status = DeviceStatus("1.0");
            CreateEntities.CreateDeviceStatusData(new List<DeviceStatusDT> { status });
            // Changing the firmware shows whether the second call updated the row.
            status.DeviceFirmwareVersion = "9.9";
            StringWriter log = new StringWriter();
            TextWriter standardError = Console.Error;
            // Redirected to capture anything logged. It is restored in finally so later tests
            // still write to stderr.
            Console.SetError(log);
            try
            {
                CreateEntities.CreateDeviceStatusData(new List<DeviceStatusDT> { status });
            }
            finally
            {
                Console.SetError(standardError);
            }

            // an insert would have failed on the serial number and been logged
            Assert.Equal(string.Empty, log.ToString());
            Assert.Equal("1.0", StoredStatus(status.SerialNumber).DeviceFirmwareVersion);
        }

        [Fact]
        public void APrivateLabelDeviceAlreadyImportedIsSkipped()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            // The device code alone decides the skip: a second file with a known code is not
            // parsed.
            CreateEntities.CreatePrivateLabelDevices(new List<PrivateLabelDeviceDT> { PrivateLabelDevice("PL-X", DeviceFile("PL-X")) });

            // the second file is not even read: reading it would fail
            CreateEntities.CreatePrivateLabelDevices(new List<PrivateLabelDeviceDT> { PrivateLabelDevice("PL-X", "not a device definition") });

            Assert.Equal(new[] { "PL-X" }, ImportedDeviceCodes(identity));
        }

        #endregion
    }
}
