/*
 * Declares the callback type for changes to the firmware upgrade monitor.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public delegate void FirmwareUpgradeProcessMonitorEventHandler(
        object sender,
        FirmwareUpgradeProcessMonitorEventArgs e);
}
