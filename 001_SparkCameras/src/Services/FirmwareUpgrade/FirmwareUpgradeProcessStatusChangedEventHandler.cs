/*
 * Declares the callback type reporting a firmware upgrade status change.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public delegate void FirmwareUpgradeProcessStatusChangedEventHandler(
        object sender, FirmwareUpgradeProcessStatusChangedEventArgs e);
}
