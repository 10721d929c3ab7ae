/*
 * Implements the filter as a pass-through that returns the same SupportedCameras instance
 * unchanged.
 */
using Spark.Utils;

namespace Spark.Cameras
{
    public class NoFilter : ISupportedCamerasFilter
    {
        public SupportedCameras Filter(SupportedCameras supportedCamerasToFilter)
        {
            return supportedCamerasToFilter;
        }
    }
}
