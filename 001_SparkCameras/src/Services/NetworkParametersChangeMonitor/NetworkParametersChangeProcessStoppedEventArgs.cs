using System;
using Spark.Sdk.Cameras.Sys.Network;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    /// <summary>
    /// Event args for the NetworkParametersChangeProcessStopped event.
    /// </summary>
    public class NetworkParametersChangeProcessStoppedEventArgs : EventArgs
    {
        /// <param name="status">Process status (Completed, Failed, TimedOut or Cancelled).</param>
        /// <param name="networkParameters">Network parameters of the device: the new ones when Completed, otherwise the ones read before the change.</param>
        public NetworkParametersChangeProcessStoppedEventArgs(NetworkParametersChangeStatus status, Network networkParameters)
        {
            Status = status;
            NetworkParameters = networkParameters;
        }

        /// <summary>
        /// Network parameters change process status.
        /// </summary>
        public NetworkParametersChangeStatus Status { get; protected set; }

        /// <summary>
        /// Network parameters of the device.
        /// </summary>
        public Network NetworkParameters { get; protected set; }
    }
}
