/*
 * Drives automatic playback and buffering for a recorded camera stream and keeps the
 * recorded-stream lists, players and analytics error state in step with the video input. The
 * auto-play and auto-buffering checks read and sometimes replace CurrentRecording and
 * CurrentBufferedRecording under currentRecordingsLock, then call Playback, Resume, GetFrame,
 * StartBuffering or StopAndStartBuffering. UI-bound progress and flag properties are changed
 * through the dispatcher, with a !disposed condition on most of those updates. The
 * bufferingRequestedStartTime field and the startBufferingAlreadySent flag link the check that
 * requests buffering to the check that reacts when buffering stops. Stream handling builds
 * AvailableStreams from the video input, filters it into Streams by tag and playback privilege,
 * and keeps both lists sorted by name.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.ServiceModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq.Expressions;
using Topics.Radical;
using Topics.Radical.Validation;
using Topics.Radical.Linq;
using Topics.Radical.ComponentModel;
using Topics.Radical.Windows.Presentation;
using Spark.Localization;
using Spark.Membership;
using Spark.Media;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Cameras;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Services;

namespace Spark.UserControls
{
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        #region Buffered Streams Playback

        /// <summary>
        /// Resumes a paused live recording once enough recorded time lies ahead of the play
        /// position. The lead needed is 6000 ms times PlayScale: at PlayScale 2 it is 12000 ms, so
        /// 15 s left before StopTimeUTC restarts playback, while 6 s left shows 100 * 6000 / 12000
        /// = 50 percent.
        /// </summary>
        private void CheckAndAutoStartPlayOfRecordingOnRecordingUpdate()
        {
            // The read lock is held for the whole check, so CurrentRecording cannot be replaced
            // between the range test and the Playback or Resume call.
            currentRecordingsLock.EnterReadLock();
            try
            {
                // Every condition must hold: a recording exists, playback paused because the
                // stream ended, the camera is still recording, play is forward, and the current
                // time lies inside the recording.
                if (CurrentRecording != null &&
                    IsPaused && IsPauseForEndOfStream &&
                    IsInRecording && PlayScale > 0f &&
                    CurrentRecording.IsDateTimeInRange(CurrentTimeUTC))
                {
                    var millisecondsToWaitBeforeAutoStartRecordingPlayback = 6000.0 * PlayScale;
                    var remainingMilliseconds = (CurrentRecording.StopTimeUTC - CurrentTimeUTC).TotalMilliseconds;
                    // Because PlayScale is positive at this point, the threshold is always
                    // positive and the percentage below never divides by zero.
                    if (millisecondsToWaitBeforeAutoStartRecordingPlayback > 0 && remainingMilliseconds > millisecondsToWaitBeforeAutoStartRecordingPlayback)
                    {
                        // The progress indicator goes to 100 just before playback restarts, and
                        // the update is skipped once the view model is disposed.
                        dispatcher.SafeAccess(
                            DispatcherPriority.Render,
                            () => PercentageBeforeAutoPlayStarting = 100,
                            () => !disposed);

                        // A scale that differs from lastPlayScale needs a new Playback call at
                        // that rate. With an unchanged scale, Resume continues from the paused
                        // position.
                        if (PlayScale != lastPlayScale)
                        {
                            Playback(PlayScale);
                        }
                        else
                        {
                            Resume();
                        }

                        // Once playback has restarted, the countdown indicator is cleared back to
                        // 0.
                        dispatcher.SafeAccessAsync(
                            DispatcherPriority.Render,
                            () => PercentageBeforeAutoPlayStarting = 0,
                            () => !disposed);
                    }
                    else
                    {
                        // There is not yet enough lead, so this shows remaining time as a share of
                        // the threshold.
                        dispatcher.SafeAccessAsync(
                            DispatcherPriority.Render,
                            () => PercentageBeforeAutoPlayStarting = (int)(100.0 * remainingMilliseconds / millisecondsToWaitBeforeAutoStartRecordingPlayback),
                            () => !disposed);
                    }
                }
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the configured buffering wait multiplied by the play scale, falling back to a
        /// multiplier of 1 when the scale is not positive, or 0 when there is no buffered
        /// recording. With a setting of 10 and PlayScale 0.5 this gives 5 seconds. Callers divide
        /// by this value only when it is above zero.
        /// </summary>
        private double GetSecondsToWaitBeforeStartBuffering()
        {
            currentRecordingsLock.EnterReadLock();
            try
            {
                if (CurrentBufferedRecording != null)
                {
                    var playScaleMultiplier = PlayScale > 0f ? PlayScale : 1.0;
                    return Spark.DAL.Properties.Settings.Default.BufferingSecondsToWaitBeforeStartBufferedStreamOnLowResStream * playScaleMultiplier;
                }

                return 0.0;
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }
        }

        protected void FindAndSetCurrentBufferedRecording()
        {
        }

        /// <summary>
        /// Runs when buffering stops and decides whether to resume or start playing the buffered
        /// recording. The upgradeable read lock allows the upgrade to a write lock further down
        /// without letting another writer in between.
        /// </summary>
        private void CheckAndStartAutoPlayOfBufferedRecordingOnBufferingStop()
        {
            currentRecordingsLock.EnterUpgradeableReadLock();
            try
            {
                if (CurrentBufferedRecording == null)
                    FindAndSetCurrentBufferedRecording();

                // Auto-play only applies to forward play of a buffered recording whose buffering
                // is not being aborted.
                if (CurrentBufferedRecording != null &&
                    !IsBufferingAborting && PlayScale > 0f)
                {
                    // Because && binds tighter than ||, there are two trigger states. The first is
                    // stopped at the requested buffering start time after buffering reached the
                    // stream end or the streams joined. The second is paused or pausing because
                    // the end of the stream was reached.
                    if ((IsStopped && (IsBufferingStoppedEndStream || isBufferingStreamsJoined) && CurrentTimeUTC == bufferingRequestedStartTime
                            || IsPauseForEndOfStream && (IsPaused || IsPausing)))
                    {
                        // The player is already on the buffered recording, so marking it as
                        // locally downloaded and resuming is enough.
                        if (CurrentRecording != null && CurrentRecording.IsTheSameRecording(CurrentBufferedRecording))
                        {
                            dispatcher.SafeAccessAsync(
                                DispatcherPriority.Render,
                                () => IsLocallyDownloadedInCurrentTime = true,
                                () => !disposed && !IsLocallyDownloadedInCurrentTime);

                            Resume();
                        }
                        else if (!isResumingBufferingOfAnOlderBufferedRecording)
                        {
                            // For a different recording, playback switches to it, unless buffering
                            // is resuming for an older buffered recording.
                            dispatcher.SafeAccessAsync(
                                DispatcherPriority.Render,
                                () => IsLocallyDownloadedInCurrentTime = true,
                                () => !disposed && !IsLocallyDownloadedInCurrentTime);

                            // When buffering began partway into the recording, play starts at the
                            // requested time. Otherwise the buffered recording becomes the current
                            // one and plays from its own start.
                            if (CurrentBufferedRecording.StartTimeUTC < CurrentBufferedRecording.BufferingRequestedStartTimeUTC)
                            {
                                Playback(CurrentBufferedRecording.BufferingRequestedStartTimeUTC, PlayScale);
                            }
                            else
                            {
                                // ReaderWriterLockSlim allows this upgrade because the upgradeable
                                // read lock is held. The swap of CurrentRecording and the
                                // evaluation that follows run under the exclusive lock, so readers
                                // never see one without the other.
                                currentRecordingsLock.EnterWriteLock();
                                try
                                {
                                    CurrentRecording = CurrentBufferedRecording;
                                    EvaluateIsPlayingRecordingTheBufferingRecording();
                                }
                                finally
                                {
                                    currentRecordingsLock.ExitWriteLock();
                                }

                                // CurrentRecording is read after the write lock is released. The
                                // upgradeable lock still held keeps any other writer from changing
                                // it before Playback.
                                Playback(CurrentRecording.StartTimeUTC, PlayScale);
                            }
                        }
                    }
                }
            }
            finally
            {
                currentRecordingsLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Runs on each buffering progress update. It flags when the play position lies inside the
        /// downloaded range and restarts a paused-at-end playback once enough is buffered. From a
        /// stop at the requested buffering start, it either plays or shows a single frame.
        /// </summary>
        private void CheckAndAutoStartPlayOfBufferedRecordingOnBufferingUpdate()
        {
            currentRecordingsLock.EnterUpgradeableReadLock();
            if (CurrentBufferedRecording == null)
                FindAndSetCurrentBufferedRecording();

            try
            {
                if (CurrentBufferedRecording != null &&
                    !IsBufferingAborting)
                {
                    // The downloaded flag is set only once, and not while the buffered-recording
                    // time properties are being reset.
                    if (!IsLocallyDownloadedInCurrentTime && CurrentBufferedRecording.IsDateTimeInRange(CurrentTimeUTC) && !isResetBufferedRecordingCurrentTimeProperties)
                    {
                        dispatcher.SafeAccessAsync(
                            () => IsLocallyDownloadedInCurrentTime = true);
                    }

                    if (IsPaused && IsPauseForEndOfStream && PlayScale > 0f)
                    {
                        // The out argument reports how much buffered lead is still missing. The
                        // dispatcher lambdas capture that value for the percentage.
                        var remainingTime = TimeSpan.Zero;
                        if (CurrentBufferedRecording.IsBufferedEnoughToAutoStartPlayback(PlayScale, CurrentTimeUTC, out remainingTime))
                        {
                            Playback(CurrentTimeUTC, PlayScale);
                        }
                        else
                        {
                            // Progress is remaining time over the wait time. For example, 3 s
                            // remaining against a 12 s wait shows 25. The wait is recomputed when
                            // the lambda runs, and a zero wait leaves the value unchanged so there
                            // is no division by zero.
                            dispatcher.SafeAccessAsync(
                                DispatcherPriority.Render,
                                () =>
                                {
                                    var secondsToWait = GetSecondsToWaitBeforeStartBuffering();
                                    if (secondsToWait > 0)
                                        BufferingPercentageBeforeAutoPlayStarting = (int)(100.0 * remainingTime.TotalSeconds / secondsToWait);
                                },
                                () => !disposed);
                        }
                    }

                    // This case covers buffering requested while stopped, with the position parked
                    // exactly at the requested start.
                    if (IsStopped && CurrentTimeUTC == CurrentBufferedRecording.BufferingRequestedStartTimeUTC)
                    {
                        var remainingTime = TimeSpan.Zero;
                        if (CurrentBufferedRecording.IsBufferedEnoughToAutoStartPlayback(PlayScale, CurrentTimeUTC, out remainingTime))
                        {
                            dispatcher.SafeAccessAsync(
                                DispatcherPriority.Render,
                                () =>
                                {
                                    BufferingPercentageBeforeAutoPlayStarting = 100;
                                    IsLocallyDownloadedInCurrentTime = true;
                                },
                                () => !disposed);

                            // Playback begins at the requested time when the recording started
                            // earlier than it, and at the recording start otherwise. A zero or
                            // negative PlayScale fetches one frame with GetFrame instead of
                            // playing.
                            if (CurrentBufferedRecording.StartTimeUTC < CurrentBufferedRecording.BufferingRequestedStartTimeUTC)
                            {
                                if (PlayScale > 0f)
                                {
                                    Playback(CurrentBufferedRecording.BufferingRequestedStartTimeUTC, PlayScale);
                                }
                                else
                                {
                                    GetFrame(CurrentBufferedRecording.BufferingRequestedStartTimeUTC);
                                }
                            }
                            else
                            {
                                if (PlayScale > 0f)
                                {
                                    Playback(CurrentBufferedRecording.StartTimeUTC, PlayScale);
                                }
                                else
                                {
                                    GetFrame(CurrentBufferedRecording.StartTimeUTC);
                                }
                            }
                        }
                        else
                        {
                            dispatcher.SafeAccessAsync(
                                DispatcherPriority.Render,
                                () =>
                                {
                                    var secondsToWait = GetSecondsToWaitBeforeStartBuffering();
                                    if (secondsToWait > 0)
                                        BufferingPercentageBeforeAutoPlayStarting = (int)(100.0 * remainingTime.TotalSeconds / secondsToWait);
                                },
                                () => !disposed);
                        }
                    }
                }
                else
                {
                    // Reached when no buffered recording is set; the camera and encoder name are
                    // logged at debug level.
                    log.DebugFormat(
                        "Cannot auto-start the playback of the buffered recording on buffering update because the CurrentBufferedRecording is null - Camera {0} [Encoder {1}]",
                        DeviceName, SelectedStream.Name);
                }
            }
            finally
            {
                currentRecordingsLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// While forward playback of the buffered camera source nears the end of the current
        /// recording, finds the following recording and starts buffering it. If buffering is
        /// running on another range, it stops and restarts buffering instead.
        /// startBufferingAlreadySent makes this send one request.
        /// </summary>
        private void CheckAndAutoStartBufferingOnPlaybackReachingBufferedRecordingEnd()
        {
            currentRecordingsLock.EnterReadLock();
            try
            {
                if (IsBufferedCameraThePlaybackSource &&
                    PlayScale > 0f && CurrentRecording != null)
                {
                    // Buffering is needed in two cases: nothing is buffering and there is no
                    // buffered recording, or buffering is running but the play position has left
                    // the buffered range.
                    if ((!IsBuffering && CurrentBufferedRecording == null) ||
                        (IsBuffering && CurrentBufferedRecording != null && !CurrentBufferedRecording.IsDateTimeInRange(CurrentTimeUTC)))
                    {
                        // The look-ahead is 5 s scaled by play speed. At PlayScale 4 it is 20 s,
                        // so a recording stopping at 10:00:30 triggers once the current time
                        // passes 10:00:10.
                        var timeBeforePossibleEndOfBufferedRecording = 5.0;
                        var playScaleMultiplier = PlayScale > 0f ? PlayScale : 1.0;
                        timeBeforePossibleEndOfBufferedRecording = timeBeforePossibleEndOfBufferedRecording * playScaleMultiplier;
                        if (CurrentTimeUTC.AddSeconds(timeBeforePossibleEndOfBufferedRecording) > CurrentRecording.StopTimeUTC)
                        {
                            //We want to access a recording with a time 1 second greater than the CurrentRecording stop time. 
                            var checkTime = CurrentRecording.StopTimeUTC.AddMilliseconds(1000);
                            var recording = FindCameraRecordingViewModel(checkTime);
                            if (recording != null)
                            {
                                // A following recording that already covers the current stop time
                                // continues the same footage, so buffering starts at that stop
                                // time. Otherwise it starts at the following recording's own
                                // start.
                                var bufferingRequestedStartTime = recording.IsDateTimeInRange(CurrentRecording.StopTimeUTC) ?
                                    CurrentRecording.StopTimeUTC :
                                    recording.StartTimeUTC;

                                if (IsBuffering)
                                {
                                    // A restart is requested only when the new start time falls
                                    // outside what is already being buffered.
                                    if (CurrentBufferedRecording != null && !CurrentBufferedRecording.IsDateTimeInRange(bufferingRequestedStartTime)
                                        &&  !startBufferingAlreadySent)
                                    {
                                        // The local variable shadows the field, hence this. The
                                        // field is the time the buffering-stop check compares
                                        // CurrentTimeUTC against.
                                        this.bufferingRequestedStartTime = bufferingRequestedStartTime;

                                        // The flag is set before the request, so later progress
                                        // ticks in the same window do not send the request again.
                                        startBufferingAlreadySent = true;
                                        StopAndStartBuffering(recording, bufferingRequestedStartTime);

                                        log.InfoFormat(
                                            "Auto start buffering becuase we are reaching the end of the buffered recording. Stop & Start buffering: camera {0}[Encoder {1}] for recId = {2} ({3} UTC - {4} UTC) start time {5}",
                                            DeviceName,
                                            SelectedStream.Name,
                                            recording.Id,
                                            recording.StartTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat),
                                            recording.StopTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat),
                                            bufferingRequestedStartTime.ToString(Strings.DateTimeAccurateDebugStringFormat));
                                    }
                                }
                                else
                                {
                                    // A new buffering is not started while the buffering monitor
                                    // reports one already running for this encoder's Uid.
                                    if (!bufferingMonitor.IsBufferingRunningForCameraEncoder(SelectedStream.Uid)
                                        && !startBufferingAlreadySent)
                                    {
                                        this.bufferingRequestedStartTime = bufferingRequestedStartTime;
                                        startBufferingAlreadySent = true;
                                        StartBuffering(recording, bufferingRequestedStartTime);

                                        log.InfoFormat(
                                            "Auto start buffering becuase we are reaching the end of the buffered recording. Start buffering: camera {0}[Encoder {1}] for recId = {2} ({3} UTC - {4} UTC) start time {5}",
                                            DeviceName,
                                            SelectedStream.Name,
                                            recording.Id,
                                            recording.StartTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat),
                                            recording.StopTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat),
                                            bufferingRequestedStartTime.ToString(Strings.DateTimeAccurateDebugStringFormat));
                                    }
                                    else
                                    {
                                        log.WarnFormat(
                                            "Cannot auto-start buffering on playback reaching the buffered end because there is another buffering process running for this camera encoder. Camera {0} [Encoder {1}]",
                                            DeviceName, SelectedStream.Name);
                                    }
                                }
                            }
                            else
                            {
                                log.WarnFormat(
                                    "Auto start buffering: we did not find a camera recording. Camera {0}[Encoder {1}] start time {2}",
                                    DeviceName, SelectedStream.Name, checkTime.ToString(Strings.DateTimeAccurateDebugStringFormat));
                            }
                        }
                    }
                }
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }
        }

        private void CheckAndAutoStopBuffering()
        {
            currentRecordingsLock.EnterReadLock();
            try
            {
                if (IsBuffering)
                {
                    var currentBufferedRecording = CurrentBufferedRecording;
                }
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Rebuilds AvailableStreams from the video input's recorded streams in name order. It does
        /// nothing once disposed.
        /// </summary>
        protected override void FillAvailableStreamsListCore()
        {
            if (disposed)
                return;
            
            // The selection is cleared first so it is not left pointing at a view model that
            // ClearAvailableStreamsList disposes.
            SelectedStream = null;
            ClearAvailableStreamsList();
            if (VideoInput != null)
                VideoInput.RecordedStreams.OrderBy(rs => rs.Name)
                    .ForEach(rs => AddRecordedStreamToAvailableStreams(rs));
        }

        /// <summary>
        /// Derives Streams from AvailableStreams. External-tagged streams are dropped, and an empty
        /// result sets AreStreamsEmpty. Streams without playback privilege are dropped, and if none
        /// remain AreStreamsPrivilegesAcquired is cleared. Otherwise Streams gets only the
        /// differences applied.
        /// </summary>
        protected override void SynchronizeStreamsWithAvailableStreams()
        {
            var available = this.AvailableStreams.OfType<RecordedStreamViewModel>()
                .Where(vm => !vm.SourceVideoStreamTags.Contains(VideoStreamTags.External))
                .ToList();
            if (available.Count == 0)
            {
                AreStreamsEmpty = true;
                Streams.Clear();
                SelectedStream = null;
                return;
            }
            AreStreamsEmpty = false;
            // Read before the update so that a change from not-acquired to acquired privileges can
            // trigger a new selection below.
            var isAlreadyAquired = AreStreamsPrivilegesAcquired;

            var allowed = available.Where(vm => vm.RecordedStream.IsPlaybackPrivilegeAcquired).ToList();
            if (allowed.Count == 0)
            {
                AreStreamsPrivilegesAcquired = false;
                Streams.Clear();
                SelectedStream = null;
                return;
            }

            AreStreamsPrivilegesAcquired = true;
            var currentSelected = this.SelectedStream;
            var obsolete = this.Streams.OfType<RecordedStreamViewModel>().Except(allowed)
                .ToList();
            var missing = allowed.Except(this.Streams.OfType<RecordedStreamViewModel>()).ToList();

            // Applying only removals and insertions keeps unchanged view models, and the current
            // selection, in place.
            obsolete.ForEach(vm => this.Streams.Remove(vm));
            missing.ForEach(
                (vm) =>
                {
                    // Each missing stream goes before the first existing stream whose name sorts
                    // after it. With A and C present, B is inserted at index 1; with no later name
                    // it is appended.
                    var insertBeforeVm = this.Streams.OfType<RecordedStreamViewModel>().FirstOrDefault(
                        rs => String.Compare(rs.Name, vm.Name) > 0);
                    if (insertBeforeVm != null)
                    {
                        var insertBeforeIndex = this.Streams.IndexOf(insertBeforeVm);
                        if (insertBeforeIndex >= 0)
                        {
                            this.Streams.Insert(insertBeforeIndex, vm);
                        }
                        else
                        {
                            this.Streams.Add(vm);
                        }
                    }
                    else
                    {
                        this.Streams.Add(vm);
                    }
                });

            // A new selection is made only while the SDK connection is up, and only when the
            // selected stream was removed or privileges were just acquired.
            if (!base.clientSdk.IsDisconnecting && !base.clientSdk.IsDisconnected)
            {
                if (obsolete.Contains(currentSelected) || (!isAlreadyAquired))
                {
                    //Set stream only in case the streams list has been initilized not for the first time
                    if (!isInizialising)
                        SelectStream(Guid.Empty);
                }
            }
        }

        /// <summary>
        /// Guid.Empty selects the first stream. A Uid that is not in Streams leaves SelectedStream
        /// null and asks the video input for its default video stream and best recorded stream,
        /// expecting a later list update.
        /// </summary>
        protected override void SelectStream(Guid streamUid)
        {
            // With no usable streams the selection is always cleared.
            if (AreStreamsEmpty || !AreStreamsPrivilegesAcquired)
            {
                SelectedStream = null;
                return;
            }

            StreamViewModel streamViewModel = null;
            if (streamUid != Guid.Empty)
            {
                streamViewModel = this.Streams.FirstOrDefault(vm => vm.Uid == streamUid);

                if (streamViewModel == null)
                {
                    // There could be some cases where the camera connects and available VideoInput is empty.
                    // Wait for update to fill the available stream.
                    var defaultVideoStream = this.VideoInput.SelectDefaultVideoStream();
                    if (defaultVideoStream != null)
                        defaultVideoStream.SelectBestRecordedStream();
                }
            }
            else
            {
                streamViewModel = this.Streams.FirstOrDefault();
            }
            this.SelectedStream = streamViewModel;
        }

        /// <summary>
        /// Adds a view model for a recorded stream not yet present by Uid. The view model is
        /// initialised with the current Player and inserted in name order, using the same rule as
        /// Streams.
        /// </summary>
        protected virtual void AddRecordedStreamToAvailableStreams(IRecordedStream recordedStream)
        {
            if (recordedStream != null && VideoInput != null && !this.AvailableStreams.Any(vm => vm.Uid == recordedStream.Uid))
            {
                var vm = this.viewModelResolver.GetViewModel<RecordedStreamViewModel>();
                // The resolver may return null, in which case nothing is added.
                if (vm != null)
                {
                    AttachRecordedStreamEventHandlers(recordedStream);
                    vm.Initialize(recordedStream, Player);
                    var insertBeforeVm = this.AvailableStreams.OfType<RecordedStreamViewModel>().FirstOrDefault(
                        rs => String.Compare(rs.Name, recordedStream.Name) > 0);
                    if (insertBeforeVm != null)
                    {
                        var insertBeforeIndex = this.AvailableStreams.IndexOf(insertBeforeVm);
                        if (insertBeforeIndex >= 0)
                        {
                            this.AvailableStreams.Insert(insertBeforeIndex, vm);
                        }
                        else
                        {
                            this.AvailableStreams.Add(vm);
                        }
                    }
                    else
                    {
                        this.AvailableStreams.Add(vm);
                    }

                    this.EvaluateAreThumbnailsAvailable();
                }
            }
        }

        /// <summary>
        /// Returns true only when the stream's view model was found and actually removed. Event
        /// handlers are detached before the removal attempt, and the view model is disposed only
        /// after a successful removal.
        /// </summary>
        protected virtual bool RemoveRecordedStreamFromAvailableStreams(IRecordedStream recordedStream)
        {
            if (recordedStream != null)
            {
                var rsvm = this.AvailableStreams.OfType<RecordedStreamViewModel>().FirstOrDefault(vm => vm.Uid == recordedStream.Uid);
                if (rsvm != null)
                {
                    DetachRecordedStreamEventHandlers(rsvm.RecordedStream);
                    var removed = this.AvailableStreams.Remove(rsvm);
                    if (removed)
                    {
                        rsvm.Dispose();
                        this.EvaluateAreThumbnailsAvailable();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each recorded-stream view model is detached and disposed before both lists are cleared.
        /// Streams is cleared as well because it holds entries taken from AvailableStreams.
        /// </summary>
        protected override void ClearAvailableStreamsList()
        {
            this.AvailableStreams.OfType<RecordedStreamViewModel>()
                .ForEach(
                    rs =>
                    {
                        DetachRecordedStreamEventHandlers(rs.RecordedStream);
                        rs.Dispose();
                    });
            this.AvailableStreams.Clear();
            this.Streams.Clear();
        }

        /// <summary>
        /// After base handling, a change for AreExportPrivilegesAcquired is raised so bindings
        /// re-read it whenever Streams changes. Notifications arriving after disposal are ignored.
        /// </summary>
        protected override void Streams_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (disposed)
                return;
            
            base.Streams_CollectionChanged(sender, e);
            base.OnPropertyChanged(() => AreExportPrivilegesAcquired);
        }

        #endregion

        #region Players

        /// <summary>
        /// Creates a playback player only for a recorded stream while a video input is set, and
        /// returns null otherwise. GPU decoding comes from the settings, and the presenter is keyed
        /// by the stream Uid with latency bounds from commonSettings.
        /// </summary>
        protected override IFrameBufferPlayer CreatePlayer(IStream stream)
        {
            var recordedStream = stream as IRecordedStream;
            if (recordedStream != null && VideoInput != null)
            {
                var playbackPlayerParameters = new PlaybackPlayerParameters
                {
                    GpuDecoding = Spark.DAL.Properties.Settings.Default.GPUDecoding,
                    UseMediaFramePresenter = true,
                    UseHardwareRendering = UseHardwareRendering,
                    MediaFramePresenterParameters = new Spark.Interop.MediaData.MediaFramesPresenterStreamParameters
                    {
                        Uid = recordedStream.Uid,
                        MinFrameQueuesLatency = commonSettings.PresenterMinFrameQueuesLatency,
                        MaxFrameQueuesLatency = commonSettings.PresenterMaxFrameQueuesLatency,
                    }
                };
                return recordedStream.CreatePlaybackPlayer(playbackPlayerParameters);
            }
            return null;
        }

        /// <summary>
        /// Hands a playback player back to its source stream. Players that are not playback
        /// players, or that have no source stream, are left alone.
        /// </summary>
        protected override void ReleasePlayer(IFrameBufferPlayer player)
        {
            var playbackPlayer = player as IPlaybackPlayer;
            if (playbackPlayer != null)
            {
                var recordedStream = playbackPlayer.SourceStream;
                if (recordedStream != null)
                    recordedStream.ReleasePlayer(playbackPlayer);
            }
        }
        #endregion

        #region Analytics

        /// <summary>
        /// Analytics are in error if any recorded analytics stream with an enabled source analytics
        /// stream and an existing Player is disconnected or not receiving. While analytics are
        /// enabled, an error is also a player status other than OK, NO_FRAMES or
        /// STREAM_NOT_AVAILABLE, or one of those statuses with the stream out of sync.
        /// </summary>
        protected override void EvaluateAreAnalyticsInError()
        {
            AreAnalyticsInError = 
                this.AnalyticsStreams.OfType<RecordedStreamViewModel>()
                    .Any(s =>
                    {
                        var recordedStream = s.RecordedStream;
                        if (recordedStream.SourceAnalyticsStreams.Any(an => an.Enabled) &&
                            Player != null)
                        {
                            var hasError = !recordedStream.IsConnected || !recordedStream.IsStreamConnected || !recordedStream.IsStreamReceiving;
                            if (!hasError && AreAnalyticsEnabled)
                            {
                                var status = Player.GetAdditionalStreamStatus(recordedStream.Uid);
                                if (status == Spark.Interop.MediaData.MediaSourceStatus.OK ||
                                    status == Spark.Interop.MediaData.MediaSourceStatus.NO_FRAMES ||
                                    status == Spark.Interop.MediaData.MediaSourceStatus.STREAM_NOT_AVAILABLE)
                                {
                                    if (!hasError)
                                    {
                                        hasError = Player.IsAdditionalStreamOutOfSync(recordedStream.Uid);
                                    }
                                }
                                else
                                {
                                    hasError = true;
                                }
                            }
                            return hasError;
                        }
                        return false;
                    });
        }

        /// <summary>
        /// Rebuilds the analytics list from every recorded stream of every analytics stream of the
        /// video input. It does nothing once disposed.
        /// </summary>
        protected override void FillAvailableAnalyticsStreamsListCore()
        {
            if (disposed)
                return;
            
            ClearAvailableAnalyticsStreamsList();
            if (VideoInput != null)
                VideoInput.AllAnalyticsStreams.SelectMany(s => s.RecordedStreams)
                    .ForEach(s => AddRecordedStreamToAvailableAnalyticsStreams(s));
        }

        /// <summary>
        /// Both sets of event handlers are detached from each recorded stream before the base class
        /// clears the list.
        /// </summary>
        protected override void ClearAvailableAnalyticsStreamsList()
        {
            this.AvailableAnalyticsStreams.OfType<RecordedStreamViewModel>()
                .ForEach(
                    rsVm =>
                    {
                        DetachRecordedStreamEventHandlers(rsVm.RecordedStream);
                        DetachAnaliticsStreamsRelatedToRecordedStreamEventHandlers(rsVm.RecordedStream);
                    });
            base.ClearAvailableAnalyticsStreamsList();
        }

        #endregion
    }
}
