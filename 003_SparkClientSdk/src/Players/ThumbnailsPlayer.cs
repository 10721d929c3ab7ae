/*
 * Runs a recorded stream as a thumbnail sequence, started with optional start and stop times and
 * an interval, and exposes a single CanStart capability. Like the playback player, it resolves a
 * transient media source for the main stream and forwards Start to it, doing nothing while no
 * source exists. Every operation that enables, disables, adds, removes or queries additional
 * streams throws InvalidOperationException. RefreshOnCanExecutePlayerOperations recomputes
 * CanStart, and OnCanStartChanged is raised only when the value changes.
 */
namespace Spark.Client.Sdk.Players
{
    using System;

    using Spark.Interop.MediaData;
    using Spark.Media;

    internal abstract class ThumbnailsPlayer : AbstractPlayer, IThumbnailsPlayer
    {
        private bool canStart;

        protected ThumbnailsPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
            this.canStart = false;
        }

        /// <summary>
        /// Narrows the inherited SourceStream; yields null when it is not an IRecordedStream.
        /// </summary>
        IRecordedStream IThumbnailsPlayer.SourceStream
        {
            get
            {
                return this.SourceStream as IRecordedStream;
            }
        }

        public bool CanStart
        {
            get
            {
                return this.canStart;
            }

            protected set
            {
                // Equal assignments are ignored, so repeated refreshes raise the event only on
                // real transitions.
                if (this.canStart != value)
                {
                    var old = this.canStart;
                    this.canStart = value;
                    this.FireOnCanStartChanged(new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        /// <summary>
        /// Virtual so derived players can change how a sequence starts. The start time, stop time
        /// and interval are passed straight to the media source's Play.
        /// </summary>
        public virtual void Start(DateTime? startTime, DateTime? stopTime, uint interval)
        {
            this.baseMediaSource?.Play(startTime, stopTime, interval);
        }

        /// <summary>
        /// This player works only on its main stream, so the stream management and stream status
        /// members below all throw.
        /// </summary>
        public override void EnableSourceStream(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot enable streams on a Thumbnails Player.");
        }

        public override void DisableSourceStream(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot disable streams on a Thumbnails Player.");
        }

        public override void AddVideoStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on a Thumbnails Player.");
        }

        public override void AddAnalyticsStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on a Thumbnails Player.");
        }

        public override void AddAudioStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on a Thumbnails Player.");
        }

        public override void RemoveStream(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot remove additional streams from a Thumbnails Player.");
        }

        public override MediaSourceStatus GetAdditionalStreamStatus(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot get additional media source status from a Thumbnails Player.");
        }

        public override bool IsAdditionalStreamOutOfSync(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot get additional stream out of sync status from a Thumbnails Player.");
        }

        public override TimeSpan GetAdditionalStreamOutOfSyncAvg(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot get additional stream out of sync average timespan from a Thumbnails Player.");
        }

        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanStartChanged;

        private void FireOnCanStartChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            // Reads the delegate once so the null check and the invoke see the same subscribers.
            var eh = this.OnCanStartChanged;
            eh?.Invoke(this, e);
        }

        protected override void ResolveBaseMediaSource(PlayerParameters parameters, IStream mainSourceStream)
        {
            var acquisitionParameters = this.CreateAcquisitionParameters(parameters, mainSourceStream);
            // Acquisition parameters are built before resolving, so any exception from building
            // them leaves baseMediaSource unchanged.
            this.baseMediaSource = this.resolver.ResolveTransient(
                                        mainSourceStream.Uid,
                                        acquisitionParameters);
        }

        public void ResetPlaybackCriticalPerformances()
        {
            this.baseMediaSource?.ResetPlaybackCriticalPerformances();
        }

        protected override void RefreshOnCanExecutePlayerOperations()
        {
            base.RefreshOnCanExecutePlayerOperations();
            if (this.baseMediaSource == null)
            {
                this.CanStart = false;
                return;
            }

            // Starting is allowed only while the player reports it is stopped, so a running
            // sequence must stop before another Start is offered.
            this.CanStart = this.IsStopped;
        }
    }
}
