/*
 * Adds a recording trigger to a plain schedule interval.
 */
namespace Spark.Client.Sdk
{
    public interface IRecordedStreamSchedulerDayInterval : IInterval
    {
        IRecordedStreamTrigger RecordingTrigger { get; }
    }
}
