using System;
using System.Collections.Generic;

using Encore.DataContainers;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Data access for imported (private-label) device definitions.
    /// </summary>
    public interface IDeviceDefinitionDataAccess
    {
        IList<ImportedDevice> GetImportedDevices(string userName, int companyId);

        void InsertImportedDevice(ImportedDevice device, string userName, int companyId);
    }
}
