/*
 * Declares the callback type carrying a reboot process error.
 */
namespace Spark.Cameras.Services.Reboot
{
    public delegate void RebootProcessErrorEventHandler(
        object sender, RebootProcessErrorEventArgs e);
}
