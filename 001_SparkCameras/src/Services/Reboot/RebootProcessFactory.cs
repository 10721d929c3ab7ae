using System;
using System.Net.NetworkInformation;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Atomic;
using Spark.Sdk.Cameras.Legacy;

namespace Spark.Cameras.Services.Reboot
{
    public class RebootProcessFactory : IRebootProcessFactory
    {
        private readonly IRebootProcessMonitorInserter rebootProcessMonitorInserter;

        public RebootProcessFactory(IRebootProcessMonitorInserter rebootProcessMonitorInserter)
        {
            this.rebootProcessMonitorInserter = rebootProcessMonitorInserter;
        }

        public IRebootProcess Create(PhysicalAddress deviceMacAddress, IAtomicSdk sdk)
        {
            if (deviceMacAddress == null) throw new ArgumentNullException("deviceMacAddress");
            if (sdk == null) throw new ArgumentNullException("sdk");
            if (deviceMacAddress == PhysicalAddress.None) throw new ArgumentException("deviceMacAddress");
            if (!sdk.IsRebootSupported)
                throw new NotSupportedException(string.Format("The reboot is not supported by this device. Sdk type {0}", sdk.GetType()));

            IRebootProcess process = null;
            if (sdk is AtomicSdk)
            {
                process = new AtomicRebootProcess(deviceMacAddress, sdk);
            }
            else if (sdk is LegacyV1Sdk)
            {
                process = new LegacyV1RebootProcess(deviceMacAddress, sdk);
            }

            if (process != null)
            {
                rebootProcessMonitorInserter.StartMonitoring(process);
            }

            return process;
        }
    }
}
