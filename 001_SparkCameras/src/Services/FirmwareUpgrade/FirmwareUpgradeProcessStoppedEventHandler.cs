/*
 * Declares the callback type raised when a firmware upgrade process stops.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public delegate void FirmwareUpgradeProcessStoppedEventHandler(
        object sender, FirmwareUpgradeProcessStoppedEventArgs e);
}
