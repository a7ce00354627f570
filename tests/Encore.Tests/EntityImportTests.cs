/*
 * Imports offices, sleep labs, physicians and insurance providers through CreateEntities and reads
 * them back through EntityFacade list calls and direct SQL counts. Small factories build each
 * container with a fresh GUID entity id; Office and Physician are internal so other tests can
 * reuse them. Each test first signs in through TestCaller, and that identity's company id scopes
 * every list and lookup. The rule tests pin down what happens to a repeated entity id, a matching
 * external id, an inactive entity, an entity that cannot be saved, lookups under a broader entity
 * type, and nested transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.BL;
using Encore.BL.Entity;
using Encore.BulkImport;
using Encore.DAL;
using Encore.DataContainers.Security;
using Encore.DI;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using Encore.EDI.DataContainers.Types.BusinessUnits;
using Encore.EDI.DataContainers.Types.Insurance;
using Encore.EDI.DataContainers.Types.People;
using Encore.SqlServer.Contract;
using Xunit;
using EDIPhysician = Encore.EDI.DataContainers.Types.People.Physician;
using Office = Encore.EDI.DataContainers.Types.BusinessUnits.Office;

namespace Encore.Tests
{
    /// <summary>
    /// Offices, sleep labs, physicians and insurance providers imported and listed.
    /// </summary>
    public class EntityImportTests
    {
        #region Containers

        /// <summary>
        /// Builds an active office with a work phone and an email built from the name without
        /// spaces. The import test expects 2 contact methods for it.
        /// </summary>
        internal static Office Office(string name, OfficeType type)
        {
            return new Office
            {
                EntityId = Guid.NewGuid().ToString(),
                OfficeName = name,
                OfficeType = type,
                City = "Pittsburgh",
                TimeZone = -5,
                WorkPhone = "412-555-0100",
                Email = name.Replace(" ", string.Empty) + "@example.com",
                Active = true
            };
        }

        /// <summary>
        /// A sleep lab has only a fax as contact detail, giving 1 contact method, and time zone -6,
        /// which the version 2 list reports.
        /// </summary>
        private static SleepLab SleepLab(string name)
        {
            return new SleepLab { EntityId = Guid.NewGuid().ToString(), SleepLabName = name, TimeZone = -6, Fax = "555-0101", Active = true };
        }

        /// <summary>
        /// Builds an active physician with an email as the only contact detail, giving 1 contact
        /// method, and an empty specialty.
        /// </summary>
        internal static EDIPhysician Physician(string lastName, string groupPractice)
        {
            return new EDIPhysician
            {
                EntityId = Guid.NewGuid().ToString(),
                FirstName = "Ann",
                LastName = lastName,
                GroupPractice = groupPractice,
                Specialty = string.Empty,
                Email = lastName + "@example.com",
                Active = true
            };
        }

        /// <summary>
        /// An empty plan name here comes back as "EDI Insurance Plan" in the version 2 list.
        /// </summary>
        private static InsuranceProvider Insurance(string name, string planName)
        {
            return new InsuranceProvider { EntityId = Guid.NewGuid().ToString(), Name = name, PlanName = planName, WorkPhone = "555-0102", Active = true };
        }

        /// <summary>
        /// When version2 is set, fills the list through GetEntityList2 with Version2 serialization;
        /// otherwise it uses GetEntityList with Version1. T must match the item type the facade
        /// produces for that entity type and version.
        /// </summary>
        internal static List<T> List<T>(int companyId, EntityType type, bool version2 = false)
        {
            List<T> list = new List<T>();
            if (version2)
            {
                EntityFacade.Factory().GetEntityList2(companyId, type, list, EncoreListItemSerializationVersion.Version2);
            }
            else
            {
                EntityFacade.Factory().GetEntityList(companyId, type, list, EncoreListItemSerializationVersion.Version1);
            }
            return list;
        }

        /// <summary>
        /// Counts ContactMethod rows owned by the given GUID. The cast expects Scalar to return
        /// COUNT as a 64-bit integer.
        /// </summary>
        private static long ContactMethodCount(Guid owner)
        {
            return (long)Database.Scalar("SELECT COUNT(*) FROM ContactMethod WHERE OwnerGuid = @p0", owner);
        }

        #endregion

        #region Imports

        [Fact]
        public void OfficesAreImportedAndListed()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Office dealer = Office("North Dealer", OfficeType.Dealer);
            Office lab = Office("Sleep Center", OfficeType.SleepLab);

            // The result lists imported entities in input order, each with a non-empty EAGuid.
            List<ImportedEntity> imported = CreateEntities.CreateOffices(new List<Office> { dealer, lab });

            Assert.Equal(new[] { dealer.EntityId, lab.EntityId }, imported.Select(entity => entity.EntityId));
            Assert.DoesNotContain(Guid.Empty, imported.Select(entity => entity.EAGuid));
            List<OfficeListItem> offices = List<OfficeListItem>(identity.CompanyId, EntityType.Office);
            // The test relies on the list coming back in the same order as the import.
            Assert.Equal(imported.Select(entity => entity.EAGuid), offices.Select(office => office.OfficeGuid));
            Assert.Equal(new[] { "North Dealer", "Sleep Center" }, offices.Select(office => office.Name));
            Assert.Equal(new[] { OfficeType.Dealer, OfficeType.SleepLab }, offices.Select(office => office.OfficeType));
            Assert.All(offices, office => Assert.True(office.Active));
            // The dealer office has a phone and an email, so 2 contact methods.
            Assert.Equal(2, ContactMethodCount(offices[0].OfficeGuid));
        }

        [Fact]
        public void SleepLabsAreImportedAndListed()
        {
            EncoreIdentity identity = TestCaller.SignIn();

            List<ImportedEntity> imported = CreateEntities.CreateSleepLabs(new List<SleepLab> { SleepLab("Lab One"), SleepLab("Lab Two") });

            Assert.Equal(2, imported.Count);
            List<SleepLabListItem> labs = List<SleepLabListItem>(identity.CompanyId, EntityType.SleepLab);
            Assert.Equal(new[] { "Lab One", "Lab Two" }, labs.Select(lab => lab.Name));
            Assert.Equal(imported.Select(entity => entity.EAGuid), labs.Select(lab => lab.SleepLabGuid));
            // Only the version 2 items carry the time zone.
            List<SleepLabListItem2> labs2 = List<SleepLabListItem2>(identity.CompanyId, EntityType.SleepLab, true);
            Assert.All(labs2, lab => Assert.Equal(-6, lab.TimeZone));
            Assert.Equal(1, ContactMethodCount(labs[0].SleepLabGuid));
        }

        [Fact]
        public void PhysiciansAreImportedAndListed()
        {
            EncoreIdentity identity = TestCaller.SignIn();

            List<ImportedEntity> imported = CreateEntities.CreatePhysicians(new List<EDIPhysician> { Physician("Baker", "Lung Group"), Physician("Cole", string.Empty) });

            Assert.Equal(2, imported.Count);
            List<PhysicianListItem2> physicians = List<PhysicianListItem2>(identity.CompanyId, EntityType.Physician, true);
            Assert.Equal(imported.Select(entity => entity.EAGuid), physicians.Select(physician => physician.PhysicianGuid));
            Assert.Equal(new[] { "Baker", "Cole" }, physicians.Select(physician => physician.LastName));
            // An empty group practice is listed as "Unregistered-" plus the last name, so "Cole"
            // becomes "Unregistered-Cole".
            Assert.Equal(new[] { "Lung Group", "Unregistered-Cole" }, physicians.Select(physician => physician.GroupPractice));
            Assert.Equal(2, List<PhysicianListItem>(identity.CompanyId, EntityType.Physician).Count);
            Assert.Equal(1, ContactMethodCount(physicians[0].PhysicianGuid));
        }

        [Fact]
        public void InsuranceProvidersAreImportedAndListed()
        {
            EncoreIdentity identity = TestCaller.SignIn();

            List<ImportedEntity> imported = CreateEntities.CreateInsuranceProviders(new List<InsuranceProvider> { Insurance("Acme Health", "Gold"), Insurance("Blue Care", string.Empty) });

            Assert.Equal(2, imported.Count);
            List<InsuranceProviderListItem> providers = List<InsuranceProviderListItem>(identity.CompanyId, EntityType.Insurance);
            Assert.Equal(new[] { "Acme Health", "Blue Care" }, providers.Select(provider => provider.Name));
            Assert.Equal(imported.Select(entity => entity.EAGuid), providers.Select(provider => provider.InsuranceProviderGuid));
            List<InsuranceProviderListItem2> providers2 = List<InsuranceProviderListItem2>(identity.CompanyId, EntityType.Insurance, true);
            // "Gold" is kept, and the empty plan name is replaced by a default.
            Assert.Equal(new[] { "Gold", "EDI Insurance Plan" }, providers2.Select(provider => provider.PlanName));
        }

        #endregion

        #region Rules

        [Fact]
        public void TheSameEntityIdIsNotImportedTwice()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Office office = Office("Only Once", OfficeType.Dealer);
            CreateEntities.CreateOffices(new List<Office> { office });

            // Importing the same entity id again returns no entities and adds no second office.
            List<ImportedEntity> again = CreateEntities.CreateOffices(new List<Office> { office });

            Assert.Empty(again);
            Assert.Single(List<OfficeListItem>(identity.CompanyId, EntityType.Office));
        }

        [Fact]
        public void AnExistingExternalIdMapsToTheExistingEntity()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Office office = Office("External Office", OfficeType.Dealer);
            office.ExternalID = "EXT-O";
            Guid officeGuid = CreateEntities.CreateOffices(new List<Office> { office })[0].EAGuid;
            EDIPhysician physician = Physician("Doe", "Group");
            physician.CompanyPhysicianExternalID = "EXT-P";
            Guid physicianGuid = CreateEntities.CreatePhysicians(new List<EDIPhysician> { physician })[0].EAGuid;

            // These have new entity ids and different names, but the same external ids as the
            // entities imported above.
            Office sameOffice = Office("Other Name", OfficeType.Dealer);
            sameOffice.ExternalID = "EXT-O";
            EDIPhysician samePhysician = Physician("Roe", "Group");
            samePhysician.CompanyPhysicianExternalID = "EXT-P";

            // A matching external id returns the existing entity's GUID instead of creating a new
            // one. The new entity id is also mapped to that GUID.
            Assert.Equal(officeGuid, CreateEntities.CreateOffices(new List<Office> { sameOffice })[0].EAGuid);
            Assert.Equal(physicianGuid, CreateEntities.CreatePhysicians(new List<EDIPhysician> { samePhysician })[0].EAGuid);
            Assert.Single(List<OfficeListItem>(identity.CompanyId, EntityType.Office));
            Assert.Single(List<PhysicianListItem>(identity.CompanyId, EntityType.Physician));
            Assert.Equal(officeGuid, BulkImportFacade.Factory().GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.Office, sameOffice.EntityId));
        }

        [Fact]
        public void AnInactiveEntityIsStoredThenRemoved()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            Office office = Office("Closed Office", OfficeType.Dealer);
            // Every entity below is imported inactive. Each is still stored and listed with Active
            // false.
            office.Active = false;
            SleepLab lab = SleepLab("Closed Lab");
            lab.Active = false;
            EDIPhysician physician = Physician("Gone", "Group");
            physician.Active = false;
            InsuranceProvider provider = Insurance("Old Insurer", "Plan");
            provider.Active = false;

            CreateEntities.CreateOffices(new List<Office> { office });
            CreateEntities.CreateSleepLabs(new List<SleepLab> { lab });
            CreateEntities.CreatePhysicians(new List<EDIPhysician> { physician });
            CreateEntities.CreateInsuranceProviders(new List<InsuranceProvider> { provider });

            Assert.False(Assert.Single(List<OfficeListItem>(identity.CompanyId, EntityType.Office), item => item.Name == "Closed Office").Active);
            Assert.False(Assert.Single(List<SleepLabListItem>(identity.CompanyId, EntityType.SleepLab)).Active);
            Assert.False(Assert.Single(List<PhysicianListItem>(identity.CompanyId, EntityType.Physician)).Active);
            Assert.False(Assert.Single(List<InsuranceProviderListItem>(identity.CompanyId, EntityType.Insurance)).Active);
        }

        [Fact]
        public void AnEntityThatIsNotSavableIsSkipped()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            // An empty office name or physician last name makes the entity unsavable. Nothing is
            // listed, and no entity id mapping is left behind.
            Office office = Office(string.Empty, OfficeType.Dealer);
            EDIPhysician physician = Physician(string.Empty, "Group");

            Assert.Empty(CreateEntities.CreateOffices(new List<Office> { office }));
            Assert.Empty(CreateEntities.CreatePhysicians(new List<EDIPhysician> { physician }));
            Assert.Empty(List<OfficeListItem>(identity.CompanyId, EntityType.Office));
            Assert.Empty(List<PhysicianListItem>(identity.CompanyId, EntityType.Physician));
            Assert.False(BulkImportFacade.Factory().DoesEntityMappingExist(identity.CompanyId, new EntityMapping { EntityType = EntityType.Office, EntityId = office.EntityId }));
        }

        [Fact]
        public void LookupsUnderAGeneralTypeFindTheKindsItCovers()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            SleepLab lab = SleepLab("Covered Lab");
            EDIPhysician physician = Physician("Covered", "Group");
            CreateEntities.CreateSleepLabs(new List<SleepLab> { lab });
            CreateEntities.CreatePhysicians(new List<EDIPhysician> { physician });
            BulkImportFacade facade = BulkImportFacade.Factory();

            // A sleep lab is found under the Office type, and a physician under PrescriberPerson
            // and Person. Insurance does not cover physicians, so that lookup returns 0.
            Assert.True(facade.GetImportEntityEncoreAnywhereID(identity.CompanyId, EntityType.Office, lab.EntityId) > 0);
            Assert.True(facade.GetImportEntityEncoreAnywhereID(identity.CompanyId, EntityType.PrescriberPerson, physician.EntityId) > 0);
            Assert.NotEqual(Guid.Empty, facade.GetImportEntityEncoreAnywhereGUID(identity.CompanyId, EntityType.Person, physician.EntityId));
            Assert.Equal(0, facade.GetImportEntityEncoreAnywhereID(identity.CompanyId, EntityType.Insurance, physician.EntityId));
        }

        [Fact]
        public void ARollbackInsideANestedTransactionLeavesNothingBehind()
        {
            EncoreIdentity identity = TestCaller.SignIn();
            // Two transaction objects from the DI context; the inner one is begun while the outer
            // is open.
            IDALTransaction outer = (IDALTransaction)DIContext.GetObject("DALTransaction");
            IDALTransaction inner = (IDALTransaction)DIContext.GetObject("DALTransaction");

            outer.BeginTransaction();
            OfficeFacade.Factory().AddOffice(new Encore.DataContainers.BusinessUnits.Office(Encore.DataContainers.OfficeTypes.Dealer, "Kept Outside"));
            inner.BeginTransaction();
            OfficeFacade.Factory().AddOffice(new Encore.DataContainers.BusinessUnits.Office(Encore.DataContainers.OfficeTypes.Dealer, "Rolled Back"));
            // The test expects this inner rollback to discard the outer transaction's earlier
            // office too. After the outer commit, neither "Kept Outside" nor "Rolled Back" is
            // listed.
            inner.RollbackTransaction();
            outer.CommitTransaction();

            // The same two objects are reused after the rollback. Committing inner and then outer
            // keeps the office added between them.
            outer.BeginTransaction();
            inner.BeginTransaction();
            OfficeFacade.Factory().AddOffice(new Encore.DataContainers.BusinessUnits.Office(Encore.DataContainers.OfficeTypes.Dealer, "Committed"));
            inner.CommitTransaction();
            outer.CommitTransaction();

            // Only the office from the second, fully committed round remains.
            Assert.Equal(new[] { "Committed" }, List<OfficeListItem>(identity.CompanyId, EntityType.Office).Select(office => office.Name));
        }

        #endregion
    }
}
