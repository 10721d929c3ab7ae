using System;
using System.IO;
using System.Linq;
using Spark.Cameras.MediaSources;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Cameras
{
    /// <summary>
    /// Live camera realization.
    /// </summary>
    public class LiveCamera : AbstractCamera, ILiveCamera
    {
        /// <summary>
        /// <see cref="InternalLiveCamera"/> instance.
        /// </summary>
        private readonly InternalLiveCamera internalCamera;

        /// <summary>
        /// Disposed flag.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="camera"><see cref="IDevice"/> instance.</param>
        /// <param name="resolver"><see cref="IBaseMediaSource"/> instance.</param>
        /// <param name="manager"><see cref="IMediaSourcesManager"/> instance.</param>
        public LiveCamera(IDevice camera,
            IBaseMediaSourceResolver resolver,
            IMediaSourcesManager manager,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory)
            : base(camera, resolver, manager, firmwareUpgradeProcessFactory
                , networkParametersChangeProcessFactory, rebootProcessFactory)
        {
            internalCamera = new InternalLiveCamera(this, resolver, camera, manager);
            disposed = false;
        }

        /// <summary>
        /// Initializes the camera.
        /// </summary>
        /// <param name="tag"><see cref="VideoStreamTags"/> specifying what stream to select.</param>
        public override void Initialize(VideoStreamTags tag)
        {
            var input0 = Camera.VideoInputs.FirstOrDefault();
            if (input0 != null)
            {
                var encoder = input0.VideoStreams.FirstOrDefault(vs => vs.Tags.Contains(tag));
                if (encoder == null)
                {
                    encoder = input0.VideoStreams.FirstOrDefault();
                }

                if (encoder != null)
                {
                    ResolveBaseMediaSource(encoder.Uid);
                    AttachBaseMediaSourceEvents();
                }
            }
            else
            {
                Initialize();
            }
        }

        /// <summary>
        /// Indicates whether the underlying device supports vitual PTZ.
        /// </summary>
        public override bool IsVirtualPtzSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the underlying device has archive.
        /// </summary>
        public override bool HasArchive
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the underlying device supports manual recordings.
        /// </summary>
        public override bool IsManualRecordingSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Starts live media data.
        /// </summary>
        public override void Play()
        {
            internalCamera.Play();
        }

        /// <summary>
        /// Starts live media data on the specified <see cref="Guid"/> encoder.
        /// 
        /// <remarks>
        /// This method should be used only for multi encoder media sources.
        /// </remarks>
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to play.</param>
        public void Play(Guid encoderUid)
        {
            internalCamera.Play(encoderUid);
        }

        /// <summary>
        /// Stops live media data.
        /// </summary>
        public override void Stop()
        {
            internalCamera.Stop();
        }

        /// <summary>
        /// Waits for live media data to stop.
        /// </summary>
        public override void WaitForStop()
        {
            internalCamera.WaitForStop();
        }

        /// <summary>
        /// Pauses live media data.
        /// </summary>
        public override void Pause()
        {
            internalCamera.Pause();
        }

        /// <summary>
        /// Starts downloading live media data.
        /// </summary>
        public override void Download()
        {
            internalCamera.Download();
        }

        /// <summary>
        /// Starts downloading live media data.
        /// </summary>
        public override void Download(DownloadParameters parameters)
        {
            internalCamera.Download(parameters);
        }

        /// <summary>
        /// Starts downloading live media data on the specified <see cref="Guid"/> encoder.
        /// 
        /// <remarks>
        /// This method should be used only for multi encoder media sources.
        /// </remarks>
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to download.</param>
        /// <param name="parameters"><see cref="DownloadParameters"/> to use.</param>
        public void Download(Guid encoderUid, DownloadParameters parameters)
        {
            internalCamera.Download(encoderUid, parameters);
        }

        /// <summary>
        /// Gets the live snapshot.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> of the encoder.</param>
        /// <returns>The live snapshot.</returns>
        public Stream GetLiveSnapshot(Guid encoderUid)
        {
            return internalCamera.GetLiveSnapshot(encoderUid);
        }

        /// <summary>
        /// Stops downloading live media data.
        /// </summary>
        public override void StopDownload()
        {
            internalCamera.StopDownload();
        }

        /// <summary>
        /// Waits for live media data to stop downloading.
        /// </summary>
        public override void WaitForStopDownload()
        {
            internalCamera.WaitForStopDownload();
        }

        /// <summary>
        /// Resolves the underlying <see cref="IBaseMediaSource"/>.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        internal override void ResolveBaseMediaSource(Guid encoderUid)
        {
            internalCamera.ResolveBaseMediaSource(encoderUid, false);
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing">Whether or not the method was called by <see cref="AbstractCamera.Dispose()"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (internalCamera.IsSubscribedForAutoPlay)
                    {
                        internalCamera.UnsubscribeForAutoPlay();
                    }
                }
                catch (Exception) { }

                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
