/*
 * Declares the callback type reporting a network parameters change status change.
 */
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public delegate void NetworkParametersChangeProcessStatusChangedEventHandler(
        object sender, NetworkParametersChangeProcessStatusChangedEventArgs e);
}
