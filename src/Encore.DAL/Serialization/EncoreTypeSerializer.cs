/*
 * Decodes a stored, versioned therapy container back into a PatientTherapyDeviceData, turning each
 * failure it checks for into an EncoreException.
 */
using System;
using Encore.CoreExceptions;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapyParsing.Main;

namespace Encore.DAL.Serialization
{
    /// <summary>
    /// Reads the therapy containers that Encore stored in versioned form.
    /// </summary>
    public static class EncoreTypeSerializer
    {
        /// <summary>
        /// Decodes a PatientTherapyDeviceData stored by Encore; version 1 is the therapy parser's PTD byte format.
        /// </summary>
        public static void DeSerializePTD(ImEncoreVersioned versioned, out PatientTherapyDeviceData ptd)
        {
            // Checks run before decoding: first for missing data, then for a type other than PTD.
            if (versioned == null || versioned.SerializedData == null)
            {
                throw new EncoreException("No serialized therapy device data");
            }

            if (versioned.VersionedType != StoredTherapyDataTypes.PTD)
            {
                throw new EncoreException("Serialized data is not a PTD: " + versioned.VersionedType.ToString());
            }

            // Only version 1 can be decoded. A new format version needs its own case here;
            // otherwise it falls to the default and throws.
            switch (versioned.Version)
            {
                case 1:
                    try
                    {
                        ptd = TherapyDataConversion.ConvertByteArrayToPTD(versioned.SerializedData, StoredTherapyDataTypes.PTD);
                    }
                    catch (System.IO.InvalidDataException ex)
                    {
                        throw new EncoreException("Serialized therapy device data is invalid", ex);
                    }
                    break;
                default:
                    // Every path except a successful version-1 decode throws, so ptd is assigned
                    // only on success.
                    throw new EncoreException("Unknown PTD serialization version: " + versioned.Version);
            }
        }
    }
}
