/*
 * Zoom commands; implicit values run from ZoomIn 1 to ZoomLess 5.
 */
namespace Spark.Protocol.Interop.Packets.PTZ
{
    public enum ZoomOperationType
    {
        None = 0,
        ZoomIn, ZoomOut, ZoomStop, ZoomMore, ZoomLess,
    }
}
