/*
 * Declares the entry point that hands a network parameters change process over for monitoring.
 */
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public interface INetworkParametersChangeProcessMonitorInserter
    {
        void StartMonitoring(
            INetworkParametersChangeProcess networkParametersChangeProcess);
    }
}
