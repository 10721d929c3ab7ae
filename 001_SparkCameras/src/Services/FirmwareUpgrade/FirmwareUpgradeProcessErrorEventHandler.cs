/*
 * Declares the callback type carrying a firmware upgrade process error.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public delegate void FirmwareUpgradeProcessErrorEventHandler(
        object sender, FirmwareUpgradeProcessErrorEventArgs e);
}
