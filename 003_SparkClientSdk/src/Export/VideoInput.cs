namespace Spark.Client.Sdk.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Export.Factories;
    using Spark.Client.Sdk.Extensions;

    [ResourceType("videoinput")]
    internal class VideoInput : Input, IVideoInput
    {
        #region ctors
        public VideoInput(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }
        #endregion ctors

        #region region interface
        /// <summary>
        /// Gets the <see cref="Resource">resource</see> name made for talking, if any.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (ParentDevice != null && !Name.StartsWith(string.Format("{0} -", ParentDevice.Name), StringComparison.InvariantCultureIgnoreCase))
                {
                    return string.Format("{0} - {1}", ParentDevice.Name, Name);
                }

                return base.DisplayName;
            }
        }

        /// <summary>
        /// Gets the <see cref="Spark.Client.Sdk.Export.IDevice">parent device</see>.
        /// </summary>
        public IDevice ParentDevice
        {
            get { return Parent as Device; }
        }

        /// <summary>
        /// Gets the <see cref="Spark.Client.Sdk.Export.IVideoStream">video streams</see> 
        /// sorted by ascending <see cref="Resource.Id">id</see>.
        /// </summary>
        public IEnumerable<IVideoStream> VideoStreams
        {
            get { return GetResources<VideoStream>().OrderBy(r => r.Id); }
        }

        public IEnumerable<IVideoStream> FindVideoStreamsWithTag(VideoStreamTags tag)
        {
            return VideoStreams.Where(vs => vs.Tags.Contains(tag));
        }

        /// <summary>
        /// Selects the output <see cref="Spark.Client.Sdk.Export.IVideoStream">video stream</see> used by default.
        /// </summary>
        public IVideoStream SelectDefaultVideoStream()
        {
            return VideoStreams.FirstOrDefault();
        }

        /// <summary>
        /// Selects the output <see cref="Spark.Client.Sdk.Export.IVideoStream">video stream</see> having the lowest picture quality for this input.
        /// </summary>
        /// <param name="livePrivilegeAcquired">Uses only streams with LivePrivilegeAcquired.</param>
        /// <param name="excludeTags">Excludes the <see cref="Spark.Client.Sdk.Export.IVideoStream">video streams</see> having any of the tags.</param>
        /// <returns>The output <see cref="Spark.Client.Sdk.Export.IVideoStream">video stream</see> having the lowest resolution.
        /// Null if VideoStreams is empty.
        /// </returns>
        public IVideoStream SelectLowestQualityVideoStream(bool livePrivilegeAcquired = false, IEnumerable<VideoStreamTags> excludeTags = null)
        {
            var videoStreams = VideoStreams;
            var videoStreamsCount = videoStreams.Count();
            if (videoStreamsCount == 0)
            {
                return null;
            }
            else if (videoStreamsCount == 1)
            {
                return videoStreams.FirstOrDefault();
            }
            else
            {
                var filteredVideoStreams = videoStreams.Where(videoStream =>
                {
                    if (videoStream.Enabled)
                    {
                        if (!livePrivilegeAcquired || (livePrivilegeAcquired && videoStream.IsLivePrivilegeAcquired))
                        {
                            if (excludeTags == null || (excludeTags != null && excludeTags.Intersect(videoStream.Tags).None()))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                });

                var videoStreamResolution = filteredVideoStreams
                    .Select(videoStream =>
                    {
                        var resolution = uint.MaxValue;
                        try
                        {
                            resolution = videoStream.Resolution.Width * videoStream.Resolution.Height;
                            if (resolution == 0)
                            {
                                resolution = uint.MaxValue;  // We don't want to have 0 as a minimum => force to max
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return new { videoStream, resolution = resolution };
                    })
                .OrderBy(res => res.resolution)
                .Where(res => res.resolution != uint.MaxValue)
                .FirstOrDefault();

                if (videoStreamResolution != null)
                {
                    return videoStreamResolution.videoStream;
                }

                // no resolution found, try to order by tags, as fallback mechanism
                var videoStreamTagsSum = filteredVideoStreams
                    .Select(videoStream =>
                    {
                        var tagsSum = uint.MaxValue;
                        try
                        {
                            tagsSum = (uint)videoStream.Tags.Sum(t => (int)t);
                            if (tagsSum == 0)
                            {
                                tagsSum = uint.MaxValue;  // We don't want to have 0 as a minimum => force to max
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return new { videoStream, tagsSum };
                    })
                    .OrderBy(res => res.tagsSum)
                    .Where(res => res.tagsSum != uint.MaxValue)
                    .FirstOrDefault();

                if (videoStreamTagsSum != null)
                {
                    return videoStreamTagsSum.videoStream;
                }

                return SelectDefaultVideoStream();
            }
        }

        /// <summary>
        /// Selects the output <see cref="Spark.Client.Sdk.Export.IVideoStream">video stream</see> having the hihest picture quality for this input.
        /// </summary>
        /// <param name="livePrivilegeAcquired">Uses only streams with LivePrivilegeAcquired.</param>
        /// <param name="excludeTags">Excludes the <see cref="Spark.Client.Sdk.Export.IVideoStream">video streams</see> having any of the tags.</param>
        /// <returns>The output <see cref="Spark.Client.Sdk.Export.IVideoStream">video stream</see> having the highest resolution.
        /// Null if VideoStreams is empty.
        /// </returns>
        public IVideoStream SelectHighestQualityVideoStream(bool livePrivilegeAcquired =false, IEnumerable<VideoStreamTags> excludeTags = null)
        {
            var videoStreams = VideoStreams;
            var videoStreamsCount = videoStreams.Count();
            if (videoStreamsCount == 0)
            {
                return null;
            }
            else if (videoStreamsCount == 1)
            {
                return videoStreams.FirstOrDefault();
            }
            else
            {
                var filteredVideoStreams = videoStreams.Where(videoStream =>
                    {
                        if (videoStream.Enabled)
                        {
                            if (!livePrivilegeAcquired || (livePrivilegeAcquired && videoStream.IsLivePrivilegeAcquired))
                            {
                                if (excludeTags == null || (excludeTags != null && excludeTags.Intersect(videoStream.Tags).None()))
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    });

                var videoStreamResolution = filteredVideoStreams
                    .Select(videoStream =>
                    {
                        var resolution = 0u;
                        try
                        {
                            resolution = videoStream.Resolution.Width * videoStream.Resolution.Height;
                            if (resolution == 0)
                            {
                                resolution = 0;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return new { videoStream, resolution = resolution };
                    })
                .OrderByDescending(res => res.resolution)
                .Where(res => res.resolution != 0)
                .FirstOrDefault();

                if (videoStreamResolution != null)
                {
                    return videoStreamResolution.videoStream;
                }

                // no resolution found, try to order by tags, as fallback mechanism
                var videoStreamTagsSum = filteredVideoStreams
                    .Select(videoStream =>
                    {
                        var tagsSum = 0u;
                        try
                        {
                            tagsSum = (uint)videoStream.Tags.Sum(t => (int)t);
                            if (tagsSum == 0)
                            {
                                tagsSum = 0;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return new { videoStream, tagsSum };
                    })
                    .OrderByDescending(res => res.tagsSum)
                    .Where(res => res.tagsSum != 0)
                    .FirstOrDefault();

                if (videoStreamTagsSum != null)
                {
                    return videoStreamTagsSum.videoStream;
                }

                return SelectDefaultVideoStream();
            }
        }

        public IEnumerable<IRecordedStream> RecordedStreams
        {
            get
            {
                return client.GetInnerRecordedStreamsFor(VideoStreams.Select(vs => vs.Uid));
            }
        }

        /// <summary>
        /// Gets the <see cref="Spark.Client.Sdk.Export.IAnalyticsStreamOnEdge">analytics streams on edge</see> 
        /// sorted by ascending <see cref="Resource.Id">id</see>.
        /// </summary>
        public IEnumerable<IAnalyticsStreamOnEdge> AnalyticsStreamsOnEdge
        {
            get { return GetResources<AnalyticsStreamOnEdge>().OrderBy(r => r.Id); }
        }

        /// <summary>
        /// Gets the <see cref="Spark.Client.Sdk.Export.IAnalyticsStreamPerimeter">analytics streams on perimeter</see> 
        /// of all <see cref="Spark.Client.Sdk.Export.IVideoStream">video streams</see>.
        /// </summary>
        public IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamsPerimeter
        {
            get { return VideoStreams.SelectMany(vs => vs.AnalyticsStreamPerimeters); }
        }

        /// <summary>
        /// Gets the <see cref="Spark.Client.Sdk.Export.IAnalyticsStream">analytics streams on edges and on perimeters</see>.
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
        #endregion region interface

        #region methods
        /// <summary>
        /// Adds a <see cref="Spark.Client.Sdk.Export.IVideoStream">video stream</see> to 
        /// the collection obtained through <see cref="VideoStreams">List</see>.
        /// </summary>
        public IVideoStream CreateVideoStream()
        {
            return CreateResource<VideoStream>(null);
        }

        public bool HasPtzControllers { get { return PtzControllers.Any(); } }
        public IEnumerable<IPtzController> PtzControllers { get { return client.GetInnerPtzControllersForVideoInput(Uid); } }
        public IPtzController SelectDefaultPtzController() { return PtzControllers.FirstOrDefault(); }
        #endregion methods
    }
}
