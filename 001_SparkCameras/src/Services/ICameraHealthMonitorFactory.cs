/*
 * Declares a factory with no parameters that creates camera health monitors.
 */
namespace Spark.Cameras.Services
{
    public interface ICameraHealthMonitorFactory
    {
        ICameraHealthMonitor Create();
    }
}
