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

-- People and equipment

-- User accounts of persons. PasswordHash is the hex PBKDF2-HMAC-SHA256 (600000 iterations, 32 bytes) of the password with the salt.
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
    SerialNumber TEXT NOT NULL PRIMARY KEY,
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

-- Private-label device definitions imported for a company, with the settings each one defines.
CREATE TABLE IF NOT EXISTS ImportedDevice (
    CompanyId INTEGER NOT NULL,
    DeviceCode TEXT NOT NULL,
    Name TEXT NOT NULL,
    Manufacturer TEXT,
    CreatedBy TEXT,
    CreatedOn TEXT NOT NULL,
    PRIMARY KEY (CompanyId, DeviceCode)
);

CREATE TABLE IF NOT EXISTS ImportedDeviceSetting (
    CompanyId INTEGER NOT NULL,
    DeviceCode TEXT NOT NULL,
    SettingId TEXT NOT NULL,
    ValueType TEXT NOT NULL,
    MinValue TEXT,
    MaxValue TEXT,
    PRIMARY KEY (CompanyId, DeviceCode, SettingId)
);

-- Patients, reminders, notes, settings and EDI jobs

-- A patient is a person (PersonId) of a DME office; the physicians and the primary clinician are persons,
-- the sleep lab an office. Gender, MaritalStatus and PreferredContactMethod are Encore.DataContainers values.
CREATE TABLE IF NOT EXISTS Patient (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PersonId INTEGER NOT NULL UNIQUE REFERENCES Person(Id),
    CompanyId INTEGER NOT NULL,
    DmeOfficeId INTEGER NOT NULL REFERENCES Office(Id),
    CompanyPatientId TEXT,
    Active INTEGER NOT NULL DEFAULT 1,
    BirthDate TEXT,
    Gender INTEGER NOT NULL DEFAULT 0,
    MaritalStatus INTEGER NOT NULL DEFAULT 0,
    Comments TEXT,
    SetupDate TEXT,
    GovIssuedId TEXT,
    StartOfDayHour INTEGER NOT NULL DEFAULT 0,
    BestTimeToContact TEXT,
    PreferredContactMethod INTEGER,
    PrimaryClinicianId INTEGER REFERENCES Person(Id),
    SleepDocId INTEGER REFERENCES Person(Id),
    PcpId INTEGER REFERENCES Person(Id),
    SleepLabId INTEGER REFERENCES Office(Id),
    Photo BLOB,
    CMSAchievedNotificationRequired INTEGER NOT NULL DEFAULT 0
);

-- A patient's insurance policies: Rank 1 is the first policy, 2 the second.
CREATE TABLE IF NOT EXISTS InsurancePolicy (
    PatientId INTEGER NOT NULL REFERENCES Patient(Id),
    Rank INTEGER NOT NULL,
    ProviderId INTEGER REFERENCES InsuranceProvider(Id),
    GroupId TEXT,
    HolderName TEXT,
    PolicyId TEXT,
    RelationshipToHolder TEXT,
    PRIMARY KEY (PatientId, Rank)
);

-- Reminders (treatment objectives); DurationType: Encore.DataContainers.Communications.DurationTypes.
CREATE TABLE IF NOT EXISTS Reminder (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    PatientId INTEGER NOT NULL REFERENCES Patient(Id),
    ReminderText TEXT NOT NULL,
    CreationDate TEXT,
    DueDate TEXT NOT NULL,
    Completed INTEGER NOT NULL DEFAULT 0,
    CompletedDate TEXT,
    DurationType INTEGER NOT NULL DEFAULT 0,
    Increment INTEGER NOT NULL DEFAULT 0,
    CreatedById INTEGER,
    Deleted INTEGER NOT NULL DEFAULT 0,
    LastUpdate TEXT,
    CreatedBy TEXT
);

-- Notes on a patient (NoteType: Encore.DataContainers.NoteType); CreatedBy is the writer's person id.
CREATE TABLE IF NOT EXISTS Note (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    PatientId INTEGER NOT NULL REFERENCES Patient(Id),
    NoteType INTEGER NOT NULL,
    NoteText TEXT NOT NULL,
    CreatedBy INTEGER NOT NULL,
    DateCreated TEXT NOT NULL
);

-- Setting values of companies, offices and patients (HierarchyLevel: Encore.DataContainers.Entity.EntityHierarchyLevel;
-- DefinitionId: Encore.DataContainers.Settings.SettingsDefinitionIDs); the value is invariant text.
CREATE TABLE IF NOT EXISTS EntitySetting (
    HierarchyLevel INTEGER NOT NULL,
    EntityId INTEGER NOT NULL,
    DefinitionId INTEGER NOT NULL,
    Value TEXT NOT NULL,
    PRIMARY KEY (HierarchyLevel, EntityId, DefinitionId)
);

-- Days left out of a patient's therapy data (compliance inactive days); Day is the date at midnight.
CREATE TABLE IF NOT EXISTS ExcludedDay (
    PatientId INTEGER NOT NULL REFERENCES Patient(Id),
    Day TEXT NOT NULL,
    PRIMARY KEY (PatientId, Day)
);

-- One import job per patient of an EDI job set (Status: Encore.DataContainers.EDIBulkImport.EDIJobStatus;
-- EDIDataSource: Encore.EDI.DataContainers.EDIDataSourceType).
CREATE TABLE IF NOT EXISTS EDIEntityJob (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyId INTEGER NOT NULL,
    JobSetId INTEGER NOT NULL,
    EntityId TEXT,
    EDIDataSource INTEGER NOT NULL,
    Status INTEGER NOT NULL,
    InteractionDataSuccess INTEGER,
    CreatedBy TEXT,
    CreatedOn TEXT NOT NULL,
    UpdatedOn TEXT
);

-- One row per imported interaction (by its external entity id); a compliance interaction (phone-in, VIC,
-- VIC90) is incomplete until the patient's summarized data include it.
CREATE TABLE IF NOT EXISTS ImportComplianceInteractionStatus (
    CompanyId INTEGER NOT NULL,
    InteractionEntityId TEXT NOT NULL,
    InteractionType INTEGER NOT NULL,
    Complete INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedOn TEXT NOT NULL,
    PRIMARY KEY (CompanyId, InteractionEntityId)
);

-- A patient's summarized data, recomputed after each import of the patient.
CREATE TABLE IF NOT EXISTS PatientSummary (
    PatientId INTEGER PRIMARY KEY REFERENCES Patient(Id),
    InteractionCount INTEGER NOT NULL,
    LastInteractionTime TEXT,
    ComplianceInteractionCount INTEGER NOT NULL,
    UpdatedBy TEXT,
    UpdatedOn TEXT NOT NULL
);

-- Interactions

-- A patient's interactions of every type (InteractionType: Encore.DataContainers.InteractionTypes); CreatedBy is the
-- name of the user who stored it, EntityId the id in the external system.
CREATE TABLE IF NOT EXISTS Interaction (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    PatientId INTEGER NOT NULL REFERENCES Patient(Id),
    InteractionType INTEGER NOT NULL,
    InteractionTime TEXT NOT NULL,
    LastUpdate TEXT,
    CreatedById INTEGER REFERENCES Person(Id),
    CreatedBy TEXT,
    EntityId TEXT
);

-- Prescriptions: of a device (Device set; RxState: PrescriptionState, PrescriptionType: PrescriptionTypes) or of an
-- equipment item (EquipmentId set).
CREATE TABLE IF NOT EXISTS Prescription (
    InteractionId INTEGER PRIMARY KEY REFERENCES Interaction(Id),
    Device TEXT,
    EquipmentId INTEGER REFERENCES Equipment(Id),
    SerialNumber TEXT,
    PrescribedById INTEGER REFERENCES Person(Id),
    Comments TEXT,
    RxState INTEGER,
    PrescriptionType INTEGER,
    CircuitType TEXT,
    CheckSum TEXT
);

-- Settings of device prescriptions, by settings set (0 = first); ValueType is the .NET type name, Value the value
-- in invariant culture.
CREATE TABLE IF NOT EXISTS PrescriptionSetting (
    InteractionId INTEGER NOT NULL REFERENCES Prescription(InteractionId),
    SetIndex INTEGER NOT NULL,
    SettingId TEXT NOT NULL,
    ValueType TEXT,
    Value TEXT,
    PRIMARY KEY (InteractionId, SetIndex, SettingId)
);

-- What happened to a device prescription, when and by whom (PrescriptionType: PrescriptionTypes).
CREATE TABLE IF NOT EXISTS PrescriptionHistory (
    InteractionId INTEGER NOT NULL REFERENCES Prescription(InteractionId),
    PrescriptionType INTEGER NOT NULL,
    HistoryDate TEXT NOT NULL,
    PerformedBy TEXT
);

-- Answers of questionnaire interactions (FOSQ, short FOSQ, ESS).
CREATE TABLE IF NOT EXISTS QuestionnaireAnswer (
    InteractionId INTEGER NOT NULL REFERENCES Interaction(Id),
    QuestionNumber INTEGER NOT NULL,
    Answer INTEGER NOT NULL,
    PRIMARY KEY (InteractionId, QuestionNumber)
);

-- Items of a company's contact lists: contact reasons and contact types (ListType:
-- Encore.DataContainers.ConfigurationData.ListTypes ContactReason or ContactType).
CREATE TABLE IF NOT EXISTS ContactListItem (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Guid TEXT NOT NULL UNIQUE,
    CompanyId INTEGER NOT NULL,
    ListType INTEGER NOT NULL,
    Description TEXT NOT NULL,
    ExternalId TEXT,
    SortOrder INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS PatientContact (
    InteractionId INTEGER PRIMARY KEY REFERENCES Interaction(Id),
    ContactReasonId INTEGER NOT NULL REFERENCES ContactListItem(Id),
    ContactTypeId INTEGER NOT NULL REFERENCES ContactListItem(Id),
    Notes TEXT
);

-- Compliance data phoned in by a patient.
CREATE TABLE IF NOT EXISTS PhoneInCompliance (
    InteractionId INTEGER PRIMARY KEY REFERENCES Interaction(Id),
    TherapyStartDate TEXT,
    TotalBlowerHours INTEGER NOT NULL,
    TotalSessions4Hours INTEGER NOT NULL,
    TotalTherapyHours INTEGER NOT NULL,
    Checksum INTEGER NOT NULL,
    HumidifierSetting INTEGER NOT NULL,
    TherapyHours7DayAverage REAL NOT NULL,
    TherapyHours30DayAverage REAL NOT NULL,
    SessionsMoreThan4HoursIn7Days INTEGER NOT NULL,
    SessionsMoreThan4HoursIn30Days INTEGER NOT NULL
);

-- Compliance data read from a device's VIC screen.
CREATE TABLE IF NOT EXISTS ComplianceVIC (
    InteractionId INTEGER PRIMARY KEY REFERENCES Interaction(Id),
    DaysMoreThan4Hours INTEGER NOT NULL,
    StartDateFromDevice TEXT NOT NULL,
    Checkcode TEXT,
    ProvidedBy TEXT,
    RecordedBy TEXT
);

-- Compliance data read from a device's VIC 90 screen.
CREATE TABLE IF NOT EXISTS ComplianceVIC90 (
    InteractionId INTEGER PRIMARY KEY REFERENCES Interaction(Id),
    StartDate TEXT NOT NULL,
    EndDate TEXT NOT NULL,
    Best30StartDate TEXT,
    Best30EndDate TEXT,
    CompliantDaysIn30DayPeriod INTEGER NOT NULL,
    CompliantDaysIn90DayPeriod INTEGER NOT NULL,
    DaysWithUsageIn90DayPeriod INTEGER NOT NULL,
    NinetyDayRangeAchieved INTEGER NOT NULL,
    AverageTherapyHoursPerDay REAL NOT NULL,
    AverageCode TEXT,
    VIC90Code TEXT,
    ProvidedBy TEXT,
    RecordedBy TEXT
);

-- Interactions that answer a reminder.
CREATE TABLE IF NOT EXISTS ReminderInteraction (
    InteractionId INTEGER NOT NULL REFERENCES Interaction(Id),
    ReminderId INTEGER NOT NULL REFERENCES Reminder(Id),
    CreatedBy TEXT,
    PRIMARY KEY (InteractionId, ReminderId)
);

-- Therapy downloads made under a device prescription.
CREATE TABLE IF NOT EXISTS DownloadPrescriptionLink (
    DownloadInteractionId INTEGER NOT NULL REFERENCES Interaction(Id),
    PrescriptionInteractionId INTEGER NOT NULL REFERENCES Prescription(InteractionId),
    CompanyId INTEGER NOT NULL,
    CreatedBy TEXT,
    PRIMARY KEY (DownloadInteractionId, PrescriptionInteractionId)
);
