namespace Encore.EDI.DataContainers
{
    /// <summary>
    /// Kinds of entities an external system imports; used as the key of the entity mapping
    /// (external entity id to Encore GUID) and in error messages.
    /// </summary>
    public enum EntityType
    {
        Office = 1,
        SleepLab,
        Physician,
        Insurance,
        Equipment,
        Clinician,
        Patient,
        User,
        ClinicalAssistant,
        Interaction,
        Reminder,
        TreatmentObjective,
        Note,
        PhoneInCompliance,
        Download,
        ReminderInteraction,
        Person,
        PrescriberPerson,
        ContactReasonCode,
        ContactTypeCode,
        DeviceStatus
    }

    /// <summary>
    /// The external system (and its version) that sent an EDI data container. Several names
    /// denote the same source and therefore share a value.
    /// </summary>
    public enum EDIDataSourceType
    {
        None = 0,
        Type1800 = 1,
        DIDecoupled = Type1800,
        EP18i = Type1800,
        ECN18 = Type1800,
        Type2x = 2,
        NetExtDecoupled = Type2x,
        EP2x = Type2x,
        ECN21 = Type2x,
        EncoreAnywhere = 3,
        CompanyToDMEFacility = 4
    }

    /// <summary>
    /// Equipment type as named by the external system.
    /// </summary>
    public enum EquipmentType
    {
        None = 0,
        Mask,
        Humidifier,
        Accessories,
        Other,
        Invalid
    }

    /// <summary>
    /// Patient gender as named by the external system.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male,
        Female
    }

    /// <summary>
    /// Patient marital status as named by the external system.
    /// </summary>
    public enum MaritalStatus
    {
        Unknown = 0,
        Single,
        Married,
        Divorced,
        Widowed,
        Separated
    }

    /// <summary>
    /// Interaction types of a 1.8 source (<see cref="Types.Interaction.InteractionBaseDT.InteractionType"/>).
    /// </summary>
    public enum InteractionTypes
    {
        Default = 0,
        AccPrescription2,
        DevPrescription2,
        SensorPrescription2,
        DevicePrescription,
        PatientContact,
        FOSQDataCollection,
        ShortFOSQDataCollection,
        ESSDataCollection,
        Therapy,
        InitialDataEntry,
        ManualTherapy,
        DeviceHour,
        TherapyDataError,
        TherapyPressureData,
        TherapyTimeInBed,
        TherapyPatientDataError,
        DemoTherapy,
        PhoneInCompliance
    }

    /// <summary>
    /// Office type as named by the external system.
    /// </summary>
    public enum OfficeType
    {
        Dealer = 0,
        SleepLab = 1
    }

    /// <summary>
    /// Version of the entity list item format requested by the caller of the entity list.
    /// </summary>
    public enum EncoreListItemSerializationVersion
    {
        Version1 = 1,
        Version2 = 2
    }
}
