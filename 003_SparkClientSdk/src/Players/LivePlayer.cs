/*
 * Abstract player for live streams that hands playback commands and additional-stream enabling to
 * an injected ILivePlayersManager, passing itself so the manager acts on this player. Play, and
 * Resume through it, register the player for auto-play. Stop and WaitForStop unregister it, and
 * Dispose unregisters it and disables its additional streams. The media source is resolved with
 * acquisition parameters built from LivePlayerParameters. CanPlay tracks whether that source is
 * stopped and raises OnCanPlayChanged when it changes.
 */
using System;
using System.Windows.Media;

using Spark.Interop.MediaData;
using Spark.Media;


namespace Spark.Client.Sdk.Players
{
    internal abstract class LivePlayer : AbstractPlayer, ILivePlayer
    {
        /// <summary>
        /// Receives every playback and stream command together with this player as the argument.
        /// </summary>
        private readonly ILivePlayersManager livePlayerManager;
        private bool canPlay;
        /// <summary>
        /// Ensures the manager cleanup in Dispose runs once, although base.Dispose is called on
        /// every Dispose call.
        /// </summary>
        private bool disposed;

        protected LivePlayer(IBaseMediaSourceResolver resolver, ILivePlayersManager livePlayerManager)
            : base(resolver)
        {
            this.livePlayerManager = livePlayerManager;
            this.canPlay = false;
            this.disposed = false;
        }

        #region ILivePlayer Members

        ILiveStream ILivePlayer.SourceStream
        {
            get { return this.SourceStream as ILiveStream; }
        }

        public bool CanPlay
        {
            get { return this.canPlay; }
            // Raises OnCanPlayChanged only when the value actually changes.
            protected set
            {
                if (this.canPlay != value)
                {
                    bool oldValue = this.canPlay;
                    this.canPlay = value;
                    this.FireOnCanPlayChanged(new CanExecutePlayerOperationsChangedEventArgs(oldValue, value));
                }
            }
        }

        /// <summary>
        /// The manager starts playback first, then the player registers for auto-play. The
        /// registration is guarded, so repeated Play calls do not subscribe twice.
        /// </summary>
        public void Play()
        {
            this.livePlayerManager.Play(this);
            this.SubscribeForAutoPlay();
        }

        /// <summary>
        /// Unlike Stop, Pause leaves the auto-play subscription in place.
        /// </summary>
        public override void Pause()
        {
            this.livePlayerManager.Pause(this);
        }

        /// <summary>
        /// Identical to Play, so resuming also subscribes for auto-play.
        /// </summary>
        public override void Resume()
        {
            this.Play();
        }

        /// <summary>
        /// Unsubscribes only after the manager has stopped the player.
        /// </summary>
        public override void Stop()
        {
            this.livePlayerManager.Stop(this);
            this.UnsubscribeForAutoPlay();
        }

        public override void WaitForStop()
        {
            this.livePlayerManager.WaitForStop(this);
            this.UnsubscribeForAutoPlay();
        }

        public override void EnableSourceStream(Guid streamUid)
        {
            this.livePlayerManager.EnableAdditionalStream(this, streamUid);
        }
        public override void DisableSourceStream(Guid streamUid)
        {
            this.livePlayerManager.DisableAdditionalStream(this, streamUid);
        }

        /// <summary>
        /// The base class adds the stream first, then the manager enables it, so an added stream is
        /// active at once. The stream must be non-null because its Uid is read.
        /// </summary>
        public override void AddVideoStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            base.AddVideoStream(stream, presenterParameters);
            this.livePlayerManager.EnableAdditionalStream(this, stream.Uid);
        }
        public override void AddAnalyticsStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            base.AddAnalyticsStream(stream, presenterParameters);
            this.livePlayerManager.EnableAdditionalStream(this, stream.Uid);
        }
        public override void AddAudioStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            base.AddAudioStream(stream, presenterParameters);
            this.livePlayerManager.EnableAdditionalStream(this, stream.Uid);
        }

        #endregion

        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPlayChanged;
        private void FireOnCanPlayChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            var ev = OnCanPlayChanged;
            if (ev != null)
            {
                ev(this, e);
            }
        }

        /// <summary>
        /// A null argument also fails the as checks, so it produces ArgumentException rather than
        /// NullReferenceException.
        /// </summary>
        protected override AcquisitionParameters CreateAcquisitionParameters(PlayerParameters parameters, IStream mainSourceStream)
        {
            LivePlayerParameters playerParameters = parameters as LivePlayerParameters;
            if (playerParameters == null)
			{
				throw new ArgumentException("Player parameters are not LivePlayerParameters.", "parameters");
			}

            ILiveStream liveSourceStream = mainSourceStream as ILiveStream;
            if (liveSourceStream == null)
            {
				throw new ArgumentException("Main source stream is not a live stream.", "mainSourceStream");
            }

			// The pixel format (BGR24) and decoding library (native DXVA) are fixed. GPU decoding,
			// presenter use, hardware rendering and presenter parameters are copied from the
			// caller's parameters.
			AcquisitionParameters result = new AcquisitionParameters()
			{
				MainMediaSourceParameters = CreateMediaSourceParameters(liveSourceStream),
				DecodedFramePixelFormat = System.Windows.Media.PixelFormats.Bgr24,
				DecodingLibrary = CodecsLibrary.Native_DXVA,
				GpuDecoding = playerParameters.GpuDecoding,
				UseMediaFramePresenter = playerParameters.UseMediaFramePresenter,
				HardwareRenderingEnabled = playerParameters.UseHardwareRendering,
                MainStreamPresenterParameters = playerParameters.MediaFramePresenterParameters
			};
            // The main source parameters object is also added to the list for the first matching
            // stream kind. For example, an IVideoStream puts that same object into
            // VideoMediaSourcesParameters. A stream that matches none of the kinds is set only as
            // MainMediaSourceParameters.
            if (mainSourceStream is IVideoStream)
            {
                result.VideoMediaSourcesParameters.Add(result.MainMediaSourceParameters);
            }
            else if (mainSourceStream is IAnalyticsStream)
            {
                result.MetadataMediaSourcesParameters.Add(result.MainMediaSourceParameters);
            }
            else if (mainSourceStream is IAudioStream)
            {
                result.AudioMediaSourcesParameters.Add(result.MainMediaSourceParameters);
            }
			return result;
        }

        /// <summary>
        /// Uses Resolve, whereas ExportPlayer uses ResolveTransient.
        /// </summary>
        protected override void ResolveBaseMediaSource(PlayerParameters parameters, IStream mainSourceStream)
        {
            AcquisitionParameters acquisitionParameters = this.CreateAcquisitionParameters(parameters, mainSourceStream);
            this.baseMediaSource = this.resolver.Resolve(mainSourceStream.Uid, acquisitionParameters);
        }

        /// <summary>
        /// Checks the current subscription before subscribing, which keeps repeated calls
        /// idempotent.
        /// </summary>
        protected virtual void SubscribeForAutoPlay()
        {
            if (!this.livePlayerManager.IsSubscribedForAutoPlay(this))
            {
                this.livePlayerManager.SubscribeForAutoPlay(this);
            }
        }
        protected virtual void UnsubscribeForAutoPlay()
        {
            if (this.livePlayerManager.IsSubscribedForAutoPlay(this))
            {
                this.livePlayerManager.UnsubscribeForAutoPlay(this);
            }
        }

        public void ResetPlaybackCriticalPerformances()
        {
            this.baseMediaSource?.ResetPlaybackCriticalPerformances();
        }

        /// <summary>
        /// Without a resolved source CanPlay is false. Otherwise it is true exactly while the
        /// source reports IsStopped.
        /// </summary>
        protected override void RefreshOnCanExecutePlayerOperations()
        {
            base.RefreshOnCanExecutePlayerOperations();

            if (this.baseMediaSource == null)
            {
                this.CanPlay = false;
                return;
            }
            this.CanPlay = this.baseMediaSource.IsStopped;
        }
        /// <summary>
        /// Manager exceptions during cleanup are swallowed so that base.Dispose still runs. The
        /// disposed flag is set even when disposing is false, and in that case the manager is not
        /// contacted.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    try
                    {
                        this.UnsubscribeForAutoPlay();
                        this.livePlayerManager.DisableAdditionalStreams(this);
                    }
                    catch (Exception) { }
                }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
