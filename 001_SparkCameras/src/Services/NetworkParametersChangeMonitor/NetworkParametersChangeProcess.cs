using System.Net.NetworkInformation;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    /// <summary>
    /// Network parameters change of one camera through its SDK, with the default timings of the base process.
    /// </summary>
    public class NetworkParametersChangeProcess : AbstractNetworkParametersChangeProcess
    {
        public NetworkParametersChangeProcess(PhysicalAddress deviceMacAddress, Spark.Sdk.Cameras.IAtomicSdk sdk)
            : base(deviceMacAddress, sdk)
        {
        }
    }
}
