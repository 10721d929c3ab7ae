/*
 * Declares the callback type reporting a reboot process status change.
 */
namespace Spark.Cameras.Services.Reboot
{
    public delegate void RebootProcessStatusChangedEventHandler(
        object sender, RebootProcessStatusChangedEventArgs e);
}
