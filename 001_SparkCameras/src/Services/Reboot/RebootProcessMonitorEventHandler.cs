/*
 * Declares the callback type for changes to the reboot process monitor.
 */
namespace Spark.Cameras.Services.Reboot
{
    public delegate void RebootProcessMonitorEventHandler(
        object sender,
        RebootProcessMonitorEventArgs e);
}
