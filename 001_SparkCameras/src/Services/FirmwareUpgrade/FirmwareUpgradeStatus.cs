/*
 * Lists the firmware upgrade states: pending, active, three end results and cancellation.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public enum FirmwareUpgradeStatus
    {
        Scheduled = 0,
        Running,

        Completed,
        TimedOut,
        Failed,

        Cancelling,
        Cancelled
    }
}
