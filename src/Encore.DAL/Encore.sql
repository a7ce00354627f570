-- Encore schema (SQLite), applied when the first connection opens.
-- Every entity table has an integer Id and a GUID (text); dates are ISO text; flags are 0/1.

-- Which external entity became which Encore entity (EntityType: Encore.EDI.DataContainers.EntityType).
CREATE TABLE IF NOT EXISTS EntityMapping (
    CompanyId INTEGER NOT NULL,
    EntityType INTEGER NOT NULL,
    EntityId TEXT NOT NULL,
    EAGuid TEXT NOT NULL,
    CreatedBy TEXT,
    CreatedOn TEXT NOT NULL,
    PRIMARY KEY (CompanyId, EntityType, EntityId)
);

-- Offices of every type (OfficeType: Encore.DataContainers.OfficeTypes). TimeZoneId is the zone's
-- standard offset from UTC in hours.
CREATE TABLE IF NOT EXISTS Office (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    CompanyId INTEGER NOT NULL,
    OfficeType INTEGER NOT NULL,
    Name TEXT NOT NULL,
    ContactName TEXT,
    Street1 TEXT,
    Street2 TEXT,
    City TEXT,
    State TEXT,
    PostalCode TEXT,
    Country TEXT,
    TimeZoneId INTEGER NOT NULL DEFAULT 0,
    ToBeRegistered INTEGER NOT NULL DEFAULT 0,
    ExternalId TEXT,
    LastUpdate TEXT,
    Active INTEGER NOT NULL DEFAULT 1
);

-- Phone numbers, e-mail and web addresses of offices, persons and insurance providers.
CREATE TABLE IF NOT EXISTS ContactMethod (
    OwnerGuid TEXT NOT NULL,
    MethodType INTEGER NOT NULL,
    Value TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS Person (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    CompanyId INTEGER NOT NULL,
    Title TEXT,
    FirstName TEXT,
    MiddleName TEXT,
    LastName TEXT,
    Suffix TEXT,
    Street1 TEXT,
    Street2 TEXT,
    City TEXT,
    State TEXT,
    PostalCode TEXT,
    Country TEXT,
    OfficeId INTEGER REFERENCES Office(Id),
    LastUpdate TEXT
);

CREATE TABLE IF NOT EXISTS Physician (
    PersonId INTEGER PRIMARY KEY REFERENCES Person(Id),
    GroupPracticeId INTEGER NOT NULL REFERENCES Office(Id),
    HospitalAffiliation TEXT,
    SpecialtyId INTEGER NOT NULL,
    UniquePhysicianId TEXT,
    ExternalId TEXT,
    Active INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS InsuranceProvider (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    CompanyId INTEGER NOT NULL,
    PlanName TEXT NOT NULL,
    ProviderName TEXT NOT NULL,
    ContactName TEXT,
    Street1 TEXT,
    Street2 TEXT,
    City TEXT,
    State TEXT,
    PostalCode TEXT,
    Country TEXT,
    ExternalId TEXT,
    LastUpdate TEXT,
    Active INTEGER NOT NULL DEFAULT 1
);

-- People and equipment (#5)

-- User accounts of persons. PasswordHash is the hex SHA-256 of the salt bytes followed by the UTF-8 password.
CREATE TABLE IF NOT EXISTS UserAccount (
    PersonId INTEGER PRIMARY KEY REFERENCES Person(Id),
    UserName TEXT NOT NULL UNIQUE,
    PasswordSalt TEXT NOT NULL,
    PasswordHash TEXT NOT NULL,
    PasswordExpired INTEGER NOT NULL DEFAULT 0,
    ExternalId TEXT,
    Active INTEGER NOT NULL DEFAULT 1
);

-- Roles of user accounts (RoleType: Encore.DataContainers.Security.EncoreRoleType).
CREATE TABLE IF NOT EXISTS UserRole (
    PersonId INTEGER NOT NULL REFERENCES UserAccount(PersonId),
    RoleType INTEGER NOT NULL,
    PRIMARY KEY (PersonId, RoleType)
);

-- Masks, humidifiers and accessories of a company (EquipmentType: Encore.DataContainers.EquipmentType).
CREATE TABLE IF NOT EXISTS Equipment (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    CompanyId INTEGER NOT NULL,
    EquipmentType INTEGER NOT NULL,
    Description TEXT NOT NULL,
    ExternalId TEXT,
    Deleted INTEGER NOT NULL DEFAULT 0,
    LastUpdate TEXT NOT NULL
);

-- Status and trial capabilities of therapy devices, by serial number.
CREATE TABLE IF NOT EXISTS DeviceStatus (
    SerialNumber TEXT PRIMARY KEY,
    FirmwareVersion TEXT,
    UnitModelNumber TEXT,
    AutoTrialCapable INTEGER NOT NULL,
    AutoBiLevelTrialCapable INTEGER NOT NULL,
    BiLevelTrialCapable INTEGER NOT NULL,
    CPAPCheckCapable INTEGER NOT NULL,
    GPAPCapable INTEGER NOT NULL,
    AutoModeCapable INTEGER NOT NULL,
    SuperComplianceCapable INTEGER NOT NULL,
    IsInAutoTrialMode INTEGER NOT NULL,
    IsInCPAPCheckMode INTEGER NOT NULL,
    AutoTrialRxDaysIssued INTEGER NOT NULL,
    AutoTrialRxDaysUsed INTEGER NOT NULL,
    TotalAutoIQTrialDays INTEGER NOT NULL,
    MinimumTherapyHoursAchieved INTEGER NOT NULL,
    ContinuousTherapyHoursAchieved INTEGER NOT NULL
);

-- Private-label device definitions imported for a company.
CREATE TABLE IF NOT EXISTS ImportedDevice (
    CompanyId INTEGER NOT NULL,
    DeviceCode TEXT NOT NULL,
    CreatedBy TEXT,
    CreatedOn TEXT NOT NULL,
    PRIMARY KEY (CompanyId, DeviceCode)
);

-- Patients, reminders, notes, settings and EDI jobs (#6)

-- Interactions (#7)
