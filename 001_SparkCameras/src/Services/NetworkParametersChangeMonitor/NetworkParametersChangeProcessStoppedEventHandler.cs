/*
 * Declares the callback type raised when a network parameters change process stops.
 */
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public delegate void NetworkParametersChangeProcessStoppedEventHandler(
        object sender, NetworkParametersChangeProcessStoppedEventArgs e);
}
