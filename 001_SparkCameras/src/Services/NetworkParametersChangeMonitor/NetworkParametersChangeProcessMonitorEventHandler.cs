/*
 * Declares the callback type for changes to the network parameters change monitor.
 */
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public delegate void NetworkParametersChangeProcessMonitorEventHandler(
        object sender,
        NetworkParametersChangeProcessMonitorEventArgs e);
}
