using System;
using Philips.Respironics.TherapyDataContainers.Base;

namespace Encore.DAL.Serialization
{
    /// <summary>
    /// Serialized data as Encore stores it: the bytes, the version of their format and the type they hold.
    /// </summary>
    public class ImEncoreVersioned
    {
        public byte[] SerializedData { get; set; }

        public int Version { get; set; }

        public StoredTherapyDataTypes VersionedType { get; set; }
    }
}
