/*
 * Declares the callback type used to report a discovered device.
 */
namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public delegate void DiscoveredDeviceEventHandler(
        object sender, DiscoveredDeviceEventArgs e);
}
