/*
 * Declares the disposable read side of network parameters change tracking. It exposes the current
 * processes plus added and removed events, in the same way as the firmware upgrade monitor.
 */
using System.Collections.Generic;
using System;
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public interface INetworkParametersChangeProcessMonitor : IDisposable    {
        IEnumerable<INetworkParametersChangeProcess> NetworkParametersChangeProcesses { get; }

        event NetworkParametersChangeProcessMonitorEventHandler OnNetworkParametersChangeProcessAdded;
        event NetworkParametersChangeProcessMonitorEventHandler OnNetworkParametersChangeProcessRemoved;
    }
}
