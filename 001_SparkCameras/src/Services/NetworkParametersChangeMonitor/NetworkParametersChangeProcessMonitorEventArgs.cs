using System;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    /// <summary>
    /// Event args for the NetworkParametersChangeProcessMonitor events.
    /// </summary>
    public class NetworkParametersChangeProcessMonitorEventArgs : EventArgs
    {
        /// <param name="networkParametersChangeProcess">The process that generated the event.</param>
        public NetworkParametersChangeProcessMonitorEventArgs(INetworkParametersChangeProcess networkParametersChangeProcess)
        {
            NetworkParametersChangeProcess = networkParametersChangeProcess;
        }

        /// <summary>
        /// The process that generated the event.
        /// </summary>
        public INetworkParametersChangeProcess NetworkParametersChangeProcess { get; private set; }
    }
}
