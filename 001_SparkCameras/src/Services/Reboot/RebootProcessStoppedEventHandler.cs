/*
 * Declares the callback type raised when a reboot process stops.
 */
namespace Spark.Cameras.Services.Reboot
{
    public delegate void RebootProcessStoppedEventHandler(
        object sender, RebootProcessStoppedEventArgs e);
}
