/*
 * Lists the reboot job states. Scheduled is zero, so it is the default value.
 */
namespace Spark.Cameras.Services.Reboot
{
    public enum RebootProcessStatus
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
