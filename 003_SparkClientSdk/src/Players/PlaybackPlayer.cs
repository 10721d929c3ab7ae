/*
 * Wraps a recorded-stream media source as a player that can play, step one frame at a time and
 * seek to a timestamp. ResolveBaseMediaSource builds acquisition parameters from
 * PlaybackPlayerParameters and the main recorded stream, then asks the resolver for a transient
 * media source, which it stores in baseMediaSource. Play, the frame calls and the performance
 * reset forward to that source and do nothing while it is null.
 * RefreshOnCanExecutePlayerOperations recomputes four capability flags from the source's state,
 * and each flag's setter raises its own change event. Extra video or analytics streams are checked
 * before they are attached to the same media source, and audio streams are rejected.
 */
namespace Spark.Client.Sdk.Players
{
    using System;
    using System.Linq;

    using Spark.Client.Sdk.Extensions;
    using Spark.Interop.MediaData;
    using Spark.Media;

    internal abstract class PlaybackPlayer : AbstractPlayer, IPlaybackPlayer
    {
        /// <summary>
        /// The four capability flags start false and are only changed through their protected
        /// setters, so every change goes through the matching Fire method.
        /// </summary>
        private bool canPlay;
        private bool canGetPreviousFrame;
        private bool canGetNextFrame;
        private bool canGetFrame;

        protected PlaybackPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
            this.canPlay = false;
            this.canGetPreviousFrame = false;
            this.canGetNextFrame = false;
            this.canGetFrame = false;
        }

        /// <summary>
        /// Explicit interface member that narrows the inherited SourceStream; the `as` cast yields
        /// null when the current source stream is not an IRecordedStream.
        /// </summary>
        IRecordedStream IPlaybackPlayer.SourceStream
        {
            get
            {
                return this.SourceStream as IRecordedStream;
            }
        }

        public bool CanPlay
        {
            get
            {
                return this.canPlay;
            }

            protected set
            {
                // Assigning the current value raises nothing, so a refresh can assign every flag
                // each time and subscribers only hear about real transitions. The event args carry
                // both the old and the new value.
                if (this.canPlay != value)
                {
                    var old = this.canPlay;
                    this.canPlay = value;
                    this.FireOnCanPlayChanged(new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        public void Play(float scale = 1F)
        {
            // The null-conditional call makes this a silent no-op before a media source has been
            // resolved.
            this.baseMediaSource?.Play(scale);
        }

        public void Play(DateTime? startTime = null, float scale = 1F)
        {
            // Passes null as the second argument, the slot ThumbnailsPlayer.Start fills with its
            // stop time, so this call sets no stop time.
            this.baseMediaSource?.Play(startTime, null, scale);
        }

        public bool CanGetPreviousFrame
        {
            get
            {
                return this.canGetPreviousFrame;
            }

            protected set
            {
                if (this.canGetPreviousFrame != value)
                {
                    var old = this.canGetPreviousFrame;
                    this.canGetPreviousFrame = value;
                    this.FireOnCanGetPreviousFrameChanged(new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        public void GetPreviousFrame()
        {
            this.baseMediaSource?.GetPreviousFrame();
        }

        public bool CanGetNextFrame
        {
            get
            {
                return this.canGetNextFrame;
            }

            protected set
            {
                if (this.canGetNextFrame != value)
                {
                    var old = this.canGetNextFrame;
                    this.canGetNextFrame = value;
                    this.FireOnCanGetNextFrameChanged(new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        public void GetNextFrame()
        {
            this.baseMediaSource?.GetNextFrame();
        }

        public bool CanGetFrame
        {
            get
            {
                return this.canGetFrame;
            }

            protected set
            {
                if (this.canGetFrame != value)
                {
                    var old = this.canGetFrame;
                    this.canGetFrame = value;
                    this.FireOnCanGetFrameChanged(new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        public void GetFrame(DateTime timestamp)
        {
            this.baseMediaSource?.GetFrame(timestamp);
        }

        /// <summary>
        /// Checks run in a fixed order: null stream, uninitialized player, stream not recorded,
        /// recorded stream with no source video, and duplicate. The first check that fails throws,
        /// and nothing is attached.
        /// </summary>
        public override void AddVideoStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(
                    "stream",
                    "Stream parameter cannot be null.");
            }

            if (this.baseMediaSource == null)
            {
                throw new InvalidOperationException("Cannot add stream on a not initialized player.");
            }

            if (!(stream is IRecordedStream))
            {
                throw new ArgumentException(
                    "The stream parameter is not a recorded stream.",
                    "stream");
            }

            if (((IRecordedStream)stream).SourceVideoStreams.None())
            {
                throw new ArgumentException(
                    "The stream parameter is a recorded stream but its source is not a video stream.",
                    "stream");
            }

            // FirstOrDefault returns Guid.Empty when no additional video stream has this Uid, so
            // any other result means the stream is already attached.
            if (this.AdditionalVideoStreams.FirstOrDefault(uid => uid == stream.Uid) != Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        "Stream {0} ({1}) already present on this player.",
                        stream.DisplayName,
                        stream.Uid),
                    "stream");
            }

            // The stream is registered under its own Uid, with media source parameters built by
            // the same helper used for the main stream.
            this.baseMediaSource.AddVideoMediaSource(
                ((IRecordedStream)stream).Uid,
                this.CreateMediaSourceParameters((IRecordedStream)stream),
                presenterParameters);
        }

        /// <summary>
        /// Runs the same checks as AddVideoStream, but requires source analytics streams, and
        /// attaches the stream as a metadata media source.
        /// </summary>
        public override void AddAnalyticsStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(
                    "stream",
                    "Stream parameter cannot be null.");
            }

            if (this.baseMediaSource == null)
            {
                throw new InvalidOperationException("Cannot add stream on a not initialized player.");
            }

            if (!(stream is IRecordedStream))
            {
                throw new ArgumentException(
                    "The stream parameter is not a recorded stream.",
                    "stream");
            }

            if (((IRecordedStream)stream).SourceAnalyticsStreams.None())
            {
                throw new ArgumentException(
                    "The stream parameter is a recorded stream but its source is not an analytics stream.",
                    "stream");
            }

            // A non-empty result means this Uid is already among the additional analytics streams.
            if (this.AdditionalAnalyticsStreams.FirstOrDefault(uid => uid == stream.Uid) != Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        "Stream {0} ({1}) already present on this player.",
                        stream.DisplayName,
                        stream.Uid),
                    "stream");
            }

            this.baseMediaSource.AddMetadataMediaSource(
                ((IRecordedStream)stream).Uid,
                this.CreateMediaSourceParameters((IRecordedStream)stream),
                presenterParameters);
        }

        /// <summary>
        /// Audio streams are not supported by this player; the exception carries no message.
        /// </summary>
        public override void AddAudioStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException();
        }

        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPlayChanged;

        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanGetPreviousFrameChanged;

        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanGetNextFrameChanged;

        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanGetFrameChanged;

        private void FireOnCanPlayChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            // The delegate is read once into a local, so the null check and the invoke use the
            // same subscriber list.
            var eh = this.OnCanPlayChanged;
            eh?.Invoke(this, e);
        }

        private void FireOnCanGetPreviousFrameChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            var eh = this.OnCanGetPreviousFrameChanged;
            eh?.Invoke(this, e);
        }

        private void FireOnCanGetNextFrameChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            var eh = this.OnCanGetNextFrameChanged;
            eh?.Invoke(this, e);
        }

        private void FireOnCanGetFrameChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            var eh = this.OnCanGetFrameChanged;
            eh?.Invoke(this, e);
        }

        /// <summary>
        /// The acquisition parameters are built first, so wrong parameter types or a non-recorded
        /// main stream throw before the resolver is asked for anything.
        /// </summary>
        protected override void ResolveBaseMediaSource(PlayerParameters parameters, IStream mainSourceStream)
        {
            var acquisitionParameters = this.CreateAcquisitionParameters(parameters, mainSourceStream);
            this.baseMediaSource = this.resolver.ResolveTransient(
                mainSourceStream.Uid,
                acquisitionParameters);
        }

        /// <summary>
        /// Both arguments must have the more specific runtime types, or an ArgumentException names
        /// the offending parameter. Pixel format (Bgr24) and codec library (Automatic) are fixed;
        /// GPU decoding, presenter use, hardware rendering and presenter parameters come from the
        /// caller.
        /// </summary>
        protected override AcquisitionParameters CreateAcquisitionParameters(PlayerParameters parameters, IStream mainSourceStream)
        {
            var playbackPlayerParameters = parameters as PlaybackPlayerParameters;
            if (playbackPlayerParameters == null)
            {
                throw new ArgumentException(
                    "Player parameters are not PlaybackPlayerParameters.",
                    "parameters");
            }

            var recordedStream = mainSourceStream as IRecordedStream;
            if (recordedStream == null)
            {
                throw new ArgumentException(
                    "Main source stream is not a recorded stream.",
                    "mainSourceStream");
            }

            var acquisitionParameters = new AcquisitionParameters
                                        {
                                            MainMediaSourceParameters =
                                                        this
                                                        .CreateMediaSourceParameters(
                                                            recordedStream),
                                            DecodedFramePixelFormat =
                                                        System.Windows.Media.
                                                        PixelFormats.
                                                        Bgr24,
                                            DecodingLibrary =
                                                        CodecsLibrary.
                                                        Automatic,
                                            GpuDecoding =
                                                        playbackPlayerParameters
                                                        .GpuDecoding,
                                            UseMediaFramePresenter =
                                                        playbackPlayerParameters
                                                        .UseMediaFramePresenter,
                                            HardwareRenderingEnabled =
                                                        playbackPlayerParameters
                                                        .UseHardwareRendering,
                                            MainStreamPresenterParameters =
                                                        playbackPlayerParameters
                                                        .MediaFramePresenterParameters
                                        };

            // The main source's parameters are also listed by kind: under video if the recorded
            // stream has any source video streams, otherwise under metadata if it has analytics
            // sources. A recorded stream with neither is added to neither list.
            if (recordedStream.SourceVideoStreams.Any())
            {
                acquisitionParameters.VideoMediaSourcesParameters.Add(
                    acquisitionParameters.MainMediaSourceParameters);
            }
            else if (recordedStream.SourceAnalyticsStreams.Any())
            {
                acquisitionParameters.MetadataMediaSourcesParameters.Add(
                    acquisitionParameters.MainMediaSourceParameters);
            }

            return acquisitionParameters;
        }

        public void ResetPlaybackCriticalPerformances()
        {
            this.baseMediaSource?.ResetPlaybackCriticalPerformances();
        }

        /// <summary>
        /// The base refresh runs first, then the playback flags are derived. Without a media
        /// source, all four flags are forced to false.
        /// </summary>
        protected override void RefreshOnCanExecutePlayerOperations()
        {
            base.RefreshOnCanExecutePlayerOperations();
            if (this.baseMediaSource == null)
            {
                this.CanPlay = false;
                this.CanGetPreviousFrame = false;
                this.CanGetNextFrame = false;
                this.CanGetFrame = false;
                return;
            }

            // For example, while the source is still starting or the player is stopping, CanPlay
            // is false; once neither holds, it becomes true.
            this.CanPlay = !this.baseMediaSource.IsStarting && !this.IsStopping;
            // Stepping backward or forward one frame is offered only while the source is paused.
            this.CanGetPreviousFrame = this.baseMediaSource.IsPaused;
            this.CanGetNextFrame = this.baseMediaSource.IsPaused;
            // Reads CanPlay after its setter above has run, so seeking to a frame follows the
            // value just computed.
            this.CanGetFrame = this.CanPlay;
        }
    }
}
