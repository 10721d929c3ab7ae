/*
 * Declares a factory that builds a network parameters change process for one device MAC address
 * and SDK.
 */
using Spark.Sdk.Cameras;
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public interface INetworkParametersChangeProcessFactory
    {
        INetworkParametersChangeProcess Create(
            System.Net.NetworkInformation.PhysicalAddress deviceMacAddress,
            IAtomicSdk sdk);
    }
}
