/*
 * Lists the states an export process can report, including warning, abort, retry and finalize
 * variants.
 */
namespace Spark.Cameras.Export
{
    /// <summary>
    /// Export process statuses.
    /// </summary>
    public enum ExportStatus
    {
        Scheduled,

        InProgress,

        InProgressWithWarnings,

        Completed,

        CompletedWithWarnings,

        Failed,

        Aborting,

        Aborted,

        AbortFailed,

        Retrying,

        RunningFinalize,

        ReRunningFinalize
    }
}
