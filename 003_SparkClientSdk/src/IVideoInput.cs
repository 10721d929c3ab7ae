/*
 * Describes a video input on a device, with its video, recorded and analytics streams and its PTZ
 * controllers. It also offers helpers that pick a default stream, the lowest-quality stream or the
 * highest-quality stream.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IVideoInput : IInput
    {
        IDevice              ParentDevice { get; }

        // childs

        IEnumerable<IVideoStream> VideoStreams { get; }
        IEnumerable<IVideoStream> FindVideoStreamsWithTag(VideoStreamTags tag);
        IVideoStream SelectDefaultVideoStream();
        /// <summary>
        /// The optional parameters default to false and null. The excludeTags list names the tags
        /// whose streams are left out of the choice.
        /// </summary>
        IVideoStream SelectLowestQualityVideoStream(
            bool livePrivilegeAcquired = false,
            IEnumerable<VideoStreamTags> excludeTags = null );
        IVideoStream SelectHighestQualityVideoStream(
            bool livePrivilegeAcquired = false, 
            IEnumerable<VideoStreamTags> excludeTags = null );

        IEnumerable<IRecordedStream>     RecordedStreams { get; }
        IEnumerable<IAnalyticsStreamOnEdge> AnalyticsStreamsOnEdge { get; }
        IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamsPerimeter { get; }
        IEnumerable<IAnalyticsStream>    AllAnalyticsStreams { get; }

        IVideoStream CreateVideoStream();

        /// <summary>
        /// This flag lets a caller check for controllers before calling SelectDefaultPtzController.
        /// </summary>
        bool HasPtzControllers { get; }
        IEnumerable<IPtzController> PtzControllers { get; }
        IPtzController SelectDefaultPtzController();
    }
}
