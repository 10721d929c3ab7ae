/*
 * Declares a factory that builds a reboot process from a device MAC address and SDK.
 */
using Spark.Sdk.Cameras;
namespace Spark.Cameras.Services.Reboot
{
    public interface IRebootProcessFactory
    {
        IRebootProcess Create(
            System.Net.NetworkInformation.PhysicalAddress deviceMacAddress,
            IAtomicSdk sdk);
    }
}
