/*
 * Creates a firmware upgrade process for a device identified by its MAC address, choosing the
 * implementation by the runtime type of the SDK. Arguments are validated first. A matching process
 * is then built and handed to the monitor inserter before it is returned.
 */
using System;
using System.Net.NetworkInformation;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Atomic;
using Spark.Sdk.Cameras.Legacy;

namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public class FirmwareUpgradeProcessFactory : IFirmwareUpgradeProcessFactory
    {
        private readonly IFirmwareUpgradeProcessMonitorInserter firmwareUpgradeProcessMonitorInserter;

        public FirmwareUpgradeProcessFactory(IFirmwareUpgradeProcessMonitorInserter firmwareUpgradeProcessMonitorInserter)
        {
            this.firmwareUpgradeProcessMonitorInserter = firmwareUpgradeProcessMonitorInserter;
        }

        public IFirmwareUpgradeProcess Create(PhysicalAddress deviceMacAddress, IAtomicSdk sdk)
        {
            if (deviceMacAddress == null) throw new ArgumentNullException("deviceMacAddress");
            if (sdk == null) throw new ArgumentNullException("sdk");
            if (deviceMacAddress == PhysicalAddress.None) throw new ArgumentException("deviceMacAddress");
            if (!sdk.IsFirmwareUpgradeSupported)
                throw new NotSupportedException(string.Format("The firmware upgrade is not supported by this device. Sdk type {0}", sdk.GetType()));

            IFirmwareUpgradeProcess process = null;
            // The type checks run in order, so an SDK matching AtomicSdk never reaches the
            // LegacyV1Sdk branch. An SDK of any other type that still supports upgrades leaves
            // process null.
            if (sdk is AtomicSdk)
            {
                process = new AtomicFirmwareUpgradeProcess(deviceMacAddress, sdk);
            }
            else if (sdk is LegacyV1Sdk)
            {
                process = new LegacyV1FirmwareUpgradeProcess(deviceMacAddress, sdk);
            }

            if (process != null)
            {
                // Only a created process is registered for monitoring, and registration happens
                // before the caller receives it.
                firmwareUpgradeProcessMonitorInserter.StartMonitoring(process);
            }

            return process;
        }
    }
}
