/*
 * Declares the callback type for a change in a discovered device's status.
 */
namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public delegate void DiscoveredDeviceStatusChangedHandler(
        object sender, DiscoveredDeviceStatusChangedArgs e);
}
