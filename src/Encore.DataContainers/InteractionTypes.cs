/*
 * Interaction kinds are numbered in groups of ten, with several names per value. Converting a
 * value back to text, as InteractionTypeDescription does through ToString, may therefore return
 * any alias of that value rather than one chosen name.
 */
namespace Encore.DataContainers
{
    /// <summary>
    /// Encore interaction types. Names that meet under two spellings (the 2.x EDI name and the Encore name)
    /// share one value.
    /// </summary>
    public enum InteractionTypes
    {
        Default = 0,
        Therapy = Default,

        /// <summary>
        /// MaskPrescription and AccPrescription2 equal Masks, so a switch can list only one of
        /// them; a second case label with the same value does not compile.
        /// </summary>
        Masks = 10,
        MaskPrescription = Masks,
        AccPrescription2 = Masks,

        Humidifiers = 11,
        HumidifierPrescription = Humidifiers,
        DevPrescription2 = Humidifiers,

        Accessories = 12,
        AccessoryPrescription = Accessories,
        ChinStrapPrescription = Accessories,
        SensorPrescription2 = Accessories,

        FilterPrescription = 13,
        TubingPrescription = 14,

        Device = 20,
        DevicePrescription = Device,
        DevicePrescription2 = Device,

        VisualInterfaceContact = 30,
        PatientTimeline2 = VisualInterfaceContact,

        FOSQ = 40,
        FOSQDataCollection2 = FOSQ,
        ShortFOSQ = 41,
        ShortFOSQDataCollection = ShortFOSQ,
        ESS = 42,
        ESSDataCollection2 = ESS,

        ImportPatientPhoneIn = 50,
        PhoneInCompliance = ImportPatientPhoneIn,
        ImportPatientVIC = 51,
        ComplianceVIC = ImportPatientVIC,
        ImportPatientVIC90 = 52,
        ComplianceVIC90 = ImportPatientVIC90,

        /// <summary>
        /// From 60 on, each value has a single name.
        /// </summary>
        Deprecated = 60,
        CommunicationLogEntry = 61,
        DocumentUpload = 62,
        DocumentDownload = 63,
        CommunicationSMS = 64,
        CommunicationEmail = 65,
        CommunicationLetter = 66,
        CommunicationCall = 67
    }
}
