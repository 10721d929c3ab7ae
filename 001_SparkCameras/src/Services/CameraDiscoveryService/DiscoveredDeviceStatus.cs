/*
 * Lists the states a discovered device can be in. They cover credential and timeout results, the
 * firmware-upgrade, reboot and network-configuration phases, and general errors. Empty is zero, so
 * it is the default value.
 */
namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public enum DiscoveredDeviceStatus
    {
        Empty = 0,
        Ready,
        InvalidCredentials,
        RequestTimeout,

        FirmwareUpgradeScheduled,
        FirmwareUpgradeRunning,
        FirmwareUpgradeFailed,
        FirmwareUpgradeCompleted,

        Rebooting,
        RebootingFailed,

        NetworkConfigurationChanged,
        NetworkConfigurationFailed,

        GenericError,
        Unvailable
    }
}
