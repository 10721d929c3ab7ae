/*
 * Declares a factory that builds an upgrade process for one device MAC address and SDK.
 */
using Spark.Sdk.Cameras;
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public interface IFirmwareUpgradeProcessFactory
    {
        IFirmwareUpgradeProcess Create(
            System.Net.NetworkInformation.PhysicalAddress deviceMacAddress,
            IAtomicSdk sdk);
    }
}
