/*
 * Chooses the video stream an archive camera starts from and exposes archive capabilities that
 * depend on the resolved base media source. Initialize(tag) looks only at the device's first video
 * input. Within it, a stream carrying the requested tag is preferred, and the input's first stream
 * is the fallback. The chosen stream's Uid resolves the base media source, and its events are
 * attached only after that. A device with no video input falls back to the parameterless
 * Initialize.
 */
using System;
using System.Linq;
using Spark.Client.Sdk;
using Spark.Cameras.MediaSources;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Media;
using Spark.Sdk.Cameras.Streams.Archive;

namespace Spark.Cameras
{
    public abstract partial class AbstractArchiveCamera : AbstractCamera
    {
        #region Public methods

        public AbstractArchiveCamera(
            IDevice camera, 
            IBaseMediaSourceResolver resolver, 
            IMediaSourcesManager manager,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory)
            : base(camera, resolver, manager, firmwareUpgradeProcessFactory, networkParametersChangeProcessFactory, rebootProcessFactory)
        { }

        public override void Initialize(VideoStreamTags tag)
        {
            IVideoInput videoInput = Camera.VideoInputs.FirstOrDefault();
            if (videoInput != null)
            {
                // For example, if the tag matches no stream, the first stream is used, so a tagged
                // lookup still yields a source whenever the input has any stream.
                IVideoStream videoStream = videoInput.VideoStreams.FirstOrDefault(vs => vs.Tags.Contains(tag)) ??
                                           videoInput.VideoStreams.FirstOrDefault();

                // An input with no streams leaves the camera without a resolved source and without
                // attached events.
                if (videoStream != null)
                {
                    ResolveBaseMediaSource(videoStream.Uid);
                    AttachBaseMediaSourceEvents();
                }
            }
            else
            {
                Initialize();
            }
        }
        #endregion
        
        #region Public properties
        
        /// <summary>
        /// Can only be assigned from inside this assembly.
        /// </summary>
        public Recording CurrentRecording { get; internal set; }

        public override bool HasArchive
        {
            get { return true; }
        }

        /// <summary>
        /// Reports false until a base media source has been resolved, then mirrors the source's own
        /// flag.
        /// </summary>
        public bool IsFrameStepByStepSupported
        {
            get { return baseMediaSource != null && baseMediaSource.IsFrameStepByStepSupported; }
        }

        public bool IsSeekToSingleFrameSupported
        {
            get { return baseMediaSource != null && baseMediaSource.IsSeekToSingleFrameSupported; }
        }
        #endregion
    }
}
