using Spark.Cameras.MediaSources;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.Media;
using System;
using System.IO;
using System.Linq;

namespace Spark.Cameras
{
    /// <summary>
    /// Internal implentation of ILiveCamera.
    /// </summary>
    internal class InternalLiveCamera
    {
        /// <summary>
        /// A reference to the AbstractCamera of which this instance is an implementation of.
        /// </summary>
        internal readonly AbstractCamera abstractCamera;

        /// <summary>
        /// A base media source resolver.
        /// </summary>
        internal readonly IBaseMediaSourceResolver resolver;

        /// <summary>
        /// A camera.
        /// </summary>
        internal IDevice camera;

        /// <summary>
        /// A media sources manager.
        /// </summary>
        internal readonly IMediaSourcesManager manager;

        /// <summary>
        /// Initializes a new instance of InternalLiveCamera.
        /// </summary>
        /// <param name="abstractCamera">A reference to the AbstractCamera of which this instance is an implementation of.</param>
        /// <param name="resolver">A base media source resolver. To get the right IBaseMediaSource instance for current playback.</param>
        /// <param name="camera">A camera. To determine the current encoder type.</param>
        /// <param name="manager">A media sources manager. To change the current playback state.</param>
        public InternalLiveCamera(AbstractCamera abstractCamera, IBaseMediaSourceResolver resolver, IDevice camera, IMediaSourcesManager manager)
        {
            this.abstractCamera = abstractCamera;
            this.resolver = resolver;
            this.camera = camera;
            this.manager = manager;
        }

        /// <summary>
        /// Resolves the base media source assotiated with the specified <see cref="MediaSourceEncoder"/>.
        /// </summary>
        /// <param name="encoderUid">The encoder unique identifier.</param>
        /// <param name="resolveForDownload">specifies if this base media source is resolved for a download</param>
        public void ResolveBaseMediaSource(Guid encoderUid, bool resolveForDownload = false)
        {
            EnsureEncoderType(encoderUid);

            IStream foundEncoder = FindEncoder(encoderUid);

            abstractCamera.PreviousEncoder = abstractCamera.CurrentEncoder;
            abstractCamera.CurrentEncoder = foundEncoder;

            if (resolveForDownload)
            {
                abstractCamera.baseMediaSource = resolver.Resolve(Guid.NewGuid(), new AcquisitionParameters());

            }
            else
            {
                abstractCamera.baseMediaSource = resolver.Resolve(foundEncoder.Uid, new AcquisitionParameters());
            }

            Stop();
        }

        /// <summary>
        /// Plays the current MediaSourceEncoder.
        /// </summary>
        public void Play()
        {
            if (this.abstractCamera.IsInDownload)
            {
                this.abstractCamera.baseMediaSource.Play();
            }
            else
            {
                this.manager.Play(this.abstractCamera);
                this.SubscribeForAutoPlay();
            }
        }

        /// <summary>
        /// Plays the specified MediaSourceEncoder
        /// </summary>
        /// <param name="encoderUid">Id of the MediaSourceEncoder to be played</param>
        public void Play(Guid encoderUid)
        {
            this.EnsureEncoderType(encoderUid);

            if (this.abstractCamera.CurrentEncoder == null || (this.abstractCamera.CurrentEncoder != null && this.abstractCamera.CurrentEncoder.Uid != encoderUid))
            {
                IStream newEncoder = FindEncoder(encoderUid);
                IBaseMediaSource newBaseMediaSource = resolver.Resolve(newEncoder.Uid, new AcquisitionParameters());

                Action<bool> StopAndReleaseBaseMediaSource = (waitForStop) =>
                {
                    this.abstractCamera.DetachBaseMediaSourceEvents();
                    try
                    {
                        if (waitForStop)
                        {
                            this.WaitForStop();
                        }
                        else
                        {
                            this.Stop();
                        }
                    }
                    catch (Exception)
                    { }
                    try
                    {
                        if (this.IsSubscribedForAutoPlay)
                        {
                            this.UnsubscribeForAutoPlay();
                        }
                    }
                    catch (Exception)
                    { }
                    this.abstractCamera.ReleaseBaseMediaSource();
                };

                Action ResolveAndPlayCamera = () =>
                {
                    this.abstractCamera.PreviousEncoder = this.abstractCamera.CurrentEncoder;
                    this.abstractCamera.CurrentEncoder = newEncoder;
                    this.abstractCamera.baseMediaSource = newBaseMediaSource;
                    this.abstractCamera.AttachBaseMediaSourceEvents();

                    this.Play();
                    this.SubscribeForAutoPlay();
                };

                if (this.abstractCamera.baseMediaSource != null)
                {
                    if (newBaseMediaSource != null && newBaseMediaSource.IsStopping)
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            StopAndReleaseBaseMediaSource(true);

                            try
                            {
                                ResolveAndPlayCamera();
                            }
                            catch (Exception exc)
                            {
                                InternalLiveCamera.log.Error(exc.Message, exc);
                            }
                        });
                    }
                    else
                    {
                        StopAndReleaseBaseMediaSource(false);

                        ResolveAndPlayCamera();
                    }
                }
                else
                {
                    ResolveAndPlayCamera();
                }
            }
            else
            {
                // Camera's current state is OK to Play, so forward the call to the BaseMediaSource anyway using the internal playback state 
                this.Play();
                this.SubscribeForAutoPlay();
            }
        }

        /// <summary>
        /// Pauses the current MediaSourceEncoder.
        /// </summary>
        public void Pause()
        {
            if (this.abstractCamera.IsInDownload)
            {
                this.abstractCamera.baseMediaSource.Pause();
            }
            else
            {
                this.manager.Pause(this.abstractCamera);
            }
        }

        /// <summary>
        /// Stops the current MediaSourceEncoder.
        /// </summary>
        public void Stop()
        {
            if (this.abstractCamera.IsInDownload)
            {
                this.abstractCamera.baseMediaSource.Stop();
            }
            else
            {
                this.manager.Stop(this.abstractCamera);
            }
        }

        /// <summary>
        /// Stops the current MediaSourceEncoder and wait for it to finish if any operation is pending.
        /// </summary>
        public void WaitForStop()
        {
            if (this.abstractCamera.IsInDownload)
            {
                this.abstractCamera.baseMediaSource.WaitForStop();
            }
            else
            {
                this.manager.WaitForStop(this.abstractCamera);
            }
        }

        /// <summary>
        /// Downloads the current MediaSourceEncoder.
        /// </summary>
        public void Download()
        {
            if (this.abstractCamera.IsInDownload)
            {
                this.abstractCamera.baseMediaSource.Download();
            }
        }

        /// <summary>
        /// Downloads the current MediaSourceEncoder.
        /// </summary>
        /// <param name="parameters">The visualization controls associated with this camera.</param>
        public void Download(DownloadParameters parameters)
        {
            this.abstractCamera.baseMediaSource.Download(parameters);
        }

        /// <summary>
        /// Downloads the specified MediaSourceEncoder.
        /// </summary>
        /// <param name="encoderUid">Id of the MediaSourceEncoder to be downloaded</param>
        /// <param name="parameters">The visualization controls associated with this camera.</param>
        public void Download(Guid encoderUid, DownloadParameters parameters)
        {
            this.EnsureEncoderType(encoderUid);

            if (this.abstractCamera.CurrentEncoder == null || this.abstractCamera.CurrentEncoder.Uid != encoderUid)
            {
                if (this.abstractCamera.baseMediaSource != null)
                {
                    var currentStopReason = this.abstractCamera.baseMediaSource.Status;
                    this.abstractCamera.DetachBaseMediaSourceEvents();
                    this.Stop();
                    try
                    {
                        if (this.IsSubscribedForAutoPlay)
                        {
                            this.UnsubscribeForAutoPlay();
                        }
                    }
                    catch (Exception)
                    { }
                    this.abstractCamera.ReleaseBaseMediaSource();
                }

                ResolveBaseMediaSource(encoderUid, true);

                this.abstractCamera.AttachBaseMediaSourceEvents();
                this.abstractCamera.baseMediaSource.Download(parameters);
            }
            else
            {
                this.Download(parameters);
            }
        }

        /// <summary>
        /// Stops the current MediaSourceEncoder download.
        /// </summary>
        public void StopDownload()
        {
            if (this.abstractCamera.IsInDownload)
            {
                this.abstractCamera.baseMediaSource.StopDownload();
            }
        }

        /// <summary>
        /// Stops the current MediaSourceEncoder download and wait for it to finish if any operation is pending.
        /// </summary>
        public void WaitForStopDownload()
        {
            if (this.abstractCamera.IsInDownload)
            {
                this.abstractCamera.baseMediaSource.WaitForStopDownload();
            }
        }

        /// <summary>
        /// Subscribes the camera for later auto playing.
        /// </summary>
        public void SubscribeForAutoPlay()
        {
            this.manager.SubscribeForAutoPlay(this.abstractCamera);
        }

        /// <summary>
        /// Unsubscribes the camera from later auto playing.
        /// </summary>
        public void UnsubscribeForAutoPlay()
        {
            this.manager.UnsubscribeForAutoPlay(this.abstractCamera);
        }

        /// <summary>
        /// Indicates whether camera is subscribed to be auto played.
        /// </summary>
        public bool IsSubscribedForAutoPlay
        {
            get
            {
                return this.manager.IsSubscribedForAutoPlay(this.abstractCamera);
            }
        }

        /// <summary>
        /// Gets a snapshot for given encoder
        /// </summary>
        /// <param name="encoderUid">Encoder identifier for the stamped image</param>
        public virtual Stream GetLiveSnapshot(Guid encoderUid)
        {
            return null;
        }

        /// <summary>
        /// Checks that the supplied media source encoder unique identifier corresponds to a media source encoder of type VideoStream.
        /// </summary>
        /// <param name="encoderUid">The encoder unique identifier.</param>
        /// <exception cref="ArgumentException">Appends when the supplied media source encoder unique identifier is not a VideoStream.</exception>
        private void EnsureEncoderType(Guid encoderUid)
        {
            if (this.camera.VideoInputs.SelectMany(vi => vi.VideoStreams).Any(vs => vs.Uid == encoderUid) == false)
            {
                throw new ArgumentException(string.Format(Strings.MediaSourceEncoderTypeIsNotLive, encoderUid));
            }
        }

        /// <summary>
        /// Finds the encoder reckognize by its unique identifier else return the first one.
        /// </summary>
        /// <param name="encoderUid">The encoder unique identifier.</param>
        /// <returns>The encoder related to the supplied unique identifier or the first one in the camera encoders collection.</returns>
        private IStream FindEncoder(Guid encoderUid)
        {
            var foundEncoder = this.camera.VideoInputs.SelectMany(vi => vi.VideoStreams).FirstOrDefault();
            var requestedEncoder = this.camera.VideoInputs.SelectMany(vi => vi.VideoStreams).FirstOrDefault(e => e.Uid == encoderUid);

            if (requestedEncoder != null)
            {
                foundEncoder = requestedEncoder;
            }
            else
            {
                InternalLiveCamera.log.Warn(string.Format(Strings.EncoderTypeNotSupported, encoderUid, this.camera.Name, foundEncoder));
            }

            return foundEncoder;
        }

        /// <summary>
        /// A log4net log instance.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(InternalLiveCamera));
    }
}
