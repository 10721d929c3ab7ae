using System;
using System.Net.NetworkInformation;
using Spark.Sdk.Cameras;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public class NetworkParametersChangeProcessFactory : INetworkParametersChangeProcessFactory
    {
        private readonly INetworkParametersChangeProcessMonitorInserter networkParametersChangeProcessMonitorInserter;

        public NetworkParametersChangeProcessFactory(INetworkParametersChangeProcessMonitorInserter networkParametersChangeProcessMonitorInserter)
        {
            this.networkParametersChangeProcessMonitorInserter = networkParametersChangeProcessMonitorInserter;
        }

        public INetworkParametersChangeProcess Create(PhysicalAddress deviceMacAddress, IAtomicSdk sdk)
        {
            if (deviceMacAddress == null) throw new ArgumentNullException("deviceMacAddress");
            if (sdk == null) throw new ArgumentNullException("sdk");
            if (PhysicalAddress.None.Equals(deviceMacAddress)) throw new ArgumentException("deviceMacAddress");

            INetworkParametersChangeProcess process = new NetworkParametersChangeProcess(deviceMacAddress, sdk);
            networkParametersChangeProcessMonitorInserter.StartMonitoring(process);

            return process;
        }
    }
}
