/*
 * Which recording times a schedule sets: start, stop, or both.
 */
namespace Spark.Client.Model
{
    public enum ScheduleRecordingType
    {
        StartTimeOnly = 0,
        StopTimeOnly = 1,
        StartTimeAndStopTime = 2
    }
}
