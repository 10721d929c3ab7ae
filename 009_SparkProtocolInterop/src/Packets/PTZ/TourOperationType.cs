/*
 * Tour and home commands where several pairs of names share one value, so a received number cannot
 * tell them apart; for example, 7 is both StartHomeRecording and SaveHome.
 */
namespace Spark.Protocol.Interop.Packets.PTZ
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
        StartTourRecording = 5,
        StopTourRecording = 6,
        StartHomeRecording = 7,
        SaveHome = 7,
        StopHomeRecording = 8,
        RemoveTour = 9,
        UnsetHome = 10,        
    }
}
