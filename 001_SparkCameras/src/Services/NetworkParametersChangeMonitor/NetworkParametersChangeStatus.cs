/*
 * Lists the states of a network parameters change job. Scheduled is zero, so it is the default
 * value.
 */
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public enum NetworkParametersChangeStatus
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
