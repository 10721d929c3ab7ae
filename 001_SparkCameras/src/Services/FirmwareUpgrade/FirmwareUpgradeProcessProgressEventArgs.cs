using System;
using Spark.Sdk.Cameras.Sys.Maintenance;


namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// Event args for the FirmwareUpgradeProcessProgress event.
    /// </summary>
    public class FirmwareUpgradeProcessProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new FirmwareUpgradeProcessProgressEventArgs object.
        /// </summary>
        /// <param name="progress">Firmware upgrade progress.</param>
        public FirmwareUpgradeProcessProgressEventArgs(FirmwareUpgradeProgress progress)
        {
            Progress = progress;
        }

        /// <summary>
        /// Firmware upgrade progress.
        /// </summary>
        public FirmwareUpgradeProgress Progress { get; protected set; }
    }
}
