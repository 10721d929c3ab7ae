using System;


namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// Event args for the FirmwareUpgradeProcessStatusChanged event.
    /// </summary>
    public class FirmwareUpgradeProcessStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new FirmwareUpgradeProcessStatusChangedEventArgs object.
        /// </summary>
        /// <param name="oldStatus">Previous status.</param>
        /// <param name="newStatus">New process status.</param>
        public FirmwareUpgradeProcessStatusChangedEventArgs(FirmwareUpgradeStatus oldStatus, FirmwareUpgradeStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }  

        /// <summary>
        /// Previous process status.
        /// </summary>
        public FirmwareUpgradeStatus OldStatus { get; protected set; }

        /// <summary>
        /// New process status.
        /// </summary>
        public FirmwareUpgradeStatus NewStatus { get; protected set; }
    }
}
