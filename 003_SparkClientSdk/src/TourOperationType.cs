/*
 * Several names share one value. For example, 3 is LoadHome, StartHomePlayback and
 * StartTourRecording alike, so a value cannot be mapped back to a single name.
 */
namespace Spark.Client.Sdk
{
    public enum TourOperationType
    {
        None = 0,
        LoadTour = 1,
        StartTourPlayback = 1,
        StopTour = 2,
        StopTourPlayback = 2,
        LoadHome = 3,
        StartHomePlayback = 3,
        StopHome = 4,
        StopHomePlayback = 4,
        StartTourRecording = 3,
        StopTourRecording = 4,
        StartHomeRecording = 5,
        StopHomeRecording = 6,
    }
}
