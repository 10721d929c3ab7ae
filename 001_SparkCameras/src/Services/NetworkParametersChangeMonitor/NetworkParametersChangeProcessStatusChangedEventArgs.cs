using System;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    /// <summary>
    /// Event args for the NetworkParametersChangeProcessStatusChanged event.
    /// </summary>
    public class NetworkParametersChangeProcessStatusChangedEventArgs : EventArgs
    {
        public NetworkParametersChangeProcessStatusChangedEventArgs(NetworkParametersChangeStatus oldStatus, NetworkParametersChangeStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        /// <summary>
        /// Previous process status.
        /// </summary>
        public NetworkParametersChangeStatus OldStatus { get; protected set; }

        /// <summary>
        /// New process status.
        /// </summary>
        public NetworkParametersChangeStatus NewStatus { get; protected set; }
    }
}
