/*
 * Stream targets; zero is Unspecified, and the others are Live, Playback and Export.
 */
namespace Spark.Protocol.Interop.Packets.Streaming
{
    public enum TargetType
    {
        Unspecified = 0,
        Live = 1,
        Playback = 2,
        Export = 3,
    }
}
