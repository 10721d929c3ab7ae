/*
 * Declares the callback type reporting firmware upgrade progress updates.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public delegate void FirmwareUpgradeProcessProgressEventHandler(
        object sender, FirmwareUpgradeProcessProgressEventArgs e);
}
