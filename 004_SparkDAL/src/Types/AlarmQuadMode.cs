/*
 * Lists the alarm quad's modes: live, playback, or both at once; cameras, or cameras and maps, in turn;
 * None when no mode is chosen.
 */
namespace Spark.DAL.Types
{
    public enum AlarmQuadMode
    {
        Live,
        Playback,
        LiveAndPlayback,
        CamerasAlternating,
        CamerasAndMapsAlternating,
        None
    }
}
