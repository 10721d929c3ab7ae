/*
 * Handles buffering status and error events from the archive camera's media source, and backs the
 * playback toolbar: popups, play/pause, the export time range, encoder switching and touch
 * gestures. The buffering handlers update flags such as IsBuffering and the first-buffer
 * timestamp. They then raise property-changed notifications through the dispatcher, guarded by the
 * disposed flag, so the command Can* properties are re-read on the UI thread. PlayPause chooses
 * between resuming a pause, plain playback and (re)starting buffering, and asks the buffering
 * monitor so that only one entity buffers a given encoder. Error recovery and encoder changes both
 * rebuild a recordings query window around the current time through
 * CalculateTickbarRecordingsQueryTimeSpanValues, which needs the tickbar to be registered and
 * loaded by SparkTickBarLoaded first. The popup commands share one toggle pattern, with
 * CloseAllPopup used to clear the others.
 */
using log4net;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using Spark.Localization;
using Spark.Membership;
using Spark.Media;
using Spark.UserControls.Behaviour;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Properties;
using Spark.Utils.MVVM.Behaviour;
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Path = System.IO.Path;
using Timer = System.Timers.Timer;
using Spark.Cameras.Messaging;

namespace Spark.UserControls
{
    public abstract partial class AbstractCameraPlaybackViewModel : AbstractCameraViewModel
    {
        #region begin/end of buffering

        /// <summary>
        /// Reacts to media source status changes. On entering Buffering it resets the per-session
        /// buffering state and registers this view model with the buffering monitor for the
        /// selected encoder. On BufferingPaused or Stopped it clears only the first-buffer
        /// timestamp. For every status it re-notifies the dependent command properties, so the
        /// toolbar buttons follow the new status.
        /// </summary>
        protected virtual void archiveCamera_OnBufferingStatusChanged(object sender, StatusArgs e)
        {
            if (e.NewStatus == MediaSourceStatus.Buffering)
            {
                IsBuffering = true;
                // Starts the new buffering session from a clean state: no start request counted as
                // pending and no first buffer written yet.
                startBufferingAlreadySent = false;
                lastBufferingFirstMediaBufferWrittenTimestamp = null;
                suspendBufferedRecordingsQueryUntilTheBufferingStarts = false;

                // The notification is posted asynchronously through the dispatcher; the second
                // delegate skips it once the view model is disposed.
                dispatcher.SafeAccessAsync(() =>
                {
                    OnPropertyChanged(() => IsBuffering);
                }, () => !disposed);

                // A failed monitor notification is logged and swallowed, so the status
                // notifications below still run.
                try
                {
                    bufferingMonitor.NotifyBufferingForCameraEncoderStarted(SelectedEncoder.Uid, this);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Cannot notify buffering started to the buffering monitor. Details: {0}", ex.Message), ex);
                }
            }
            else if (e.NewStatus == MediaSourceStatus.BufferingPaused || e.NewStatus == MediaSourceStatus.Stopped)
            {
                lastBufferingFirstMediaBufferWrittenTimestamp = null;
            }

            // Raised for every status, not only Buffering, because each of these properties reads
            // the media source status or the buffering flags.
            dispatcher.SafeAccessAsync(() =>
            {
                OnPropertyChanged(() => IsBufferingStopped);
                OnPropertyChanged(() => BufferingStatus);
                OnPropertyChanged(() => CanStartBuffering);
                OnPropertyChanged(() => CanStopBuffering);
                OnPropertyChanged(() => CanStopBufferingStopBufferedPlaybackAndResetBufferingProperties);
                OnPropertyChanged(() => CanPlayPause);
            }, () => !disposed);
        }

        protected virtual void archiveCamera_OnBufferingAcquisitionStatisticsUpdated(object sender, StatisticsArgs e)
        {

        }
        protected virtual void archiveCamera_OnBufferingMediaStreamInfoChanged(object sender, MediaStreamInfoArgs e)
        {
        }
        /// <summary>
        /// Recoverable errors only clear the suspend flag. For unrecoverable ones, the listed codes
        /// trigger a fresh all-recordings query around the current time and then Stop. Any other
        /// code stops and shows its code and description as a buffering error.
        /// </summary>
        protected virtual void archiveCamera_OnBufferingAcquisitionError(object sender, MediaSourceErrorArgs e)
        {
            suspendBufferedRecordingsQueryUntilTheBufferingStarts = false;
            if (e.IsAnUnrecoverableError)
            {
                uint errorCode = e.ErrorCode;

                switch (errorCode)
                {
                    case 1020400:
                    case 1020404:
                    case 1020457:
                    case 1020500:
                        bool restartRecordingsQuery = true;

                        DateTime startTimeSpan = DateTime.MinValue;
                        DateTime endTimeSpan = DateTime.MinValue;

                        try
                        {
                            // Throws InvalidOperationException when the tickbar is missing or not
                            // loaded; the catch logs it and execution still reaches the Stop
                            // below.
                            CalculateTickbarRecordingsQueryTimeSpanValues(CurrentTimeUTC, ref startTimeSpan, ref endTimeSpan);

                            GetRecordings(RecordingsQueryType.AllRecordings, startTimeSpan, endTimeSpan, true);
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format("Cannot calculate tickbar timespan values. Details: {0}", ex.Message), ex);
                        }

                        if (restartRecordingsQuery)
                            Stop();
                        break;
                    default:
                        Stop();
                        // Stop is issued first, then the error is set on the UI thread through the
                        // dispatcher unless the view model has been disposed.
                        dispatcher.SafeAccessAsync(() => SetBufferingError(e.ErrorCode, e.ErrorDescription), () => !disposed);

                        break;
                };
            }
        }
        /// <summary>
        /// The streams-joined code is not handled as a failure: it only sets
        /// isBufferingStreamsJoined. Every other code goes through the acquisition error path
        /// above.
        /// </summary>
        protected virtual void archiveCamera_OnBufferingError(object sender, MediaSourceErrorArgs e)
        {
            if (e.ErrorCode == ReturnCodes.ERROR_FORMAT_STREAMS_JOINED)
                isBufferingStreamsJoined = true;
            else archiveCamera_OnBufferingAcquisitionError(sender, e);
        }
        /// <summary>
        /// Logs a warning with the device, encoder uid, source and maximum queue size. It then
        /// raises AreBufferingPerformancesCritical on the UI thread at Render priority.
        /// </summary>
        protected virtual void archiveCamera_OnBufferingCriticalPerformances(object sender, DownloadCriticalPerformancesArgs e)
        {
            log.WarnFormat(Strings.BufferingDownloadCriticalPerformances, Device.Name, SelectedEncoder.Uid, e.DownloadCriticalPerformancesSource, e.MaxQueueSize);

            dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                AreBufferingPerformancesCritical = true;
            }, () => !disposed);
        }
        private void archiveCamera_OnDownloadPausedForCriticalPerformances(object sender, DownloadPausedForCriticalPerformancesArgs e)
        {
            log.WarnFormat(Strings.BufferingDownloadPausedForCriticalPerformances, Device.Name, SelectedEncoder.Name, e.PauseSource);
        }
        private void archiveCamera_OnDownloadResumedForCriticalPerformances(object sender, EventArgs e)
        {
            log.WarnFormat(Strings.BufferingDownloadResumedForCriticalPerformances, Device.Name, SelectedEncoder.Name);
        }
        /// <summary>
        /// Keeps the UTC time of the first downloaded buffer. The status handler clears it again
        /// when buffering starts, pauses or stops.
        /// </summary>
        private void archiveCamera_OnFirstMediaBufferDownloaded(object sender, FirstMediaBufferDownloadedArgs e)
        {
            lastBufferingFirstMediaBufferWrittenTimestamp = e.UtcTimestamp;
        }
        #endregion

        #region Common

        /// <summary>
        /// Resets every popup and flyout flag that the toolbar toggles use. IsOpenVideoExportPopup
        /// is not among them.
        /// </summary>
        protected void CloseAllPopup()
        {
            IsOpenNextRecordingPopup = false;
            IsOpenPreviousRecordingPopup = false;
            IsOpenPopupDateTimePlayback = false;
            IsOpenPopupTileWarning = false;
            IsOpenFlyoutTickbar = false;
            IsOpenPopupSpeedSlider = false;
            IsOpenPopupZoomSlider = false;
            IsOpenPopupQuality = false;
        }

        /// <summary>
        /// Only the first call that moves the stored tickbar from null to a loaded instance queues
        /// a recordings request; later calls just update the stored instance and loaded flag. The
        /// request runs on a thread-pool thread. When the last recording's start time is to be used
        /// and this is the first request, it asks for the last recording with no window. Otherwise,
        /// on the dispatcher, it widens the visible timeline by one TickBarTimeSpan on each side;
        /// for example, 10:00–10:10 with a 10-minute span queries 09:50–10:20.
        /// </summary>
        public virtual void SparkTickBarLoaded(SparkTickBarLoadedBehaviourArgs args)
        {
            if (SparkTickBar == null && args.SparkTickBarInstance != null && args.IsLoaded)
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    if (parameters.UseTheStartTimeOfTheLastRecordingAsStartTime && isTheFirstRecordingsRequest)
                    {
                        GetRecordings(RecordingsQueryType.LastRecording);
                    }
                    else dispatcher.SafeAccessAsync(() =>                          
                    {
                        GetRecordings(RecordingsQueryType.LastRecording, args.SparkTickBarInstance.StartUTCTimeOfTimeLine.Add(-args.SparkTickBarInstance.TickBarTimeSpan),
                                                               args.SparkTickBarInstance.EndUTCTimeOfTimeLine.Add(args.SparkTickBarInstance.TickBarTimeSpan));
                    }, () => !disposed);
                });

            // The queued work reads args directly, so the order relative to this assignment does
            // not change which tickbar it queries.
            SparkTickBar = args.SparkTickBarInstance;
            isSparkTickBarLoaded = args.IsLoaded;
        }

        /// <summary>
        /// True once the current time is at least one TickBarTimeSpan away, in either direction,
        /// from timeUTCToReferenceForNewSdkRequest. With a 10-minute span and a 10:00 reference,
        /// both 09:50 and 10:10 give true. It stays false while the tickbar is missing or not
        /// loaded.
        /// </summary>
        protected bool IsCurrentTimeOutsideTickbarRecordingsQueryTimeSpan
        {
            get
            {
                if (SparkTickBar != null && isSparkTickBarLoaded)
                    return Math.Abs(CurrentTimeUTC.Ticks - timeUTCToReferenceForNewSdkRequest.Ticks) >= TickBarTimeSpan.Ticks;
                else return false;
            }
        }

        /// <summary>
        /// Writes a window of 1.5 × TickBarTimeSpan on each side of currentTimeUtc into the ref
        /// arguments, halving the span with integer tick division. With a 10-minute span and 12:00,
        /// it yields 11:45 to 12:15. Throws when the tickbar is not ready, so every caller here
        /// wraps it in try/catch.
        /// </summary>
        protected void CalculateTickbarRecordingsQueryTimeSpanValues(DateTime currentTimeUtc, ref DateTime startOfTimeSpan, ref DateTime endOfTimeSpan)
        {
            if (SparkTickBar != null && isSparkTickBarLoaded)
            {
                TimeSpan tbTimeSpan = TimeSpan.Zero;

                tbTimeSpan = TickBarTimeSpan + TimeSpan.FromTicks(TickBarTimeSpan.Ticks / 2);

                startOfTimeSpan = (currentTimeUtc - tbTimeSpan);
                endOfTimeSpan = (currentTimeUtc + tbTimeSpan);
            }
            else throw new InvalidOperationException("Cannot calculate tickbar time span values because the tickbar is null or not loaded yet. ");
        }

        /// <summary>
        /// The width in pixels; SetRangeSliderValues places the current time at half of it.
        /// </summary>
        public void TimeLineSizeChanged(FrameworkElementSizeBehaviourArgs args)
        {
            if (args != null)
            {
                TimeLineWidth = args.FrameworkElementSize.Width;
            }
        }

        #endregion

        #region ZoomSlider

        public bool CanOpenPopupZoomSlider
        {
            get { return true; }
        }

        /// <summary>
        /// Toggle pattern shared by the popup commands. With no popup open, it opens this one. If
        /// this one is already open, it closes it. If another is open, CloseAllPopup runs first so
        /// only this one ends up open.
        /// </summary>
        public void OpenPopupZoomSlider()
        {
            if (!IsGenericPopupOpen)
            {
                IsOpenPopupZoomSlider = true;
            }
            else
            {
                if (IsOpenPopupZoomSlider)
                {
                    IsOpenPopupZoomSlider = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenPopupZoomSlider = true;
                }
            }
        }
        #endregion

        #region SpeedSlider
        public bool CanOpenPopupSpeedSlider
        {
            get { return true; }
        }

        public void OpenPopupSpeedSlider()
        {
            if (!IsGenericPopupOpen)
            {
                IsOpenPopupSpeedSlider = true;
            }
            else
            {
                if (IsOpenPopupSpeedSlider)
                {
                    IsOpenPopupSpeedSlider = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenPopupSpeedSlider = true;
                }
            }
        }

        #endregion

        #region PopupDateTime

        public void CloseDateTimePopup()
        {
            IsOpenPopupDateTimePlayback = false;
        }

        public void OpenPopupDateTimePlayback()
        {


            if (!IsGenericPopupOpen)
            {               
                 IsOpenPopupDateTimePlayback = true;
            }
            else
            {
                if (IsOpenPopupDateTimePlayback)
                {
                    IsOpenPopupDateTimePlayback = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenPopupDateTimePlayback = true;
                }
            }
        }


        #endregion

        #region TickbarFlyout

        public bool CanShowTickbarFlyout
        {
            get { return true; }
        }

        public void ShowTickbarFlyout()
        {
            if (!IsGenericPopupOpen)
            {
                // The extra check only skips a redundant assignment when the flyout is already
                // open.
                if (!IsOpenFlyoutTickbar)
                    IsOpenFlyoutTickbar = true;
            }
            else
            {
                if (IsOpenFlyoutTickbar)
                {
                    IsOpenFlyoutTickbar = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenFlyoutTickbar = true;
                }
            }
        }

        #endregion

        #region PlayPause

        /// <summary>
        /// Returns false while buffering is enabled and the current time equals the requested
        /// buffering start. With a recording or local download at the current time and a status
        /// other than Buffering, it also needs some loaded recording to contain the time one frame
        /// ahead (1/Fps seconds, or 30 ms when Fps is not positive). In every other case it falls
        /// back to IsRecordingAvailable.
        /// </summary>
        public virtual bool CanPlayPause
        {
            get
            {
                if(IsBufferingEnabled && CurrentTimeUTC == bufferingRequestedStartTime)
                    return false;

                if (IsRecordingAvailable || IsLocallyDownloadedInCurrentTime)
                {
                    if (MediaSourceStatus != MediaSourceStatus.Buffering)
                    {
                        var result = CameraRecordings != null
                        && CameraRecordings.Count > 0 && CameraRecordings.Where((rec) =>
                        {
                            if (rec.Fps > 0)
                                return rec.IsDateTimeInRange(CurrentTimeUTC.AddSeconds(1 / rec.Fps));
                            else return rec.IsDateTimeInRange(CurrentTimeUTC.AddMilliseconds(30));
                        }).Any();

                        return result;
                    }
                }

                return IsRecordingAvailable;
            }
        }



        /// <summary>
        /// While playing, this only pauses. Without a recording at the current time, it only logs.
        /// When buffering can start, a buffered recording either resumes, plays from its stop time,
        /// or restarts buffering; any other recording starts buffering from the current time. When
        /// buffering cannot start, it resumes a pause taken at this exact time or plays the
        /// recording from the current time.
        /// </summary>
        public virtual void PlayPause()
        {
            if (MediaSourceStatus == MediaSourceStatus.Playing)
            {
                PauseCommandSelf();
                return;
            }

            if (recordingViewModelInCurrentTime != null)
            {
                if (CanStartBuffering)
                {
                    if (recordingViewModelInCurrentTime is BufferedRecordingViewModel)
                    {
                        // The upgradeable read lock blocks writers of the recordings while the
                        // decision is made; the finally releases it on each early return.
                        currentRecordingsLock.EnterUpgradeableReadLock();
                        try
                        {

                            // The position is unchanged since the pause, so the paused stream is
                            // resumed instead of rebuilt.
                            if (DateTimeOnPauseCommand == CurrentTimeUTC)
                            {
                                Playback();
                                return;
                            }
                            else
                            {
                                if (CurrentTimeUTC == recordingViewModelInCurrentTime.StopTimeUTC ||
                                    (CurrentTimeUTC == recordingViewModelInCurrentTime.StopTimeUTC && CurrentBufferedRecording != null
                                        && CurrentBufferedRecording.IsTheSameRecording(recordingViewModelInCurrentTime)
                                        && IsBuffering))
                                {
                                    // At the buffered recording's stop time, it plays from the
                                    // current time at the current scale instead of buffering
                                    // again.
                                    Playback(SelectedEncoder.Uid, CurrentTimeUTC, null, PlayScale);
                                    return;
                                }

                                // Buffering is restarted only when no statistics exist yet or when
                                // the current time lies outside the downloaded span, from
                                // DownloadUtcStartTime to LastDownloadedUtcFrameTime.
                                if (lastBufferingStatisticsArgs == null || (lastBufferingStatisticsArgs != null && (CurrentTimeUTC < lastBufferingStatisticsArgs.DownloadUtcStartTime || CurrentTimeUTC > lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime)))
                                {
                                    RecordingViewModel lastClickedRecordingViewModelInCurrentTime = FindCameraRecordingViewModel(SelectedEncoder.Uid, CurrentTimeUTC);

                                    // The recording found at the current time must be open-ended,
                                    // or must end more than FLUSH_MIN_VALUE milliseconds after the
                                    // current time.
                                    if (lastClickedRecordingViewModelInCurrentTime != null &&
                                        ((lastClickedRecordingViewModelInCurrentTime.StopTimeUTC != null && (DateTime)lastClickedRecordingViewModelInCurrentTime.StopTimeUTC > CurrentTimeUTC.AddMilliseconds(FLUSH_MIN_VALUE)) ||
                                        lastClickedRecordingViewModelInCurrentTime.StopTimeUTC == null))
                                    {
                                        DateTime recordingEndTimeToUse = CurrentTimeUTC;

                                        // The end time passed to buffering is advanced by one
                                        // frame period when the frame rate is known.
                                        if (lastClickedRecordingViewModelInCurrentTime.Fps > 0)
                                            recordingEndTimeToUse = recordingEndTimeToUse.AddSeconds(1 / lastClickedRecordingViewModelInCurrentTime.Fps);

                                        // Only one entity may buffer a given encoder. If another
                                        // one already does, an error message is shown instead of
                                        // buffering.
                                        if (SelectedEncoder != null && !bufferingMonitor.IsBufferingRunningForCameraEncoderOnAnotherEntity(SelectedEncoder.Uid, this))
                                        {
                                            if (CanStartBufferingBasedOnActualPlayScale())
                                            {
                                                // Set before the start call. The status handler
                                                // clears startBufferingAlreadySent when Buffering is
                                                // reached.
                                                isResumingBufferingOfAnOlderBufferedRecording = true;
                                                bufferingRequestedStartTime = CurrentTimeUTC;
                                                startBufferingAlreadySent = true;

                                                StopBufferingStopBufferingPlaybackAndStartBuffering(lastClickedRecordingViewModelInCurrentTime, recordingEndTimeToUse);
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            BufferingErrorMessage = Strings.IsBufferingForCameraEncoderRunningOnAnotherTileMessage;
                                            IsBufferingInError = true;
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
                    else
                    {
                        // Same monitor check as above. Here a conflict shows the error and
                        // returns. If the play scale forbids buffering, the method ends without
                        // sending any command.
                        if (SelectedEncoder != null && !bufferingMonitor.IsBufferingRunningForCameraEncoderOnAnotherEntity(SelectedEncoder.Uid, this))
                        {
                            if(CanStartBufferingBasedOnActualPlayScale())
                            {
                                bufferingRequestedStartTime = CurrentTimeUTC;
                                startBufferingAlreadySent = true;

                                StopBufferingStopBufferingPlaybackAndStartBuffering(recordingViewModelInCurrentTime, CurrentTimeUTC);

                                log.Info("Play command with buffering send to " + Device.Name + " at " + CurrentTime);
                                return;
                            }
                        }
                        else
                        {
                            BufferingErrorMessage = Strings.IsBufferingForCameraEncoderRunningOnAnotherTileMessage;
                            IsBufferingInError = true;
                            return;
                        }
                    }
                }
                else
                {
                    // Resumes only when paused at this exact time; otherwise playback restarts
                    // from the current time with the recording's bounds.
                    if (DateTimeOnPauseCommand == CurrentTimeUTC && IsPaused)
                    {
                        Playback();

                        log.Info("Play command send to " + Device.Name + " at " + DateTimeOnPauseCommand);
                        return;
                    }

                    Playback(recordingViewModelInCurrentTime, CurrentTimeUTC);
                    log.Info("Play command send to " + Device.Name +
                        " with start time: " + PlayStartTime.Value +
                        " and stop time: " + PlayStopTime);
                }
            }
            else
            {
                log.Info("Play command not send to " + archiveCamera.Camera.Name + " because encoder " + SelectedEncoder.Name + " is not available in current time: " + CurrentTime);
            }
        }

        #endregion

        #region RangeTime

        public bool CanMoveRangeTime
        {
            get { return ShowRangeTimeForDownload; }
        }

        /// <summary>
        /// Keeps the selected duration and moves the range to start at the current time; for
        /// example, 10:00–10:05 with the current time at 11:00 becomes 11:00–11:05. It then
        /// refreshes the slider and closes the export popup.
        /// </summary>
        public void MoveRangeTime()
        {        
            TimeSpan durationTempSelectedTime = StopTimeSelectedUTC - StartTimeSelectedUTC;
            StartTimeSelectedUTC = CurrentTimeUTC;
            StopTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(durationTempSelectedTime.TotalMilliseconds);
            DurationTimeSelected = (StopTimeSelectedUTC - StartTimeSelectedUTC);
            SetRangeSliderValues();
            IsOpenVideoExportPopup = false;
        }

        public bool CanMoveStartTimeOfRangeTime
        {
            // Requiring the current time to be before the stop time keeps the duration positive
            // after the move.
            get { return ShowRangeTimeForDownload && CurrentTimeUTC < StopTimeSelectedUTC; }
        }

        public void MoveStartTimeOfRangeTime()
        {      
            StartTimeSelectedUTC = CurrentTimeUTC;
            DurationTimeSelected = (StopTimeSelectedUTC - StartTimeSelectedUTC);
            SetRangeSliderValues();
            IsOpenVideoExportPopup = false;
        }

        public bool CanMoveStopTimeOfRangeTime
        {
            // Requiring the current time to be after the start time keeps the duration positive
            // after the move.
            get { return ShowRangeTimeForDownload && CurrentTimeUTC > StartTimeSelectedUTC; }
        }

        public void MoveStopTimeOfRangeTime()
        {
            StopTimeSelectedUTC = CurrentTimeUTC;
            DurationTimeSelected = (StopTimeSelectedUTC - StartTimeSelectedUTC);
            SetRangeSliderValues();
            IsOpenVideoExportPopup = false;
        }

        public bool CanGoToSelectedExportTime
        {
            get
            {
                return true;
            }
        }

        public void GoToSelectedExportTime()
        {
            MoveCurrentTimeTo(StartTimeSelectedUTC);
            IsOpenVideoExportPopup = false;
        }

        public bool CanGoToFutureSelectedTime
        {
            get { return IsRightArrowSelectedRangeVisibility; }
        }

        /// <summary>
        /// Both arrow commands, future and past, toggle the same export popup using the shared
        /// popup toggle pattern.
        /// </summary>
        public void GoToFutureSelectedTime()
        {
            if (!IsGenericPopupOpen)
            {
                IsOpenVideoExportPopup = true;
            }
            else
            {
                if (IsOpenVideoExportPopup)
                {
                    IsOpenVideoExportPopup = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenVideoExportPopup = true;
                }
            }
        }

        public bool CanGoToPastSelectedTime
        {
            get { return IsLeftArrowSelectedRangeVisibility; }
        }


        public void GoToPastSelectedTime()
        {
            if (!IsGenericPopupOpen)
            {
                IsOpenVideoExportPopup = true;
            }
            else
            {
                if (IsOpenVideoExportPopup)
                {
                    IsOpenVideoExportPopup = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenVideoExportPopup = true;
                }
            }
        }

        public bool CanDownloadRecordings
        {
            get { return ShowRangeTimeForDownload; }
        }

        public void DownloadRecordings()
        {
        }

        /// <summary>
        /// Centres a range of 100 pixels on each side of the current time; at 500 ms per pixel it
        /// spans ±50 seconds.
        /// </summary>
        protected void ResetRangeTime()
        {
            StartTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(-100 * MillisecondsForOnePixel);
            StopTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(100 * MillisecondsForOnePixel);
            DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
        }

        /// <summary>
        /// Converts the selected range to pixel positions on a timeline whose centre,
        /// TimeLineWidth/2, is the current time. A range wholly before the visible area shows the
        /// left arrow and sets both values to -1. A range wholly after it shows the right arrow and
        /// sets both values to TimeLineWidth+1, just past each edge. Otherwise each position is
        /// width/2 − (current − time)/msPerPixel; with width 800, 1000 ms per pixel, current
        /// 12:00:00 and start 11:59:00, the lower value is 400 − 60 = 340.
        /// </summary>
        protected void SetRangeSliderValues()
        {         
            if (ShowRangeTimeForDownload)
            {
                if (StartTimeSelectedUTC != DateTime.MinValue && StopTimeSelectedUTC != DateTime.MinValue)
                {
                    // isExternalSetSliderValues stays false while the values below are assigned
                    // and becomes true only after they are all written.
                    isExternalSetSliderValues = false;
                    if (CurrentTimeUTC.AddMilliseconds(-(TimeLineWidth / 2) * MillisecondsForOnePixel) > StopTimeSelectedUTC)
                    {
                        IsLeftArrowSelectedRangeVisibility = true;
                        IsRightArrowSelectedRangeVisibility = false;
                    
                        SliderTimeRangeLowerValue = -1;
                        SliderTimeRangeUpperValue = -1;

                        Console.WriteLine("ATTENZIONE MODIFICA RANGE LOWER E RANGE UPPER a -1!!!!!");
                    }
                    else if(CurrentTimeUTC.AddMilliseconds((TimeLineWidth / 2) * MillisecondsForOnePixel) < StartTimeSelectedUTC)
                    {
                        IsRightArrowSelectedRangeVisibility = true;
                    
                        SliderTimeRangeLowerValue = TimeLineWidth + 1;
                        SliderTimeRangeUpperValue = TimeLineWidth + 1;

                        Console.WriteLine("ATTENZIONE INCREMENTO DI 1 oltre timelineWidth!!!!!"); 
                    }
                    else
                    {
                        IsRightArrowSelectedRangeVisibility = false;
                        IsLeftArrowSelectedRangeVisibility = false;

                        // Avoids dividing by zero before the timeline scale is known.
                        if (MillisecondsForOnePixel > 0)
                        {
                            // While one thumb is flagged by isLowerRangeTimeValue or
                            // isUpperRangeTimeValue, only the opposite value is recomputed. When
                            // neither flag is set, both values are recomputed.
                            if (isLowerRangeTimeValue)
                            {
                                SliderTimeRangeUpperValue = (TimeLineWidth / 2) - (CurrentTimeUTC - StopTimeSelectedUTC).TotalMilliseconds / MillisecondsForOnePixel;
                            }
                            else if (isUpperRangeTimeValue)
                            {
                                SliderTimeRangeLowerValue = (TimeLineWidth / 2) - (CurrentTimeUTC - StartTimeSelectedUTC).TotalMilliseconds / MillisecondsForOnePixel;
                            }
                            else
                            {
                                SliderTimeRangeLowerValue = (TimeLineWidth / 2) - (CurrentTimeUTC - StartTimeSelectedUTC).TotalMilliseconds / MillisecondsForOnePixel;
                                SliderTimeRangeUpperValue = (TimeLineWidth / 2) - (CurrentTimeUTC - StopTimeSelectedUTC).TotalMilliseconds / MillisecondsForOnePixel;
                            }
                        }
                    }

                    OnPropertyChanged(() => CanGoToFutureSelectedTime);
                    OnPropertyChanged(() => CanGoToPastSelectedTime);
                    isExternalSetSliderValues = true;
                }
            }
            else
            {
                IsRightArrowSelectedRangeVisibility = false;
                IsLeftArrowSelectedRangeVisibility = false;
                OnPropertyChanged(() => CanGoToFutureSelectedTime);
                OnPropertyChanged(() => CanGoToPastSelectedTime);
                isExternalSetSliderValues = false;
            }
        }

        /// <summary>
        /// WaitOne(0) tests the pan event without blocking. If it is signalled, the event is reset
        /// and both thumb flags are cleared, so the next slider update recomputes both ends.
        /// </summary>
        public void PreviewMouseLeftButtonUpRangeSlider(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            if (!disposed && eventNewPanWithSelectedRangeTime != null && eventNewPanWithSelectedRangeTime.WaitOne(0))
            {
                eventNewPanWithSelectedRangeTime.Reset();
                isUpperRangeTimeValue = false ;
                isLowerRangeTimeValue = false;
            }
        }

        #endregion

        #region BASE STUFF
        /// <summary>
        /// On an encoder change for a Spark camera, choosing a high-quality stream asks the broker
        /// for a slot. If the maximum is reached, it asks the user whether to close another stream
        /// and returns without stopping or re-querying. Leaving high quality broadcasts a release.
        /// It then stops buffering and playback and queries all recordings around the current time.
        /// </summary>
        protected override void CascadeNotificationSelectedEncoderChanged(MediaSourceEncoderViewModel oldValue, MediaSourceEncoderViewModel newValue)
        {
            if (IsSparkCamera)
            {
                if (newValue.Tags.Contains(VideoStreamTags.HighQualityStream))
                {
                    HighQualityRequest highQualityRequest = new HighQualityRequest(QuadContainerId, TilePositionInQuadContainer, true);
                    broker.Dispatch(this, highQualityRequest);

                    if (highQualityRequest.IsMaxOpenedHighQualityStreams)
                    {
                        ShowMetroMessageBoxInsideWindow req = new ShowMetroMessageBoxInsideWindow("The maximum number of high quality stream was reached. Close one for open this high quality stream?", Strings.Error, MessageBoxButton.OKCancel, MessageBoxImage.Hand, 0);
                        broker.Dispatch(this, req);
                        if (req.Result == MessageBoxResult.OK)
                        {
                            broker.Broadcast(this, new ShowMessageBoxesForCloseHighQualityStreamRequest());
                        }

                        return;
                    }
                }
                else
                {
                    broker.Broadcast(this, new HighQualityRequest(QuadContainerId, TilePositionInQuadContainer, false));
                }
            }

            // Runs after buffering has been stopped, or straight away when there is no buffering
            // to stop. It stops playback if possible and then re-queries all recordings in the
            // tickbar window.
            System.Action callbackOnStop = () =>
            {
                if (CanStop)
                    Stop();

                DateTime startTimeSpan = DateTime.MinValue;
                DateTime endTimeSpan = DateTime.MinValue;

                try
                {
                    CalculateTickbarRecordingsQueryTimeSpanValues(CurrentTimeUTC, ref startTimeSpan, ref endTimeSpan);

                    GetRecordings(RecordingsQueryType.AllRecordings, startTimeSpan, endTimeSpan, true);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Cannot calculate tickbar timespan values. Details: {0}", ex.Message), ex);
                }
            };

            if (CanStopBufferingStopBufferedPlaybackAndResetBufferingProperties)
                StopBufferingStopBufferedPlaybackAndResetBufferingProperties(callbackOnStop);
            else
            {
                ResetBufferingProperties();
                callbackOnStop.Invoke();
            }
        }

        /// <summary>
        /// Tracks the finger count; a higher count than before means a new finger touched down. The
        /// first finger at zoom 1 or less records a swipe start point. Three fingers start a 50 ms
        /// timer whose handler detaches itself and toggles the touch toolbar only if three fingers
        /// are still down.
        /// </summary>
        public virtual void TouchEvent(TouchEventBehaviourArgs args)
        {
            if (args != null)
            {
                if (args.FingerCount > fingerCount)
                {
                    lastDateTimeOfTouchEvent = args.DateTimeOfTouchEvent;
                    fingerCount = args.FingerCount;

                    if (fingerCount == 1 && ZoomLevel <= 1 && args.TouchAction == TouchAction.Down)
                    {
                        initialTouchFlushPoint = args.TouchEventArgs.GetTouchPoint((FrameworkElement)args.TouchEventArgs.OriginalSource);
                    }

                    if (fingerCount == 3)
                    {
                        EventHandler ticks = null;
                        ticks = (sender, e) =>
                        {
                            timer.Tick -= ticks;
                            timer.Stop();
                            if (fingerCount == 3)
                            {
                                IsToolbarTouchVisible = !IsToolbarTouchVisible;
                            }
                        };

                        timer.Tick += ticks;
                        timer.Interval = TimeSpan.FromMilliseconds(50);
                        timer.Start();
                    }

                    // Any touch with more than one finger disables the swipe, so lifting the
                    // fingers afterwards does not step frames.
                    enableTouchFlush = true;
                    if (fingerCount > 1)
                    {
                        enableTouchFlush = false;
                        return;
                    }
                }
                else
                {
                    // On lifting a single finger, the horizontal travel decides the step. Starting
                    // at X 300 and ending at X 400 gives −100, so moving right steps to the
                    // previous frame and moving left steps to the next. Travel within
                    // ±FLUSH_MIN_VALUE does nothing.
                    if (fingerCount == 1 && ZoomLevel <= 1 && enableTouchFlush && args.TouchAction == TouchAction.Up && initialTouchFlushPoint != null)
                    {
                        double difference = initialTouchFlushPoint.Position.X - args.TouchEventArgs.GetTouchPoint((FrameworkElement)args.TouchEventArgs.OriginalSource).Position.X;
                        if (difference < -FLUSH_MIN_VALUE)
                        {
                            if (CanGetPreviousFrame)
                                GetPreviousFrame();
                        }
                        else if (difference > FLUSH_MIN_VALUE)
                        {
                            if (CanGetNextFrame)
                                GetNextFrame();
                        }

                    }

                    // Lowering the stored count lets the next touch-down be seen as an increase
                    // again.
                    fingerCount = args.FingerCount;
                }
            }
        }

        public void MouseDoubleClick(MouseDoubleClickBehaviourArgs args)
        {
        }

        public void MouseRightButtonUpOnTimeLine(MouseRightButtonUpBehaviourArgs args)
        {
            // Right-clicking the timeline closes any open popup.
            if (IsGenericPopupOpen)
                CloseAllPopup();

            if (!IsTouchControlEnable)
            {
                bool isMouseLeftButtonPressed = args.MouseLeftButton == MouseButtonState.Pressed;
            }
        }

        private void UpdateCameraPlaybackToolbarContextMenuValues()
        {
        }
        #endregion

        #region Popup DateTime
        public void PreviewMouseLeftButtonDownPopupDateTime(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            // Pauses playback as soon as the user presses inside the date-time popup.
            if (MediaSourceStatus == MediaSourceStatus.Playing)
                PauseCommandSelf();
        }

        public void PreviewMouseLeftButtonUpCalendar(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            // A WPF Calendar item can keep mouse capture after a click; releasing it lets the next
            // click reach other controls.
            if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
                Mouse.Capture(null);
        }
        #endregion
    }
}
