using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType(VideoInput.ResourceTypeValue)]
    class VideoInput : Input, IVideoInput
    {
        private const string ResourceTypeValue = "videoinput";

        /// <summary>
        /// <see cref="VideoInput"/> class constructor.
        /// </summary>
        /// <param name="resourcesFactory">Resources factory.</param>
        public VideoInput(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        /// <summary>
        /// Display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (ParentDevice != null && !Name.StartsWith(string.Format("{0} -", ParentDevice.Name), StringComparison.InvariantCultureIgnoreCase))
                    return string.Format("{0} - {1}", ParentDevice.Name, Name);

                return base.DisplayName;
            }
        }

        /// <summary>
        /// Parent device.
        /// </summary>
        public IDevice ParentDevice
        {
            get { return Parent as Device; }
        }

        /// <summary>
        /// Video streams.
        /// </summary>
        public IEnumerable<IVideoStream> VideoStreams
        {
            get { return GetResources<VideoStream>().OrderBy(r => r.Id); }
        }

        /// <summary>
        /// Find video streams with a specific tag.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <returns>Video streams with the specified tag.</returns>
        public IEnumerable<IVideoStream> FindVideoStreamsWithTag(VideoStreamTags tag)
        {
            return VideoStreams.Where(vs => vs.Tags.Contains(tag));
        }

        /// <summary>
        /// Select default video stream.
        /// </summary>
        /// <returns>Default video stream.</returns>
        public IVideoStream SelectDefaultVideoStream()
        {
            return VideoStreams.FirstOrDefault();
        }

        /// <summary>
        /// Select lowest quality video stream.
        /// </summary>
        /// <param name="livePrivilegeAcquired">True if the associated privilege has been acquired, false otherwise.</param>
        /// <param name="excludeTags">List of tags to exclude.</param>
        /// <returns>Video stream.</returns>
        public IVideoStream SelectLowestQualityVideoStream(bool livePrivilegeAcquired = false, IEnumerable<VideoStreamTags> excludeTags = null)
        {
            var videoStreams = VideoStreams;

            var videoStreamsCount = videoStreams.Count();
            if (videoStreamsCount == 0)
                return null;

            if (videoStreamsCount == 1)
                return videoStreams.FirstOrDefault();

            // find streams which can be selected
            var selectableVideoStreams = videoStreams.Where(
                videoStream =>
                {
                    // VS must be enabled
                    if (videoStream.Enabled)
                    {
                        // VS has LP or does not require it
                        if (!livePrivilegeAcquired || (livePrivilegeAcquired && videoStream.IsLivePrivilegeAcquired))
                        {
                            // VS does not contain excluded tags or no tags to exclude
                            return excludeTags == null || (excludeTags != null && videoStream.Tags.Intersect(excludeTags).None());
                        }
                    }
                    return false;
                }
            );

            // order by resolution and find the first video stream with a known resolution
            var lowestResolutionSelectableVideoStreamWithTag = selectableVideoStreams
                .Select(videoStream =>
                {
                    var resolution = uint.MaxValue;
                    try
                    {
                        resolution = videoStream.Resolution.Width * videoStream.Resolution.Height;
                        if (resolution == 0)
                            resolution = uint.MaxValue;
                    }
                    catch (Exception)
                    {
                    }
                    return new
                    {
                        videoStream = videoStream,
                        resolution = resolution
                    };
                })
                .OrderBy(res => res.resolution)
                .FirstOrDefault(res => res.resolution != uint.MaxValue);
            if(lowestResolutionSelectableVideoStreamWithTag != null)
            {
                return lowestResolutionSelectableVideoStreamWithTag.videoStream;
            }


            // order by tag (ascending) and find the first video stream with the lowest tag
            var lowestTagSelectableVideoStreamWithTag = selectableVideoStreams
                .Select(videoStream =>
                {
                    var tagsSum = uint.MaxValue;
                    try
                    {
                        tagsSum = (uint)videoStream.Tags.Sum(t => (int)t);
                        if (tagsSum == 0)
                            tagsSum = uint.MaxValue;
                    }
                    catch (Exception)
                    {
                    }
                    return new
                    {
                        videoStream = videoStream,
                        tagsSum = tagsSum
                    };
                })
                .OrderBy(res => res.tagsSum)
                .FirstOrDefault(res => res.tagsSum != uint.MaxValue);

            if (lowestTagSelectableVideoStreamWithTag != null)
                return lowestTagSelectableVideoStreamWithTag.videoStream;

            // no selectable video stream with tag found, select default video stream
            return SelectDefaultVideoStream();
        }

        /// <summary>
        /// Select highest quality video stream.
        /// </summary>
        /// <param name="livePrivilegeAcquired">True if the associated privilege has been acquired, false otherwise.</param>
        /// <param name="excludeTags">List of tags to exclude.</param>
        /// <returns>Video stream.</returns>
        public IVideoStream SelectHighestQualityVideoStream(bool livePrivilegeAcquired = false, IEnumerable<VideoStreamTags> excludeTags = null)
        {
            var videoStreams = VideoStreams;

            var videoStreamsCount = videoStreams.Count();
            if (videoStreamsCount == 0)
                return null;

            if (videoStreamsCount == 1)
                return videoStreams.FirstOrDefault();

            // find streams which can be selected
            var selectableVideoStreams = videoStreams.Where(
                videoStream =>
                {
                    // VS must be enabled
                    if (videoStream.Enabled)
                    {
                        // VS has LP or does not require it
                        if (!livePrivilegeAcquired || (livePrivilegeAcquired && videoStream.IsLivePrivilegeAcquired))
                        {
                            // VS does not contain excluded tags or no tags to exclude
                            return excludeTags == null || (excludeTags != null && videoStream.Tags.Intersect(excludeTags).None());
                        }
                    }
                    return false;
                }
            );

            // order by resolution and find the first video stream with a known resolution
            var highestResolutionSelectableVideoStreamWithTag = selectableVideoStreams
                .Select(videoStream =>
                {
                    var resolution = 0u;
                    try
                    {
                        resolution = videoStream.Resolution.Width * videoStream.Resolution.Height;
                    }
                    catch (Exception)
                    {
                    }
                    return new
                    {
                        videoStream = videoStream,
                        resolution = resolution
                    };
                })
                .OrderByDescending(res => res.resolution)
                .FirstOrDefault(res => res.resolution != 0);
            if(highestResolutionSelectableVideoStreamWithTag != null)
            {
                return highestResolutionSelectableVideoStreamWithTag.videoStream;
            }


            // order by tag (descending) and find the first video stream with the highest tag
            var highestTagSelectableVideoStreamWithTag = selectableVideoStreams
                .Select(videoStream =>
                {
                    var tagsSum = 0u;
                    try
                    {
                        tagsSum = (uint)videoStream.Tags.Sum(t => (int)t);
                    }
                    catch (Exception)
                    {
                    }
                    return new
                    {
                        videoStream = videoStream,
                        tagsSum = tagsSum
                    };
                })
                .OrderByDescending(res => res.tagsSum)
                .FirstOrDefault(res => res.tagsSum != 0);
            if (highestTagSelectableVideoStreamWithTag != null)
                return highestTagSelectableVideoStreamWithTag.videoStream;

            // no selectable video stream with tag found, select default video stream
            return SelectDefaultVideoStream();
        }

        /// <summary>
        /// Recorded streams.
        /// </summary>
        public IEnumerable<IRecordedStream> RecordedStreams
        {
            get { return VideoStreams.SelectMany(vs => vs.RecordedStreams).ToArray(); }
        }

        /// <summary>
        /// Analytics streams on edge.
        /// </summary>
        public IEnumerable<IAnalyticsStreamOnEdge> AnalyticsStreamsOnEdge
        {
            get { return GetResources<AnalyticsStreamOnEdge>().OrderBy(r => r.Id); }
        }

        /// <summary>
        /// Analytics streams perimeter on edge.
        /// </summary>
        public IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamsPerimeter
        {
            get { return VideoStreams.SelectMany(vs => vs.AnalyticsStreamPerimeters); }
        }

        /// <summary>
        /// All analytics streams.
        /// </summary>
        public IEnumerable<IAnalyticsStream> AllAnalyticsStreams
        {
            get
            {
                var result = new List<IAnalyticsStream>();
                result.AddRange(AnalyticsStreamsOnEdge);
                result.AddRange(AnalyticsStreamsPerimeter);
                return result;
            }
        }

        /// <summary>
        /// Create video stream.
        /// </summary>
        /// <returns>Video stream.</returns>
        public IVideoStream CreateVideoStream()
        {
            return CreateResource<VideoStream>();
        }

        public bool HasPtzControllers
        {
            get { return PtzControllers.Any(); }
        }

        public IEnumerable<IPtzController> PtzControllers
        {
            get { return client.GetInnerPtzControllersForVideoInput(this.Uid); }
        }

        public IPtzController SelectDefaultPtzController()
        {
            return PtzControllers.FirstOrDefault();
        }
    }

    class VideoStreamResolution : ComplexElement, IVideoStreamResolution
    {
        /// <summary>
        /// <see cref="VideoStreamResolution"/> class constructor.
        /// </summary>
        public VideoStreamResolution() : base()
        {
        }

        /// <summary>
        /// Height.
        /// </summary>
        [ElementName("height")]
        public uint Height
        {
            get { return GetElementValue(() => Height, "0").ToSdkUInt32(); }
            set { SetElementValue(() => Height, value.ToSdkString()); }
        }

        /// <summary>
        /// Width.
        /// </summary>
        [ElementName("width")]
        public uint Width
        {
            get { return GetElementValue(() => Width, "0").ToSdkUInt32(); }
            set { SetElementValue(() => Width, value.ToSdkString()); }
        }

        #region IVideoStreamResolution

        /// <summary>
        /// Set resolution from string.
        /// </summary>
        /// <param name="resolution">Resolution string in format "%width%x%height%", i.e.: "320x240"</param>
        /// <returns>
        /// True if <paramref name="resolution"/> has a correct value.
        /// False if incorrect or null value has been submitted.
        /// </returns>
        public bool FromString(string resolution)
        {
            try
            {
                var values = resolution.Split('x');
                var width = uint.Parse(values[0]);
                var height = uint.Parse(values[1]);
                Width = width;
                Height = height;
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Get resolution as string.
        /// </summary>
        /// <returns>
        /// Resolution string in format "%width%x%height%", i.e.: "320x240".
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0}x{1}", Width, Height);
        }

        #endregion
    }

    class VideoStreamEncoderConfiguration : ComplexElement, IVideoStreamEncoderConfiguration
    {
        /// <summary>
        /// <see cref="VideoStreamEncoderConfiguration"/> class constructor.
        /// </summary>
        public VideoStreamEncoderConfiguration()
            : base()
        {
        }

        /// <summary>
        /// Bitrate (in Kbps).
        /// </summary>
        [ElementName("bitrate")]
        public int Bitrate
        {
            get { return GetElementValue(() => Bitrate, "0").ToSdkInt32(); }
            set { SetElementValue(() => Bitrate, value.ToSdkString()); }
        }

        /// <summary>
        /// Constant bitrate flag.
        /// </summary>
        [ElementName("constant_bitrate")]
        public bool ConstantBitrate
        {
            get { return GetElementValue(() => ConstantBitrate, "false").ToSdkBool(); }
            set { SetElementValue(() => ConstantBitrate, value.ToSdkString()); }
        }

        /// <summary>
        /// Quality (as percentage from 1 to 100).
        /// </summary>
        [ElementName("quality")]
        public int Quality
        {
            get { return GetElementValue(() => Quality, "0").ToSdkInt32(); }
            set { SetElementValue(() => Quality, value.ToSdkString()); }
        }
    }
}
