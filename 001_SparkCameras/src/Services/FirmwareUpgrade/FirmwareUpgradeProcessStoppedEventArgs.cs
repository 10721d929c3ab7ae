using System;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Maintenance;


namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// Event args for FirmwareUpgradeProcessStopped event.
    /// </summary>
    public class FirmwareUpgradeProcessStoppedEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new FirmwareUpgradeProcessStoppedEventArgs object.
        /// </summary>
        /// <param name="status">Firmware upgrade process status (must be either Completed, Cancelled or TimedOut).</param>
        /// <param name="oldFirmwareInfo">Firmware version in the device before the firmware upgrade.</param>
        /// <param name="newFirmwareInfo">Firmware version in the device after the firmware upgrade. Only assigned if Status is Completed, otherwise it is null.</param>
        /// <param name="networkParametersChanged">true if the network parameters of the device have been changed after the upgrade.</param>
        /// <param name="networkParameters">Current network parameters of the device. Only assigned if networkParametersChanged is true, otherwise it is null.</param>
        public FirmwareUpgradeProcessStoppedEventArgs(FirmwareUpgradeStatus status, FirmwareInfo oldFirmwareInfo, FirmwareInfo newFirmwareInfo, bool networkParametersChanged, Network networkParameters)
        {
            Status = status;
            OldFirmwareInfo = oldFirmwareInfo;
            NewFirmwareInfo = newFirmwareInfo;
            NetworkParametersChanged = networkParametersChanged;
            NetworkParameters = networkParameters;
        }
        /// <summary>
        /// Firmware upgrade process status.
        /// </summary>
        public FirmwareUpgradeStatus Status { get; protected set; }
        /// <summary>
        /// Firmware version in the device before the firmware upgrade.
        /// </summary>
        public FirmwareInfo OldFirmwareInfo { get; protected set; }
        /// <summary>
        /// Firmware version in the device after the firmware upgrade. Only assigned if Status is Completed, otherwise it is null.
        /// </summary>
        public FirmwareInfo NewFirmwareInfo { get; protected set; }
        /// <summary>
        /// true if the network parameters of the device have been changed after the upgrade.
        /// </summary>
        public bool NetworkParametersChanged { get; protected set; }
        /// <summary>
        /// Current network parameters of the device. 
        /// In newer firmware versions the network parameters are renstored to their original value, so it make sense to keep track of them.
        /// Only assigned if networkParametersChanged is true, otherwise it is null.
        /// </summary>
        public Network NetworkParameters { get; protected set; }

    }
}
