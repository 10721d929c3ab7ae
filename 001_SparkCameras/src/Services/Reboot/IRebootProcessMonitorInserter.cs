/*
 * Declares the entry point that hands a reboot process over for monitoring.
 */
namespace Spark.Cameras.Services.Reboot
{
    public interface IRebootProcessMonitorInserter
    {
        void StartMonitoring(IRebootProcess rebootProcess);
    }
}
