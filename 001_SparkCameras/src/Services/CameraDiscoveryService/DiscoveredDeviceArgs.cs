/*
 * Event argument types for discovery. One carries a device's previous and new status for
 * OnStatusChanged, and the other carries a discovered device.
 */
using System;

namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public class DiscoveredDeviceStatusChangedArgs : EventArgs
    {
        public DiscoveredDeviceStatusChangedArgs(DiscoveredDeviceStatus oldStatus, DiscoveredDeviceStatus newStatus)
        {
            this.OldStatus = oldStatus;
            this.NewStatus = newStatus;
        }

        public DiscoveredDeviceStatus OldStatus { get; private set; }

        public DiscoveredDeviceStatus NewStatus { get; private set; }
    }

    public class DiscoveredDeviceEventArgs : EventArgs
    {
        public DiscoveredDeviceEventArgs(DiscoveredDevice device)
        {
            this.Device = device;
        }

        /// <summary>
        /// Unlike the status values, Device can be reassigned after construction.
        /// </summary>
        public DiscoveredDevice Device { get; set; }
    }
}
