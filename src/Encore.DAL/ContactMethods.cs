using System;
using System.Collections.Generic;
using Encore.DataContainers;

namespace Encore.DAL
{
    /// <summary>
    /// Stores the contact methods (phones, e-mail, web address) of an office, person or insurance provider.
    /// </summary>
    internal static class ContactMethods
    {
        public static void Insert(Guid ownerGuid, IEnumerable<ContactMethodData> contactMethods)
        {
            foreach (ContactMethodData contactMethod in contactMethods)
            {
                Database.Execute("INSERT INTO ContactMethod (OwnerGuid, MethodType, Value) VALUES (@p0, @p1, @p2)",
                    ownerGuid, contactMethod.Type, contactMethod.Value);
            }
        }
    }
}
