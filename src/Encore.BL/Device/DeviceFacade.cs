using System;
using System.Threading;

using Encore.DAL.Interface.Administration;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.DI;

namespace Encore.BL.Device
{
    /// <summary>
    /// DeviceFacade handles the Business Logic operations for equipment.
    /// </summary>
    public class DeviceFacade
    {
        #region Member Variables

        private IAppConfigDataAccess _appConfigDataAccess;

        #endregion

        #region Construction / Dispose

        private DeviceFacade()
        {
            _appConfigDataAccess = (IAppConfigDataAccess)DIContext.GetObject("AppConfigDataAccess");
        }

        public static DeviceFacade Factory()
        {
            return new DeviceFacade();
        }

        #endregion

        #region Equipment

        /// <summary>
        /// Adds an equipment item to the calling user's company and sets its ID and EquipmentGuid.
        /// </summary>
        public void AddEquipment(EquipmentData equipment)
        {
            _appConfigDataAccess.InsertEquipment(equipment, ((EncoreIdentity)Thread.CurrentPrincipal.Identity).CompanyId);
        }

        #endregion
    }
}
