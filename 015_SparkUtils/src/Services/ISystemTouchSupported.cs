/*
 * Contract of SystemTouchSupported: whether the machine has a touch device (re-checked when a
 * DeviceChanged message arrives) and whether the service is still running.
 */
namespace Spark.Utils.Services
{
    public interface ISystemTouchSupported
    {
        bool IsRunning { get; }

        bool GetSystemTouchSupported();
    }
}
