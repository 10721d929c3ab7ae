/*
 * Abstract player that downloads media from a resolved media source over an optional start/stop
 * time range and forbids any change to its set of streams. Start, Resume, StopExport,
 * WaitForStopExport and ResetDownloadCriticalPerformances forward to baseMediaSource through
 * null-conditional calls, so they do nothing until ResolveBaseMediaSource has stored a source.
 * CanStart is recomputed in RefreshOnCanExecutePlayerOperations from the resolved source and the
 * player's stopped state. Any change to CanStart raises OnCanStartChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    internal abstract class ExportPlayer : AbstractPlayer, IExportPlayer
    {
        /// <summary>
        /// Starts false, so CanStart reports false until a refresh finds a resolved source while
        /// the player is stopped.
        /// </summary>
        private bool canStart;
        protected ExportPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
            this.canStart = false;
        }

        #region IExportPlayer Members

        /// <summary>
        /// The as cast yields null instead of throwing when the source stream is not an
        /// IRecordedStream.
        /// </summary>
        IRecordedStream IExportPlayer.SourceStream
        {
            get { return this.SourceStream as IRecordedStream; }
        }

        /// <summary>
        /// Cast is lazy: a non-IRecordedStream element throws InvalidCastException only when the
        /// sequence is enumerated, not when the property is read.
        /// </summary>
        IEnumerable<IRecordedStream> IExportPlayer.AdditionalVideoStreams
        {
            get { return this.AdditionalVideoStreams.Cast<IRecordedStream>(); }
        }
        IEnumerable<IRecordedStream> IExportPlayer.AdditionalAnalyticsStreams
        {
            get { return this.AdditionalAnalyticsStreams.Cast<IRecordedStream>(); }
        }
        IEnumerable<IRecordedStream> IExportPlayer.AdditionalAudioStreams
        {
            get { return this.AdditionalAudioStreams.Cast<IRecordedStream>(); }
        }

        /// <summary>
        /// Null while no media source has been resolved.
        /// </summary>
        public DownloadParameters DownloadParameters
        {
            get { return this.baseMediaSource?.DownloadParameters; }
        }

        public bool CanStart
        {
            get { return this.canStart; }
            // The event fires only on a real change: false to true raises it with (false, true),
            // and setting true again raises nothing.
            protected set
            {
                if (this.canStart != value)
                {
                    bool oldValue = this.canStart;
                    this.canStart = value;
                    this.FireOnCanStartChanged(new CanExecutePlayerOperationsChangedEventArgs(oldValue, value));
                }
            }
        }
        /// <summary>
        /// The time bounds are nullable and are passed to the source unchanged; with no resolved
        /// source the call silently does nothing.
        /// </summary>
        public virtual void Start(DownloadParameters parameters, DateTime? startTime, DateTime? stopTime)
        {
            this.baseMediaSource?.Download(parameters, startTime, stopTime);
        }

        /// <summary>
        /// Uses the parameterless Download overload, so it does not reuse the parameters or times
        /// given to Start.
        /// </summary>
        public override void Resume()
        {
            this.baseMediaSource?.Download();
        }

        /// <summary>
        /// Every stream-altering or additional-stream query override in this class throws
        /// InvalidOperationException, so callers must not rely on these members for this player
        /// type.
        /// </summary>
        public override void EnableSourceStream(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot enable streams on an Export Player.");
        }

        public override void DisableSourceStream(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot disable streams on an Export  Player.");
        }

        public override void AddVideoStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on an Export  Player.");
        }
        public override void AddAnalyticsStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on an Export  Player.");
        }
        public override void AddAudioStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on an Export  Player.");
        }

        public override void RemoveStream(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot remove additional streams from an Export Player.");
        }

        public override MediaSourceStatus GetAdditionalStreamStatus(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot get additional stream status from an Export Player.");
        }
        public override bool IsAdditionalStreamOutOfSync(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot get additional stream out of sync status from an Export Player.");
        }
        public override TimeSpan GetAdditionalStreamOutOfSyncAvg(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot get additional stream out of sync average timespan from an Export Player.");
        }

        /// <summary>
        /// Both stop calls are no-ops when no source is resolved.
        /// </summary>
        public virtual void StopExport()
        {
            this.baseMediaSource?.StopDownload();
        }
        public virtual void WaitForStopExport()
        {
            this.baseMediaSource?.WaitForStopDownload();
        }
        #endregion

        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanStartChanged;
        /// <summary>
        /// Copies the delegate to a local so a handler removed between the null check and the call
        /// cannot cause a NullReferenceException.
        /// </summary>
        private void FireOnCanStartChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            var ev = OnCanStartChanged;
            if (ev != null)
            {
                ev(this, e);
            }
        }

        /// <summary>
        /// mainSourceStream must be non-null because its Uid is read. Uses ResolveTransient, while
        /// LivePlayer uses Resolve.
        /// </summary>
        protected override void ResolveBaseMediaSource(PlayerParameters parameters, IStream mainSourceStream)
        {
            AcquisitionParameters acquisitionParameters = this.CreateAcquisitionParameters(parameters, mainSourceStream);
            this.baseMediaSource = this.resolver.ResolveTransient(mainSourceStream.Uid, acquisitionParameters);
        }
        
        public void ResetDownloadCriticalPerformances()
        {
            this.baseMediaSource?.ResetDownloadCriticalPerformances();
        }

        /// <summary>
        /// The base refresh runs first. CanStart follows the player's own IsStopped, whereas
        /// LivePlayer reads IsStopped from the media source.
        /// </summary>
        protected override void RefreshOnCanExecutePlayerOperations()
        {
            base.RefreshOnCanExecutePlayerOperations();

            if (this.baseMediaSource == null)
            {
                this.CanStart = false;
                return;
            }
            this.CanStart = this.IsStopped;
        }
    }
}
