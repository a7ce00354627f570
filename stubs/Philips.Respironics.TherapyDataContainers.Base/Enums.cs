// Stand-in for the Philips Respironics therapy data containers (a library of another product, not served by any registry): only what this project calls.
using System;

namespace Philips.Respironics.TherapyDataContainers.Base
{
    /// <summary>
    /// Format in which a device's therapy data is stored: PTD is a serialized PatientTherapyDeviceData,
    /// the others are raw device downloads that TherapyDataConversion decodes.
    /// </summary>
    public enum StoredTherapyDataTypes
    {
        PTD = 0,
        EncoreRaw = 1
    }

    /// <summary>
    /// How therapy data travelled from the device to Encore.
    /// </summary>
    public enum TransportTypes
    {
        Unknown = 0,
        Email = 1,
        Modem = 2,
        SmartCard = 3
    }
}
