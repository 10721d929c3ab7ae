/*
 * Describes a live video stream of a video input. Its configuration covers protocol, URL,
 * encoding, fps and slices. Resolution and encoder settings are returned as objects whose own
 * properties are settable. It also carries a tag set and the perimeter analytics attached to the
 * stream.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IVideoStream : ILiveStream
    {
        //----------------------------------------------------------------------
        // elements
        //----------------------------------------------------------------------

        string Id { get; }

        string Description { get; set; }

        IVideoInput ParentVideoInput { get; }

        bool AlwaysConnected { get; set; }

        string Protocol { get; set; }

        string Url { get; set; }


        // resolution from device configuration
        IVideoStreamResolution Resolution { get; }

        // encoder configuration
        IVideoStreamEncoderConfiguration EncoderConfiguration { get; }


        string Encoding { get; set; }

        //----------------------------------------------------------------------

        uint Fps { get; set; }

        /// <summary>
        /// Fps is a uint and Slices a ushort, so neither can be negative.
        /// </summary>
        ushort Slices { get; set; }

        bool IsRemovedFromDevice { get; }

        //----------------------------------------------------------------------

        IEnumerable<VideoStreamTags> Tags { get; }
        /// <summary>
        /// Adding and removing a tag each report the outcome as a bool.
        /// </summary>
        bool AddTag(VideoStreamTags tag);
        bool RemoveTag(VideoStreamTags tag);

        IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamPerimeters { get; }

        //----------------------------------------------------------------------

    }
}
