/*
 * Declares the callback type carrying a network parameters change error.
 */
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public delegate void NetworkParametersChangeProcessErrorEventHandler(
        object sender, NetworkParametersChangeProcessErrorEventArgs e);
}
