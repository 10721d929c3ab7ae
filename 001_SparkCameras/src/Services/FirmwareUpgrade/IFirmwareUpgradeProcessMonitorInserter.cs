/*
 * Declares the write side, which hands a firmware upgrade process over for monitoring.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public interface IFirmwareUpgradeProcessMonitorInserter
    {
        void StartMonitoring(
            IFirmwareUpgradeProcess firmwareUpgradeProcess);
    }
}
