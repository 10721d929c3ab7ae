/*
 * Wires a playback view model to its tickbar, toolbar popups, play/pause and the time range used
 * for export and deletion. When the tickbar is attached, the code keeps a SizeChanged subscription
 * on it, builds thumbnails and queries recordings and alarms for a window derived from the
 * tickbar's timeline. Play/pause either starts or resumes buffering through the buffering monitor,
 * or plays, pauses and resumes directly. The selected range
 * (StartTimeSelectedUTC/StopTimeSelectedUTC) is shared by the range commands, the slider pixel
 * mapping in SetRangeSliderValues, deletion and export.
 * CalculateTickbarRecordingsQueryTimeSpanValues throws unless the tickbar is loaded, and the
 * rendering and stream-change handlers catch and log that case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.UserControls.Behaviour;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils.MVVM.Behaviour;
using Topics.Radical.Linq;

namespace Spark.UserControls
{
    /// <summary>
    ///     Manages:
    ///     - content playback (play, pause, resume, stop) with context menus
    ///     - export of recordings
    ///     - buffered playback
    /// </summary>
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel
    {
        /// <summary>
        /// Handles load and unload of a tickbar instance. A load with a different instance moves
        /// the SizeChanged subscription from the old tickbar to the new one. It then builds
        /// thumbnails and queues a recordings query, and sizes the thumbnail popups. A load with
        /// the same instance changes nothing. An unload clears the reference only when it is for
        /// the instance currently held.
        /// </summary>
        public virtual void SparkTickBarLoaded(SparkTickBarLoadedBehaviourArgs args)
        {
            log.DebugFormat("SparkTickBarLoaded() - this.SparkTickar: {0} - this.isSparkTickBarLoaded: {1} - args.SparkTickBarInstance: {2} - args.IsLoaded: {3}",
               this.SparkTickBar == null ? "null" : "not null",
               this.isSparkTickBarLoaded,
               args.SparkTickBarInstance == null ? "null" : "not null",
               args.IsLoaded);
            
            if (args.IsLoaded)
            {                
                //if tickbar has been loaded and sparkTickBarInstance is not null and different from the current one update TickBar in ThumbnailService
                if (this.SparkTickBar != args.SparkTickBarInstance)
                {
                    // Unsubscribe the old tickbar before replacing it, or it would keep raising
                    // SizeChanged into this view model alongside the new one.
                    if(this.SparkTickBar != null)
                    {
                        this.SparkTickBar.SizeChanged -= this.SparkTickBar_SizeChanged;
                    }
                    this.SparkTickBar = args.SparkTickBarInstance;
                    // A load event may carry a null instance; the else branch then marks the
                    // tickbar as not loaded, leaving SparkTickBar null.
                    if (this.SparkTickBar != null)
                    {
                        isSparkTickBarLoaded = true;
                        this.SparkTickBar.SizeChanged += this.SparkTickBar_SizeChanged;
                        if (CanCreateThumbnailsObject)
                        {
                            this.CreateThumbnailsObjects(args.SparkTickBarInstance);

                            // The query is queued on the thread pool. The first-request case calls
                            // GetRecordingsAndAlarms from the pool thread. The normal case moves
                            // to the dispatcher before reading the tickbar's timeline properties.
                            ThreadPool.QueueUserWorkItem( o =>
                                                          {
                                                              // On the first request, when parameters ask to start
                                                              // at the last recording's start time, the query has
                                                              // no time window; the borders come from the query
                                                              // type instead, and the dispatcher path is skipped.
                                                              if (this.parameters.UseTheStartTimeOfTheLastRecordingAsStartTime &&
                                                                  this.isTheFirstRecordingsRequest)
                                                              {
                                                                  GetRecordingsAndAlarms(
                                                                      RecordingsQueryType
                                                                          .AllRecordingsAndAlarmsWithDesiredUsableRangeBorders);
                                                                  return;
                                                              }

                                                              // The second argument is a condition that the view
                                                              // model is not disposed at the time of the call.
                                                              dispatcher.SafeAccessAsync(() =>
                                                              {
                                                                  DateTime? newTickBarStartTime = null;
                                                                  DateTime? newTickBarStopTime = null;

                                                                  try
                                                                  {
                                                                      // Two ways to build the window. If both timeline
                                                                      // bounds are set, each is widened by one
                                                                      // TickBarTimeSpan. For example, a timeline of
                                                                      // 10:00–10:30 with a 30-minute span gives
                                                                      // 09:30–11:00. Otherwise, if the tickbar's current
                                                                      // time is set and equals CurrentTimeUTC, the window
                                                                      // is centred on it.
                                                                      if (args.SparkTickBarInstance.StartUTCTimeOfTimeLine != DateTime.MinValue &&
                                                                          args.SparkTickBarInstance.EndUTCTimeOfTimeLine != DateTime.MaxValue)
                                                                      {
                                                                          newTickBarStartTime =
                                                                              args.SparkTickBarInstance.StartUTCTimeOfTimeLine.Add(
                                                                                  -args.SparkTickBarInstance.TickBarTimeSpan);
                                                                          newTickBarStopTime =
                                                                              args.SparkTickBarInstance.EndUTCTimeOfTimeLine.Add(
                                                                                  args.SparkTickBarInstance.TickBarTimeSpan);
                                                                      }
                                                                      else if (args.SparkTickBarInstance.CurrentUTCDateTime != DateTime.MinValue &&
                                                                               args.SparkTickBarInstance.CurrentUTCDateTime == this.CurrentTimeUTC)
                                                                      {
                                                                          // Centred window: current ± (half span + full span).
                                                                          // For example, 12:00 with a 1 h span and 30 min half
                                                                          // span gives 10:30–13:30.
                                                                          newTickBarStartTime =
                                                                              args.SparkTickBarInstance.CurrentUTCDateTime -
                                                                              args.SparkTickBarInstance.TickbarHalfTimeSpan -
                                                                              args.SparkTickBarInstance.TickBarTimeSpan;
                                                                          newTickBarStopTime =
                                                                              args.SparkTickBarInstance.CurrentUTCDateTime +
                                                                              args.SparkTickBarInstance.TickbarHalfTimeSpan +
                                                                              args.SparkTickBarInstance.TickBarTimeSpan;
                                                                      }
                                                                  }
                                                                  catch (Exception)
                                                                  {
                                                                  }

                                                                  // Runs even if both ifs failed or the arithmetic
                                                                  // threw, since the catch swallows the error. The
                                                                  // bounds may then both be null. The start may also
                                                                  // be set with a null stop, if only the second Add
                                                                  // overflowed the DateTime range.
                                                                  GetRecordingsAndAlarms(
                                                                      RecordingsQueryType
                                                                          .AllRecordingsAndAlarms,
                                                                      newTickBarStartTime,
                                                                      newTickBarStopTime);
                                                              }, () => !this.disposed);
                                                          });
                        }
                        // Both thumbnail popups take the tickbar's current ActualWidth when it is
                        // attached.
                        if (ThumbnailsPopupViewModel != null)
                        {
                            ThumbnailsPopupViewModel.Width = SparkTickBar.ActualWidth;
                        }

                        if (ThumbnailsPreviewPopupViewModel != null)
                        {
                            ThumbnailsPreviewPopupViewModel.Width = SparkTickBar.ActualWidth;
                        }
                    }                    
                    else
                    {
                        this.isSparkTickBarLoaded = false;
                    }
                }                                
            }
            else
            {
                // In full screen an unload is ignored, so the tickbar reference, the loaded flag
                // and the SizeChanged subscription all stay in place.
                if (IsFullScreen)
                {
                    return;
                }
                // An unload event from an instance other than the held one, such as a stale
                // tickbar, is ignored.
                if (this.SparkTickBar == args.SparkTickBarInstance)
                {
                    if (this.SparkTickBar != null)
                    {
                        this.SparkTickBar.SizeChanged -= this.SparkTickBar_SizeChanged;
                        this.SparkTickBar = null;
                        this.isSparkTickBarLoaded = false;
                    }
                }                
            }
        }
        /// <summary>
        /// True only while a tickbar is loaded and CurrentTimeUTC has moved at least
        /// TickBarTimeSpan away from timeUTCToReferenceForNewSdkRequest, in either direction. For
        /// example, with reference 10:00 and span 15 min, 10:15 or 09:45 gives true, 10:10 gives
        /// false. Without a loaded tickbar it is always false.
        /// </summary>
        protected bool IsCurrentTimeOutsideTickbarRecordingsQueryTimeSpan
        {
            get
            {
                if (this.SparkTickBar != null && isSparkTickBarLoaded)
                {
                    return Math.Abs(this.CurrentTimeUTC.Ticks - this.timeUTCToReferenceForNewSdkRequest.Ticks) >= this.TickBarTimeSpan.Ticks;
                }

                return false;
            }            
        }

        /// <summary>
        /// Writes a window centred on currentTimeUtc, ± sparkTickbarCenteredTimeSpan; for example,
        /// 12:00 with 20 min gives 11:40–12:20. Precondition: isSparkTickBarLoaded. Otherwise it
        /// throws InvalidOperationException and leaves both ref arguments unchanged; callers in
        /// this class catch and log that exception.
        /// </summary>
        protected void CalculateTickbarRecordingsQueryTimeSpanValues(DateTime currentTimeUtc, ref DateTime startOfTimeSpan, ref DateTime endOfTimeSpan)
        {
            if (isSparkTickBarLoaded)
            {
                startOfTimeSpan = currentTimeUtc - this.sparkTickbarCenteredTimeSpan;
                endOfTimeSpan = currentTimeUtc + this.sparkTickbarCenteredTimeSpan;
            }
            else
            {
                throw new InvalidOperationException("Cannot calculate tickbar time span values because the tickbar is null or not loaded yet. ");
            }
        }

        /// <summary>
        /// Stores the timeline width used by the pixel arithmetic in SetRangeSliderValues. Slider
        /// positions are recomputed only when the range is shown. Null args and calls after
        /// disposal are ignored.
        /// </summary>
        public void TimeLineSizeChanged(FrameworkElementSizeBehaviourArgs args)
        {
            if (args != null && !disposed)
            {
                TimeLineWidth = args.FrameworkElementSize.Width;
                if (ShowRangeTime)
                {
                    SetRangeSliderValues();
                }
            }
        }

        public bool CanOpenPopupZoomSlider => true;

        /// <summary>
        /// Toggle pattern shared by the popup commands. If IsGenericPopupOpen is false, this popup
        /// opens. If it is true and this popup is the open one, it closes. If another popup is
        /// open, all popups close first and this one opens, so at most one of these flags stays
        /// set.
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

        public bool CanOpenPopupSpeedSlider => true;

        /// <summary>
        /// Same toggle as OpenPopupZoomSlider, applied to the speed slider flag.
        /// </summary>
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

        /// <summary>
        /// Only clears the date/time flag; other popups are left as they are.
        /// </summary>
        public void CloseDateTimePopup()
        {
            IsOpenPopupDateTimePlayback = false;
        }

        /// <summary>
        /// Same toggle as OpenPopupZoomSlider, applied to the date/time playback popup flag.
        /// </summary>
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
        

        public bool CanShowTickbarFlyout => !this.disposed;

        /// <summary>
        /// Same toggle as the popup commands, except that with no generic popup open the flyout is
        /// only set when not already open. So this branch never closes the flyout.
        /// </summary>
        public void ShowTickbarFlyout()
        {
            if (!IsGenericPopupOpen)
            {
                if (!IsOpenFlyoutTickbar)
                {
                    IsOpenFlyoutTickbar = true;
                }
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

        /// <summary>
        /// Play/pause is disabled without a player. It is also disabled while buffering is enabled
        /// and the time has not moved since a buffered start was requested at CurrentTimeUTC,
        /// because PlayPause stores that time. When a recording or a local download is available,
        /// an expired source falls back to IsRecordingAvailable. Otherwise a camera recording must
        /// contain a point 30 ms ahead of the current time; at 10:00:00.000 the probe is
        /// 10:00:00.030.
        /// </summary>
        public virtual bool CanPlayPause
        {
            get
            {
                if (playbackPlayer == null)
                {
                    return false;
                }

                if (IsBufferingEnabled && CurrentTimeUTC == bufferingRequestedStartTime)
                {
                    return false;
                }

                if (IsRecordingAvailable || IsLocallyDownloadedInCurrentTime)
                {
                    if(MediaSourceStatus == MediaSourceStatus.AvailableExpired)
                    {
                        return IsRecordingAvailable;
                    }
                    return (CameraRecordings != null && CameraRecordings.Count > 0 && CameraRecordings.Where(rec=> rec.IsDateTimeInRange(CurrentTimeUTC.AddMilliseconds(30))).Any());
                }
                else
                {
                    return IsRecordingAvailable;                    
                }
            }
        }

        /// <summary>
        /// Dispatch order: if playing, pause and return. With no recording at the current time,
        /// only log. If buffering can start, resume or start buffering. If paused, resume, or
        /// replay when the play scale changed. Otherwise start playback at CurrentTimeUTC.
        /// </summary>
        public virtual void PlayPause()
        {
            if (IsPlaying)
            {
                PauseCommandSelf();
                return;
            }

            if (recordingViewModelInCurrentTime != null)
            {
                if (CanStartBuffering)
                {
                    // The current recording is an already buffered range, so the upgradeable lock
                    // keeps the recordings state stable while deciding whether to play it or
                    // re-buffer.
                    if (recordingViewModelInCurrentTime is BufferedRecordingTimeRange)
                    {
                        currentRecordingsLock.EnterUpgradeableReadLock();
                        try
                        {

                            // Play the buffered data directly unless the time sits exactly at the
                            // range's stop and no buffering of that same recording is in progress.
                            // Only that end-of-range case falls through to the re-buffer checks
                            // below.
                            if ((CurrentTimeUTC != recordingViewModelInCurrentTime.StopTimeUTC) ||
                                (CurrentTimeUTC == recordingViewModelInCurrentTime.StopTimeUTC &&
                                 CurrentBufferedRecording != null &&
                                 CurrentBufferedRecording.IsTheSameRecording(recordingViewModelInCurrentTime) &&
                                 IsBuffering))
                            {
                                Playback(CurrentTimeUTC, PlayScale);
                                return;
                            }

                            // New buffering is considered only when there are no buffering
                            // statistics, or when CurrentTimeUTC lies outside
                            // [DownloadUtcStartTime, LastDownloadedUtcFrameTime]. Inside that span
                            // nothing is sent.
                            if (lastBufferingStatisticsArgs == null || 
                                (lastBufferingStatisticsArgs != null && 
                                ((CurrentTimeUTC < lastBufferingStatisticsArgs.DownloadUtcStartTime || 
                                  CurrentTimeUTC > lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime))))
                            {
                                var trFound = FindCameraRecordingViewModel(CurrentTimeUTC);
                                if (trFound != null)
                                {
                                    // Buffering starts only if the recording found at the current
                                    // time continues more than FLUSH_MIN_VALUE milliseconds past
                                    // it; a shorter tail sends nothing.
                                    if (trFound.StopTimeUTC > CurrentTimeUTC.AddMilliseconds(FLUSH_MIN_VALUE))
                                    {
                                        var theTime = CurrentTimeUTC;

                                        // Buffering for the same encoder is refused if the monitor
                                        // reports it running for another entity; the error message
                                        // and flag are set instead.
                                        if (SelectedStream != null && !bufferingMonitor.IsBufferingRunningForCameraEncoderOnAnotherEntity(SelectedStream.Uid, this))
                                        {
                                            if (CanStartBufferingBasedOnActualPlayScale())
                                            {
                                                // These flags are set before the stop-and-start
                                                // call. bufferingRequestedStartTime equal to
                                                // CurrentTimeUTC disables CanPlayPause until the
                                                // time moves.
                                                isResumingBufferingOfAnOlderBufferedRecording = true; 
                                                bufferingRequestedStartTime = CurrentTimeUTC;
                                                startBufferingAlreadySent = true;
                                                StopBufferingStopBufferingPlaybackAndStartBuffering(trFound, theTime);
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
                            // Releases the lock on every path, including the early return after
                            // Playback.
                            currentRecordingsLock.ExitUpgradeableReadLock();
                        }
                    }
                    else
                    {
                        // Not yet buffered: same encoder check, then buffering starts at the
                        // current time for the current recording.
                        if (SelectedStream != null && !bufferingMonitor.IsBufferingRunningForCameraEncoderOnAnotherEntity(SelectedStream.Uid, this))
                        {
                            if (CanStartBufferingBasedOnActualPlayScale())
                            {
                                bufferingRequestedStartTime = CurrentTimeUTC;
                                startBufferingAlreadySent = true;
                                StopBufferingStopBufferingPlaybackAndStartBuffering(recordingViewModelInCurrentTime, CurrentTimeUTC);
                                log.Info("Play command with buffering send to " + DeviceName + " at " + CurrentTime);
                            }
                        }
                        else
                        {
                            BufferingErrorMessage = Strings.IsBufferingForCameraEncoderRunningOnAnotherTileMessage;
                            IsBufferingInError = true;
                        }
                    }
                }
                else if (IsPaused)
                {
                    // lastPlayScale is compared so that a scale changed while paused restarts
                    // playback with the new scale instead of resuming at the old one.
                    if (PlayScale != lastPlayScale)
                    {
                        Playback(PlayScale);
                    }
                    else
                    {
                        Resume();
                    }
                }
                else
                {
                    Playback(CurrentTimeUTC, PlayScale);
                }
            }
            else
            {
                log.Info("Play command not sent to " + DeviceName + " because encoder " + SelectedStream?.Name + " is not available in current time: " + CurrentTime);
            }

        }

        public bool CanMoveRangeTime => ShowRangeTime;

        /// <summary>
        /// Shifts the selection to start at the current time and keeps its length. For example,
        /// 10:00–10:05 with current 11:00 becomes 11:00–11:05, still 5 minutes. It then refreshes
        /// the slider and closes the export popup.
        /// </summary>
        public void MoveRangeTime()
        {
            var duration = StopTimeSelectedUTC - StartTimeSelectedUTC;
            
            StartTimeSelectedUTC = CurrentTimeUTC;
            StopTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(duration.TotalMilliseconds);
            DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;

            SetRangeSliderValues();

            this.IsOpenVideoExportPopup = false;
        }

        /// <summary>
        /// Requires the current time to be before the stop, so the new start keeps a positive
        /// duration; with stop 10:05, current 10:06 is refused.
        /// </summary>
        public bool CanMoveStartTimeOfRangeTime => ShowRangeTime && CurrentTimeUTC < StopTimeSelectedUTC;

        public void MoveStartTimeOfRangeTime()
        {
            StartTimeSelectedUTC = CurrentTimeUTC;
            DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;

            SetRangeSliderValues();

            this.IsOpenVideoExportPopup = false;
        }

        /// <summary>
        /// Mirror of the start rule: the new stop must come after the start.
        /// </summary>
        public bool CanMoveStopTimeOfRangeTime => ShowRangeTime && CurrentTimeUTC > StartTimeSelectedUTC;

        public void MoveStopTimeOfRangeTime()
        {
            StopTimeSelectedUTC = CurrentTimeUTC;
            DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;

            SetRangeSliderValues();
            
            this.IsOpenVideoExportPopup = false;
        }

        public bool CanGoToSelectedExportTime => true;

        /// <summary>
        /// Moves playback time to the selection start and closes the export popup.
        /// </summary>
        public void GoToSelectedExportTime()
        {
            MoveCurrentTimeTo(StartTimeSelectedUTC);
            this.IsOpenVideoExportPopup = false;
        }

        /// <summary>
        /// Enabled only while SetRangeSliderValues reports the selection as lying past the right
        /// edge of the visible timeline.
        /// </summary>
        public bool CanGoToFutureSelectedTime => IsRightArrowSelectedRangeVisibility;

        /// <summary>
        /// Despite the name it does not move time; it toggles the export popup with the same
        /// pattern as OpenPopupZoomSlider.
        /// </summary>
        public void GoToFutureSelectedTime()
        {
            if (!IsGenericPopupOpen)
            {
                this.IsOpenVideoExportPopup = true;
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

        /// <summary>
        /// Enabled only while the selection lies before the left edge of the visible timeline.
        /// </summary>
        public bool CanGoToPastSelectedTime => IsLeftArrowSelectedRangeVisibility;

        /// <summary>
        /// Same export popup toggle as GoToFutureSelectedTime.
        /// </summary>
        public void GoToPastSelectedTime()
        {
            if (!IsGenericPopupOpen)
            {
                this.IsOpenVideoExportPopup = true;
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

        public bool CanDeleteRecording => ShowRangeTimeForRightToBeForgotten;

        /// <summary>
        /// Asks for confirmation and reads messageBox.Result as soon as Dispatch returns. On OK it
        /// issues one DataErase per distinct parent archive of the input's recorded streams,
        /// passing that archive's stream uids and the selected range.
        /// </summary>
        public void DeleteRecording()
        {
                var messageBox = new ShowMetroMessageBoxInsideWindow(Strings.QuestionDeleteRecording, Strings.Warning, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                broker.Dispatch(this, messageBox);

            if (messageBox.Result == MessageBoxResult.OK)
            {
                var recStreams = VideoInput.RecordedStreams;

                // Distinct on the parent archives gives one erase request per archive; the inner
                // Where then picks the streams whose ArchiveUid matches.
                recStreams.Select(rs => rs.ParentArchive).Distinct().ForEach(
                    a =>
                        {
                            var recorderedStreams =
                                recStreams.Where(rs => rs.ArchiveUid == a.Uid);

                            a.DataErase(recorderedStreams.Select(rs => rs.Uid).ToList(), StartTimeSelectedUTC,
                                        StopTimeSelectedUTC).ContinueWith(t =>
                                                                              {
                                                                                  // Each request ends in one of three error paths or
                                                                                  // silence. The same error box is broadcast when no
                                                                                  // answer arrived, when the command was not sent, or
                                                                                  // when any per-command result is false. Nothing is
                                                                                  // shown on full success.
                                                                                  if (!t.Result.AnswerReceived)
                                                                                  {
                                                                                      var showMessageBox =
                                                                                          new ShowMetroMessageBoxInsideWindow(
                                                                                              Strings.ErrorWhileDeletingRecording,
                                                                                              Strings.Error,
                                                                                              MessageBoxButton.OK,
                                                                                              MessageBoxImage.Error);
                                                                                      broker.Broadcast(this, showMessageBox);
                                                                                  }
                                                                                  else if (!t.Result.CommandSent)
                                                                                  {
                                                                                      var showMessageBox =
                                                                                          new ShowMetroMessageBoxInsideWindow(
                                                                                              Strings.ErrorWhileDeletingRecording,
                                                                                              Strings.Error,
                                                                                              MessageBoxButton.OK,
                                                                                              MessageBoxImage.Error);
                                                                                      broker.Broadcast(this, showMessageBox);
                                                                                  }
                                                                                  else
                                                                                  {
                                                                                      if (
                                                                                          t.Result.
                                                                                              ListOfCommandSuccededResult.
                                                                                              Any(r => r.Item2 == false))
                                                                                      {
                                                                                          var showMessageBox =
                                                                                              new ShowMetroMessageBoxInsideWindow(
                                                                                                  Strings.ErrorWhileDeletingRecording,
                                                                                                  Strings.Error,
                                                                                                  MessageBoxButton.OK,
                                                                                                  MessageBoxImage.Error);
                                                                                          broker.Broadcast(this,
                                                                                                           showMessageBox);
                                                                                      }
                                                                                  }
                                                                              });
                        });
            }
        }

        /// <summary>
        /// Toggling the download range needs export privileges and a live view model.
        /// </summary>
        public bool CanShowRangeTimeForDownloadButton => (!this.disposed && AreExportPrivilegesAcquired);

        public void ShowRangeTimeForDownloadButton()
        {
            ShowRangeTimeForDownload = !ShowRangeTimeForDownload;
        }

        public bool CanDownloadRecordings => ShowRangeTimeForDownload;

        /// <summary>
        /// Builds the export options view, initialised with the device, input, recorded stream and
        /// selected range. It then broadcasts a window message hosting it with start and cancel
        /// actions.
        /// </summary>
        public void DownloadRecordings()
        {
            VideoExportOptionsViewModel videoExportOptionsViewModelInstance = null;
            // Arguments are evaluated left to right, so GetUserControl runs first. The StartExport
            // and Cancel method groups are bound to whatever instance the initializer stored by
            // then. The Can lambdas read the variable later, when they are called.
            var vwm =
                new ShowFrameworkElementInsideMetroWindow(
                    userControlResolver.GetUserControl<VideoExportOptionsView, VideoExportOptionsViewModel>(
                        vm =>
                        {
                            vm.Initialize(
                                this.Device,
                                this.VideoInput,
                                this.selectedRecordedStream,
                                this.StartTimeSelectedUTC,
                                this.StopTimeSelectedUTC);

                            videoExportOptionsViewModelInstance = vm;
                        }),
                    () => videoExportOptionsViewModelInstance.CanStartExport,
                    videoExportOptionsViewModelInstance.StartExport,
                    () => videoExportOptionsViewModelInstance.CanCancel,
                    videoExportOptionsViewModelInstance.Cancel
                    );

            broker.Broadcast(this, vwm);
        }

        protected void ResetRangeTime()
        {
            // Centres a 200-pixel selection on the current time. For example, at 1000 ms per pixel
            // this is current ±100 s, giving a 200 s duration.
            StartTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(-100 * MillisecondsForOnePixel);
            StopTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(100 * MillisecondsForOnePixel);

            DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
        }

        /// <summary>
        /// Maps the selection to slider positions on a timeline centred on CurrentTimeUTC, where
        /// position = TimeLineWidth/2 − (CurrentTimeUTC − t)/MillisecondsForOnePixel. Selections
        /// off screen get sentinel positions and arrow flags. A hidden range clears both arrows.
        /// </summary>
        protected void SetRangeSliderValues()
        {
            if (!ShowRangeTime)
            {
                IsRightArrowSelectedRangeVisibility = false;
                IsLeftArrowSelectedRangeVisibility = false;

                OnPropertyChanged(() => CanGoToFutureSelectedTime);
                OnPropertyChanged(() => CanGoToPastSelectedTime);

                isExternalSetSliderValues = false;
            }

            else
            {
                // If either bound is still DateTime.MinValue, nothing is changed, including
                // isExternalSetSliderValues.
                if (StartTimeSelectedUTC != DateTime.MinValue && StopTimeSelectedUTC != DateTime.MinValue)
                {
                    // isExternalSetSliderValues is false while the values are written and becomes
                    // true afterwards.
                    isExternalSetSliderValues = false;

                    // The left edge is current − half the width in pixels. A selection ending
                    // before it is off screen to the left, and both values become −1.
                    if (CurrentTimeUTC.AddMilliseconds(-TimeLineWidth / 2 * MillisecondsForOnePixel) > StopTimeSelectedUTC)
                    {
                        IsLeftArrowSelectedRangeVisibility = true;
                        IsRightArrowSelectedRangeVisibility = false;

                        SliderTimeRangeLowerValue = -1;
                        SliderTimeRangeUpperValue = -1;

                        Console.WriteLine("ATTENZIONE MODIFICA RANGE LOWER E RANGE UPPER a -1!!!!!");
                    }
                        else if (CurrentTimeUTC.AddMilliseconds(TimeLineWidth/2*MillisecondsForOnePixel) < StartTimeSelectedUTC)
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

                            // Guards the division; with zero or negative milliseconds per pixel
                            // the values are left as they were.
                            if (MillisecondsForOnePixel > 0)
                            {
                                // When the lower-value flag is set only the upper value is
                                // recomputed, and the reverse for the upper flag. Both flags are
                                // cleared on mouse-up. Example: width 800, 1000 ms/px, current
                                // 12:00:00, start 11:59:00 → 400 − 60 = 340; stop 12:01:00 → 400 +
                                // 120 = 520.
                                if (isLowerRangeTimeValue)
                                {
                                    SliderTimeRangeUpperValue = TimeLineWidth/2 -
                                                                (CurrentTimeUTC - StopTimeSelectedUTC).TotalMilliseconds/
                                                                MillisecondsForOnePixel;
                                }
                                else if (isUpperRangeTimeValue)
                                {
                                    SliderTimeRangeLowerValue = TimeLineWidth/2 -
                                                                (CurrentTimeUTC - StartTimeSelectedUTC).TotalMilliseconds/
                                                                MillisecondsForOnePixel;
                                }
                                else
                                {
                                    SliderTimeRangeLowerValue = TimeLineWidth/2 -
                                                                (CurrentTimeUTC - StartTimeSelectedUTC).TotalMilliseconds/
                                                                MillisecondsForOnePixel;
                                    SliderTimeRangeUpperValue = TimeLineWidth/2 -
                                                                (CurrentTimeUTC - StopTimeSelectedUTC).TotalMilliseconds/
                                                                MillisecondsForOnePixel;
                                }
                            }
                        }

                    // The Can properties read the arrow flags set above, so they are re-announced
                    // after every recalculation.
                    OnPropertyChanged(() => CanGoToFutureSelectedTime);
                    OnPropertyChanged(() => CanGoToPastSelectedTime);

                    isExternalSetSliderValues = true;
                }
                }
            }
        

        /// <summary>
        /// WaitOne(0) tests the event without blocking. If it is set, it is reset and both drag
        /// flags are cleared, so the next SetRangeSliderValues recomputes both slider values.
        /// </summary>
        public void PreviewMouseLeftButtonUpRangeSlider(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            if (!this.disposed)
            {
                if (eventNewPanWithSelectedRangeTime != null)
                {
                    if (eventNewPanWithSelectedRangeTime.WaitOne(0))
                    {
                        eventNewPanWithSelectedRangeTime.Reset();
                        this.isUpperRangeTimeValue = false;
                        this.isLowerRangeTimeValue = false;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches handlers before releasing and disposing the player. Player is then set to null,
        /// so a second call does nothing.
        /// </summary>
        protected override void OnCloseRendering()
        {
            if (Player != null)
            {
                DetachPlayerEventHandlers(Player);

                ReleasePlayer(Player);
                Player.Dispose();
                Player = null;
            }
        }

        /// <summary>
        /// Only with a selected recorded stream. The action stops playback if possible, then on the
        /// dispatcher resets the recordings state and queries all recordings around the current
        /// time.
        /// </summary>
        protected override void OnOpenRendering()
        {
            if (selectedRecordedStream != null)
            {
                Action startVisualAction = () =>
                    {
                        if (CanStop)
                        {
                            Stop();
                        }


                            // The second argument is a condition that the view model is not
                            // disposed at the time of the call.
                            dispatcher.SafeAccessAsync(() =>
                            {
                                try
                                {
                                    // With buffering, only the buffered list is cleared. Without
                                    // it, the buffered stream is dropped and the base class is
                                    // reinitialised with the selected stream.
                                    if (IsBufferingEnabled)
                                    {
                                        ClearBufferedRecordings();
                                        BufferedRecordings = new List<BufferedRecordingTimeRange>();
                                    }
                                    else
                                    {
                                        selectedBufferedRecordedStream = null;
                                        base.Initialize(selectedRecordedStream, DeviceName,
                                            parameters.SelectedControlKeyboardUid);
                                    }
                                    ClearCameraRecordings();
                                    CameraRecordings = new List<RecordingTimeRange>();
                                    IsRecordingAvailable = false;
                                    IsSelectedRecordedStreamExpired = false;
                                    IsSelectedRecordedStreamNodeConnected = selectedRecordedStream.IsConnected;
                                    this.previousRecordingsViewModelUpdateGetFrameTimestamp = DateTime.MinValue;
                                    // Resetting lastPlayScale to 1 makes PlayPause's scale
                                    // comparison start from the default.
                                    lastPlayScale = 1;

                                    var newTickBarStartTime = DateTime.MinValue;
                                    var newTickBarStopTime = DateTime.MinValue;

                                    // Throws if the tickbar is not loaded. The catch below then
                                    // logs it, and no query is made, although the state above is
                                    // already reset.
                                    CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC,
                                        ref newTickBarStartTime, ref newTickBarStopTime);

                                    this.GetRecordingsAndAlarms(RecordingsQueryType.AllRecordings,
                                        newTickBarStartTime,
                                        newTickBarStopTime);
                                }
                                catch (Exception ex)
                                {
                                    log.Error(
                                        String.Format(
                                            "Cannot calculate tickbar timespan values. Details: {0}", ex.Message), ex);
                                }
                            }, () => !this.disposed);
                    };

                // When possible, buffering is stopped first and startVisualAction is handed to
                // that call. Otherwise buffering properties are reset and the action runs at once.
                if (CanStopBufferingStopBufferedPlaybackAndResetBufferingProperties)
                {
                    StopBufferingStopBufferedPlaybackAndResetBufferingProperties(startVisualAction, false);
                }
                else
                {
                    ResetBufferingProperties();
                    startVisualAction();
                }
            }
        }

        /// <summary>
        /// Same reset and re-query as OnOpenRendering for a newly selected stream. Streams that are
        /// not RecordedStreamViewModel are ignored.
        /// </summary>
        protected override void CascadeNotificationSelectedStreamChanged(StreamViewModel oldValue, StreamViewModel newValue)
        {
            var newRecordedStreamVm = newValue as RecordedStreamViewModel;

            if (newRecordedStreamVm != null)
            {
                Action startVisualStream = () =>
                    {
                        if (CanStop)
                        {
                            Stop();
                        }

                            // The second argument is a condition that the view model is not
                            // disposed at the time of the call.
                            dispatcher.SafeAccessAsync(() =>
                            {
                                try
                                {
                                    // selectedRecordedStream switches only inside the deferred
                                    // action, so until it runs the old stream is still the
                                    // selected one.
                                    selectedRecordedStream = newRecordedStreamVm.RecordedStream;
                                    if (IsBufferingEnabled)
                                    {
                                        ClearBufferedRecordings();
                                        BufferedRecordings = new List<BufferedRecordingTimeRange>();
                                    }
                                    else
                                    {
                                        selectedBufferedRecordedStream = null;
                                        base.Initialize(selectedRecordedStream, DeviceName,
                                            parameters.SelectedControlKeyboardUid);
                                    }
                                    ClearCameraRecordings();
                                    CameraRecordings = new List<RecordingTimeRange>();
                                    IsRecordingAvailable = false;
                                    IsSelectedRecordedStreamExpired = false;
                                    IsSelectedRecordedStreamNodeConnected = selectedRecordedStream.IsConnected;
                                    this.previousRecordingsViewModelUpdateGetFrameTimestamp = DateTime.MinValue;
                                    this.lastPlayScale = 1;

                                    var newTickBarStartTime = DateTime.MinValue;
                                    var newTickBarStopTime = DateTime.MinValue;

                                    // Throws if the tickbar is not loaded. The catch below then
                                    // logs it, and no query is sent for the new stream.
                                    CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC,
                                        ref newTickBarStartTime, ref newTickBarStopTime);

                                    this.GetRecordingsAndAlarms(RecordingsQueryType.AllRecordings,
                                        newTickBarStartTime,
                                        newTickBarStopTime);
                                }
                                catch (Exception ex)
                                {
                                    log.Error(
                                        String.Format(
                                            "Cannot calculate tickbar timespan values. Details: {0}", ex.Message), ex);
                                }
                            }, () => !this.disposed);
                    };

                // Buffering is stopped first when possible, with startVisualStream handed to that
                // call. Otherwise the properties are reset and the action runs at once.
                if (CanStopBufferingStopBufferedPlaybackAndResetBufferingProperties)
                {
                    StopBufferingStopBufferedPlaybackAndResetBufferingProperties(startVisualStream, false);
                }
                else
                {
                    ResetBufferingProperties();
                    startVisualStream();
                }
            }
        }
    }
}
