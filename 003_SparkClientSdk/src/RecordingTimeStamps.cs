/*
 * Recording actions start at 1, so 0 names none, plus a result-event delegate.
 */
namespace Spark.Client.Sdk
{
    public enum RecordingActions
    {
        Start = 1,
        Stop = 2,
        Auto = 3,
    }

    public delegate void RecordingTimeStampsResultEventHandler(object sender, RecordingTimeStampsResultEventArgs e);
}
