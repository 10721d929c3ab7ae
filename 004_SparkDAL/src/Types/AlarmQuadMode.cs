/*
 * Lists three modes: live, playback, or both at once.
 */
namespace Spark.DAL.Types
{
    public enum AlarmQuadMode
    {
        Live,
        Playback,
        LiveAndPlayback
    }
}
