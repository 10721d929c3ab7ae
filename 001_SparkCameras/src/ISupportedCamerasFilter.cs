/*
 * Takes a SupportedCameras value and returns a filtered SupportedCameras result.
 */
namespace Spark.Cameras
{
    public interface ISupportedCamerasFilter
    {
        SupportedCameras Filter(SupportedCameras supportedCamerasToFilter);
    }
}
