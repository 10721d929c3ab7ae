using System;


namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// Event args for the FirmwareUpgradeTaskMonitor events.
    /// </summary>
    public class FirmwareUpgradeProcessMonitorEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new FirmwareUpgradeProcessMonitorEventArgs object.
        /// </summary>
        /// <param name="firmwareUpgradeProcess">The firmware upgrade task that generated the event.</param>
        public FirmwareUpgradeProcessMonitorEventArgs(IFirmwareUpgradeProcess firmwareUpgradeProcess)
        {
            FirmwareUpgradeProcess = firmwareUpgradeProcess;
        }

        /// <summary>
        /// The firmware upgrade process that generated the event. 
        /// </summary>
        public IFirmwareUpgradeProcess FirmwareUpgradeProcess { get; private set; }
    }
}
