/*
 * Zoom commands with explicit values from None (0) to ZoomLess (5).
 */
namespace Spark.Client.Sdk
{
    public enum ZoomOperationType
    {
        None = 0,
        ZoomIn = 1,
        ZoomOut = 2,
        ZoomStop = 3,
        ZoomMore = 4,
        ZoomLess = 5,
    }
}
