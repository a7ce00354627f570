using System;

using Encore.DataContainers;

namespace Encore.BL.Device
{
    /// <summary>
    /// DeviceFacade handles the Business Logic operations for equipment.
    /// </summary>
    public class DeviceFacade
    {
        #region Construction / Dispose

        private DeviceFacade()
        {
        }

        public static DeviceFacade Factory()
        {
            return new DeviceFacade();
        }

        #endregion

        #region Equipment

        /// <summary>
        /// Adds an equipment item.
        /// </summary>
        public void AddEquipment(EquipmentData equipment)
        {
            throw new NotImplementedException("#5");
        }

        #endregion
    }
}
