/*
 * Drives timeline navigation for a camera playback view. It jumps the current time to the previous
 * or next recording or to the start or end of the current one, opens the navigation popups, reacts
 * to changes of current time, tickbar span and recordings, and tears down on camera loss or
 * disposal. Every jump goes through MoveCurrentTimeTo, which pauses playback if needed, sets
 * CurrentTimeUTC on the dispatcher, then runs an optional follow-up on a pool thread once the
 * dispatcher work has signalled. CameraReady and CameraUnreachable switch between
 * EnablePlaybackOperations and DisablePlaybackOperations. Bound state is written on the
 * dispatcher, while waits on pause, stop and dispatcher completion happen on other threads.
 */
namespace Spark.UserControls
{
    #region Using Directives

    using System;
    using System.Net;
    using System.ServiceModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using log4net;


    using Spark;
    using Spark.Cameras;
    using Spark.Cameras.Messaging;
    using Spark.Client.Sdk;
    using Spark.Localization;
    using Spark.Sdk;
    using Spark.Sdk.Cameras.Streams;
    using Spark.Sdk.Cameras.Streams.Archive;
    using Spark.UserControls.Messaging;
    using Spark.UserControls.Presentation.ComponentModel;
    using Spark.Utils;
    using Spark.Utils.Extensions;
    using Spark.Utils.MVVM;
    using Spark.Utils.MVVM.Behaviour;

    #endregion

    /// <summary>
    /// This class hold the componant View Model for the performances
    /// </summary>
    public abstract partial class AbstractCameraPlaybackViewModel : AbstractCameraViewModel
    {
        #region Static Fields

        /// <summary>
        /// One logger is shared by all instances of the class and its derived types; it receives
        /// recording-query failures, frame-fetch exceptions and the frame-fetch trace written in
        /// RecordingsViewModelUpdate.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (AbstractCameraPlaybackViewModel));

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// PreviewMouseLeftButtonUp, event called when we left go the mouse on the slider
        /// </summary>
        /// <param name="args">
        /// </param>
        public virtual void PreviewMouseLeftButtonUpSliderPanSpeed(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            // Releasing the slider always resets the pan speed to zero and clears both direction
            // flags, even when args is null, so any panning driven by these values stops.
            SliderPanSpeedValue = 0;
            IsDecrementSliderPanSpeedValue = false;
            IsIncrementSliderPanSpeedValue = false;

            if (args != null)
            {
                var element = args.SenderElement as FrameworkElement;
                // Mouse capture is released only when a pan was in progress; if IsPan is already
                // false the element keeps whatever capture it has.
                if (IsPan)
                {
                    IsPan = false;
                    if (element != null && element.IsMouseCaptured)
                    {
                        element.ReleaseMouseCapture();
                    }
                }
            }
        }

        /// <summary>
        /// Mouse wheel Calendar behaviour
        /// </summary>
        /// <param name="args">
        /// </param>
        public void MouseWheelCalendar(MouseWheelBehaviourArgs args)
        {
            if (args != null)
            {
                // A wheel turn away from the user zooms the calendar in one level: Decade becomes
                // Year, Year becomes Month, and Month stays Month.
                if (args.MouseDelta > 0)
                {
                    var calendar = args.SenderElement as Calendar;

                    if (calendar.DisplayMode == CalendarMode.Decade)
                    {
                        calendar.DisplayMode = CalendarMode.Year;
                    }
                    else if (calendar.DisplayMode == CalendarMode.Year)
                    {
                        calendar.DisplayMode = CalendarMode.Month;
                    }
                }
                else
                {
                    // A delta of zero or less zooms out one level: Month becomes Year, Year
                    // becomes Decade, and Decade stays Decade.
                    var calendar = args.SenderElement as Calendar;

                    if (calendar.DisplayMode == CalendarMode.Month)
                    {
                        calendar.DisplayMode = CalendarMode.Year;
                    }
                    else if (calendar.DisplayMode == CalendarMode.Year)
                    {
                        calendar.DisplayMode = CalendarMode.Decade;
                    }
                }
            }
        }

        #endregion

        #region CanGoToPreviousRecording

        /// <summary>
        /// Gets or sets a value indicating whether CanGoToPreviousRecording
        /// </summary>
        public bool CanGoToPreviousRecording
        {
            get
            {
                // Backed by the GetPropertyValue/SetPropertyValue store rather than a field;
                // GoToRecordingStartTime's follow-up and DisablePlaybackOperations write it.
                return GetPropertyValue(() => CanGoToPreviousRecording);
            }
            set
            {
                SetPropertyValue(() => CanGoToPreviousRecording, value);
            }
        }

        /// <summary>
        /// Go to the previous record in tickbar
        /// </summary>
        /// <exception cref="Exception">If there is an error when moving to the previous record.</exception>
        public void GoToPreviousRecording()
        {
            // DateTime.MinValue is the sentinel for no previous recording, so the command does
            // nothing in that case.
            if (previousRecordingStartTime != DateTime.MinValue)
            {
                // No follow-up action is passed, unlike the start and stop variants, so the
                // navigation flags are refreshed only through the normal reaction to the time
                // change.
                MoveCurrentTimeTo(previousRecordingStartTime);
            }
        }

        #endregion

        #region CanGoToRecordingStartTime

        /// <summary>
        /// Gets or sets a value indicating whether CanGoToRecordingStartTime
        /// </summary>
        public bool CanGoToRecordingStartTime
        {
            get
            {
                return GetPropertyValue(() => CanGoToRecordingStartTime);
            }
            set
            {
                SetPropertyValue(() => CanGoToRecordingStartTime, value);
            }
        }

        /// <summary>
        /// Go to the start time of the corrent record in the tickbar
        /// </summary>
        /// <exception cref="Exception">If there is an error when moving on the start time of the record.</exception>
        public void GoToRecordingStartTime()
        {
            // goToRecordingStartTime is nullable; null means there is no start time to jump to,
            // and the call is a no-op.
            if (goToRecordingStartTime != null)
            {
                MoveCurrentTimeTo(
                    (DateTime)goToRecordingStartTime, 
                    () =>
                        {
                            // The follow-up runs on a pool thread after the dispatcher has applied
                            // the new time, so it queues itself back on the dispatcher before
                            // touching bound properties. It clears the flag because the cursor now
                            // sits on the start, then calls SearchRecordingEndTime so the
                            // stop-time target is recomputed from the new position.
                            dispatcher.SafeAccessAsync(
                                () =>
                                    {
                                        CanGoToRecordingStartTime = false;
                                        SearchRecordingEndTime();
                                    }, () => !disposed);
                        });
            }
        }

        #endregion

        #region CanGoToNextRecording

        /// <summary>
        /// Gets or sets a value indicating whether CanGoToNextRecording
        /// </summary>
        public bool CanGoToNextRecording
        {
            get
            {
                return GetPropertyValue(() => CanGoToNextRecording);
            }
            set
            {
                SetPropertyValue(() => CanGoToNextRecording, value);
            }
        }

        /// <summary>
        /// Go to the next record in the tickbar
        /// </summary>
        /// <exception cref="Exception">If there is an error when moving to the next record.</exception>
        public void GoToNextRecording()
        {
            // Same sentinel rule as GoToPreviousRecording: a MinValue start time means no next
            // recording, and the call does nothing.
            if (nextRecordingStartTime != DateTime.MinValue)
            {
                MoveCurrentTimeTo(nextRecordingStartTime);
            }
        }

        #endregion

        /// <summary>
        /// Move the current time to the given timestamp.
        /// If playing, the playback is paused.
        /// </summary>
        /// <param name="timestamp">Defines where the timeline cursor will move to.</param>
        /// <param name="onOperationTerminated">Define the method to be call on the end of the operation.</param>
        protected void MoveCurrentTimeTo(DateTime timestamp, Action onOperationTerminated = null)
        {
            // Any running buffering is stopped before the cursor moves; CanStopBuffering keeps
            // this from being attempted when stopping is not currently possible.
            if (IsBufferingEnabled && CanStopBuffering)
            {
                StopBuffering();
            }

            // Two paths: while playing, the move must wait for the pause to complete; otherwise
            // the time is set directly.
            if (IsPlaying)
            {
                // PauseCommandSelf only requests the pause; completion is signalled through
                // waitForPauseEvent, which is waited on from a pool thread so the dispatcher is
                // never blocked.
                PauseCommandSelf();

                ThreadPool.QueueUserWorkItem(
                    o =>
                        {
                            // Blocks until the pause is signalled. Dispose sets this event, so a
                            // move still waiting here is released when the view model is torn
                            // down.
                            waitForPauseEvent.WaitOne();

                            // The flag is set from the pool thread after the pause and before the
                            // dispatcher update is queued, so it is already true when
                            // CurrentTimeUTC changes.
                            isMoveCurrentTimeToCommand = true;

                            // asynchronous wait mechanism waiting for CurrentTime property setter to perform camera update before calling onOperationTerminated
                            var waitForDispatcher = new AutoResetEvent(false);

                            // ContextIdle priority lets all pending higher-priority dispatcher
                            // work run before the new time is applied.
                            dispatcher.SafeAccessAsync(
                                DispatcherPriority.ContextIdle,
                                () =>
                                    {
                                        // After disposal the time is not touched, but the
                                        // completion event below is still set.
                                        if (!disposed)
                                        {
                                            // A timestamp whose Kind is not Utc is passed through
                                            // ToUtcFromSpecifiedTimeZone with this view's
                                            // TimeZoneInfo; a Utc timestamp is used as is.
                                            CurrentTimeUTC = timestamp.Kind != DateTimeKind.Utc
                                                                 ? timestamp.ToUtcFromSpecifiedTimeZone(TimeZoneInfo)
                                                                 : timestamp;
                                            // The cursor has moved, so any pause caused by
                                            // reaching the end of the stream no longer applies.
                                            IsPauseForEndOfStream = false;
                                            // Resetting here means the next move made while
                                            // playing waits for a fresh pause signal instead of
                                            // passing straight through the one just consumed.
                                            waitForPauseEvent.Reset();
                                        }

                                        // Set unconditionally, even when disposed, so the thread
                                        // waiting below can never block forever.
                                        waitForDispatcher.Set();
                                    }, () => true);

                            // When there is no follow-up, the pool thread ends without waiting.
                            // Any exception from the follow-up is caught and dropped, so it cannot
                            // escape the pool thread, where an unhandled exception would end the
                            // process.
                            if (onOperationTerminated != null && !disposed)
                            {
                                try
                                {
                                    // Waits until the dispatcher action has run, so the follow-up
                                    // sees the new CurrentTimeUTC.
                                    waitForDispatcher.WaitOne();
                                    onOperationTerminated();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        });
            }
            else
            {
                // Not playing: no pause has to be awaited, so the update is queued directly from
                // the calling thread.
                var waitForDispatcher = new AutoResetEvent(false);

                dispatcher.SafeAccessAsync(
                    DispatcherPriority.ContextIdle,
                    () =>
                        {
                            if (!disposed)
                            {
                                CurrentTimeUTC = timestamp.Kind != DateTimeKind.Utc
                                                     ? timestamp.ToUtcFromSpecifiedTimeZone(TimeZoneInfo)
                                                     : timestamp;
                                // waitForPauseEvent is left alone on this path because no pause
                                // was waited for.
                                IsPauseForEndOfStream = false;
                            }

                            waitForDispatcher.Set();
                        }, () => true);

                if (onOperationTerminated != null && !disposed)
                {
                    // The wait is moved to a pool thread because the caller may itself be the
                    // dispatcher thread; waiting there would stop the queued update from ever
                    // running and the event from ever being set.
                    ThreadPool.QueueUserWorkItem(
                        o =>
                            {
                                try
                                {
                                    waitForDispatcher.WaitOne();
                                    onOperationTerminated();
                                }
                                catch (Exception)
                                {
                                }
                            });
                }
            }
        }

        #region CanGoToFirstRecording Property

        /// <summary>
        /// Gets a value indicating whether can go to first recording.
        /// </summary>
        public virtual bool CanGoToFirstRecording
        {
            get
            {
                // Always true at this level, which makes CanClickPreviousRecordingButton true as
                // well unless a derived class overrides this property.
                return true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Go to first recording.
        /// </summary>
        public virtual void GoToFirstRecording()
        {
        }

        #endregion

        #region CanGoToLastRecording Property

        /// <summary>
        /// Gets a value indicating whether can go to last recording.
        /// </summary>
        public virtual bool CanGoToLastRecording
        {
            get
            {
                // Always true here too, so CanClickNextRecordingButton is true unless a derived
                // class overrides this property.
                return true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Go to last recording.
        /// </summary>
        public virtual void GoToLastRecording()
        {
        }

        #endregion

        #region PropertyCanGoToRecordingStopTime

        /// <summary>
        /// Gets or sets a value indicating whether CanGoToRecordingStopTime
        /// </summary>
        public bool CanGoToRecordingStopTime
        {
            get
            {
                return GetPropertyValue(() => CanGoToRecordingStopTime);
            }
            set
            {
                SetPropertyValue(() => CanGoToRecordingStopTime, value);
            }
        }

        /// <summary>
        /// Go to the end time of the corrent record in the tickbar
        /// </summary>
        /// <exception cref="Exception">If there is an error when moving on the end time of the record.</exception>
        public void GoToRecordingStopTime()
        {
            // Mirror of GoToRecordingStartTime: a null target means nothing to jump to.
            if (goToRecordingStopTime != null)
            {
                MoveCurrentTimeTo(
                    (DateTime)goToRecordingStopTime,
                    () =>
                        {
                            // After landing on the stop time, this flag is cleared and the
                            // start-time target is searched again from the new position.
                            dispatcher.SafeAccessAsync(
                                () =>
                                    {
                                        CanGoToRecordingStopTime = false;
                                        SearchRecordingStartTime();
                                    }, () => !disposed);
                        });
            }
        }

        #endregion

        #region CanClickNextRecordingButton Property

        /// <summary>
        /// Gets a value indicating whether can click next recording button.
        /// </summary>
        public bool CanClickNextRecordingButton
        {
            get
            {
                // Computed on every read. With the base CanGoToLastRecording fixed at true, the
                // button is enabled whatever the other two flags say.
                return this.CanGoToLastRecording || this.CanGoToRecordingStopTime || this.CanGoToNextRecording;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Change show next recording popup.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void ClickNextRecordingButton(object sender)
        {
            // Toggle rules: with no popup open, this one opens; if this popup is the open one it
            // closes; if another popup is open, all are closed first, so at most this one stays
            // open.
            if (!IsGenericPopupOpen)
            {
                IsOpenNextRecordingPopup = true;
            }
            else
            {
                if (IsOpenNextRecordingPopup)
                {
                    IsOpenNextRecordingPopup = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenNextRecordingPopup = true;
                }
            }
        }

        #endregion

        #region CanClickPreviousRecordingButton Property

        /// <summary>
        /// Gets a value indicating whether can click previous recording button.
        /// </summary>
        public bool CanClickPreviousRecordingButton
        {
            get
            {
                return this.CanGoToFirstRecording || this.CanGoToRecordingStartTime || this.CanGoToPreviousRecording;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Change show previous recording popup.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void ClickPreviousRecordingButton(object sender)
        {
            // Same toggle rules as ClickNextRecordingButton, applied to the previous-recording
            // popup.
            if (!IsGenericPopupOpen)
            {
                IsOpenPreviousRecordingPopup = true;
            }
            else
            {
                if (IsOpenPreviousRecordingPopup)
                {
                    IsOpenPreviousRecordingPopup = false;
                }
                else
                {
                    CloseAllPopup();
                    IsOpenPreviousRecordingPopup = true;
                }
            }
        }

        #endregion

        #region Overrides of AbstractCameraViewModel

        /// <summary>
        /// Gets a value indicating whether can print snapshot
        /// </summary>
        public override bool CanPrintSnapshot
        {
            get
            {
                // Printing needs the base permission and a reachable camera; with buffering
                // enabled, the frame at the current time must also be locally downloaded.
                if (base.CanPrintSnapshot)
                {
                    if (IsBufferingEnabled)
                    {
                        return IsLocallyDownloadedInCurrentTime && !IsCameraUnreachable;
                    }
            
                    return !IsCameraUnreachable;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether can save snapshot
        /// </summary>
        public override bool CanSaveSnapshot
        {
            get
            {
                // Unlike printing, saving does not check camera reachability; with buffering
                // enabled it only needs the current time to be locally downloaded.
                if (base.CanSaveSnapshot)
                {
                    if (IsBufferingEnabled)
                    {
                        return IsLocallyDownloadedInCurrentTime;
                    }
            
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Public Properties

        #region CanGetHighQualityRecordingSnapshot

        /// <summary>
        /// Gets the can get high quality recording snapshot
        /// </summary>
        public virtual bool CanGetHighQualityRecordingSnapshot
        {
            get
            {
                // True only with a selected encoder tagged HighResolution and a recording
                // available at the current time; CascadeNotificationsRecordings and the
                // current-time updates raise its change notification.
                return this.SelectedEncoder != null && this.SelectedEncoder.Tags.Contains(VideoStreamTags.HighResolution) && this.IsRecordingAvailable;
            }
        }


        /// <summary>
        /// Get the high quality snapshot for the recording
        /// </summary>
        public virtual void GetHighQualityRecordingSnapshot()
        {
            // SelectedEncoder is dereferenced directly; CanGetHighQualityRecordingSnapshot covers
            // the non-null case.
            var snapshotCamera = this.FindCameraRecording(this.SelectedEncoder.Uid, this.CurrentTimeUTC);
            // Nothing is rendered here: a request carrying the camera, encoder, current time, the
            // recording found, the zoom origin and level, and the recording list is broadcast on
            // the broker.
            broker.Broadcast(this, new ActivateCameraPlaybackSnapshot(this.archiveCamera.Camera, this.SelectedEncoder.Uid, this.CurrentTimeUTC, snapshotCamera, this.TopLeftZoommedSource, this.ZoomLevel, this.CameraRecordings));
        }

        #endregion

        #endregion

        #region Properties

        #region Methods

        /// <summary>
        /// Cascade TickBarZoomLevel
        /// </summary>
        /// <param name="oldValue">
        /// The old value of the tick bar zoom level
        /// </param>
        protected virtual void CascadeNotificationsTickBarZoomLevel(int oldValue)
        {
        }

        /// <summary>
        /// Cascade TickBarTimeSpan
        /// </summary>
        /// <param name="oldValue">
        /// The old Value for the TickbarTimeSpan
        /// </param>
        protected virtual void CascadeNotificationTickBarTimeSpan(TimeSpan oldValue)
        {
            // Span changes are ignored until the tickbar has loaded.
            if (isSparkTickBarLoaded)
            {
                // The padding is half the new span. Example: a span of 2 hours gives 1 hour of
                // padding, so the query window is the current time minus 3 hours to plus 3 hours.
                var defaultTimeSpanValueAddedToBeSure = new TimeSpan(this.TickBarTimeSpan.Ticks / 2);

                // Only a widening span triggers a query; narrowing keeps the recordings already
                // loaded for the wider window.
                if (this.TickBarTimeSpan > oldValue)
                {
                    // The reference time is recorded before the request is issued, so it matches
                    // the window centre used below.
                    this.timeUTCToReferenceForNewSdkRequest = this.CurrentTimeUTC;
                    GetRecordings(
                        RecordingsQueryType.AllRecordings,
                        this.CurrentTimeUTC.Add(-(TickBarTimeSpan + defaultTimeSpanValueAddedToBeSure)),
                        this.CurrentTimeUTC.Add(TickBarTimeSpan + defaultTimeSpanValueAddedToBeSure),
                        true);
                }
            }
        }

        protected virtual void CascadeNotificationsActualRecording(RecordingViewModel oldValue)
        {
            // Keeps the old recording and then recomputes all four navigation targets (stop,
            // start, previous, next) whenever the recording under the cursor changes.
            previousValueOfActualRecording = oldValue;
            SearchRecordingEndTime();
            SearchRecordingStartTime();
            SearchPreviousRecording();
            SearchNextRecording();
        }

        /// <summary>
        /// Cascade Recordings.
        /// PropertyChangedEventArgs == CameraRecordings
        /// </summary>
        protected virtual void CascadeNotificationsRecordings()
        {
            // Notifications arriving after disposal are ignored.
            if (!disposed)
            {
                // While playing, the refresh is left to CascadeNotificationsCurrentTime, which
                // calls RecordingsViewModelUpdate on every time change.
                if (!IsPlaying)
                {
                    this.RecordingsViewModelUpdate();
                }

                // Raised even while playing, since the high-quality snapshot state depends on
                // IsRecordingAvailable.
                base.OnPropertyChanged(() => this.CanGetHighQualityRecordingSnapshot);
            }
        }

        /// <summary>
        /// Cascade Recordings.
        /// PropertyChangedEventArgs == BufferedRecordings
        /// </summary>
        protected virtual void CascadeNotificationsBufferedRecordings()
        {
            // Buffered recordings are refreshed only when not disposed and not playing; during
            // playback CascadeNotificationsCurrentTime refreshes them instead when buffering is
            // enabled.
            if (!disposed && !IsPlaying)
            {
                this.BufferedRecordingsViewModelUpdate();
            }
        }

        /// <summary>
        /// Gets called on current time changed
        /// PropertyChangedEventArgs == CurrentTimeUTC
        /// </summary>
        protected virtual void CascadeNotificationsCurrentTime(DateTime oldValue)
        {
            if (!disposed)
            {
                // The recording under the cursor before this change is kept as the previous value
                // before any refresh replaces ActualRecording.
                this.previousValueOfActualRecording = ActualRecording;

                // When the new time falls outside the window of loaded recordings, a new window is
                // computed around it and queried; otherwise only the local state is refreshed.
                if (this.IsCurrentTimeOutsideTickbarRecordingsQueryTimeSpan)
                {
                    try
                    {
                        DateTime recordingsSearchBeginTime = DateTime.MinValue;
                        DateTime recordingsSearchEndTime = DateTime.MinValue;

                        // The window bounds come back through the ref parameters; the MinValue
                        // initial values are only placeholders.
                        CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC, ref recordingsSearchBeginTime, ref recordingsSearchEndTime);

                        this.timeUTCToReferenceForNewSdkRequest = this.CurrentTimeUTC;
                        this.GetRecordings(RecordingsQueryType.AllRecordings, recordingsSearchBeginTime, recordingsSearchEndTime, true);
                    }
                    catch (Exception exception)
                    {
                        // A failure is logged and not rethrown, so the range slider update below
                        // still runs.
                        log.Error(string.Format("Cannot get recrodings. Details: {0}", exception.Message), exception);
                    }
                }
                else
                {
                    // A time change driven by frame time clears stale media source and buffering
                    // errors; a time change from a seek or command leaves them in place.
                    if (isCurrentTimeUpdatedByFrameTime)
                    {
                        if (IsMediaSourceInError)
                        {
                            ResetMediaSourceError();
                        }

                        if (IsBufferingInError)
                        {
                            ResetBufferingError();
                        }
                    }

                    // Finds the recording under the new time and may request a frame; see
                    // RecordingsViewModelUpdate.
                    this.RecordingsViewModelUpdate();
                    // The buffered view is refreshed only when buffering is enabled.
                    if (IsBufferingEnabled)
                    {
                        this.BufferedRecordingsViewModelUpdate();
                    }

                    base.OnPropertyChanged(() => this.CanGetHighQualityRecordingSnapshot);
                }

                // The download range slider is repositioned on every time change while it is
                // shown, whether or not a new query was issued.
                if (this.ShowRangeTimeForDownload)
                {
                    SetRangeSliderValues();
                }
            }
        }

        protected override void CascadeNotificationIsInRecording(bool oldValue)
        {
            // Skipped before the tickbar is loaded and on the first update of IsInRecording.
            // Otherwise recordings are queried around the current time, padded by TickBarTimeSpan
            // plus the tickbar's half span on each side.
            if (this.SparkTickBar != null && isSparkTickBarLoaded && !isTheFirstTimeWeUpdateIsInRecordingProperty)
            {
                this.GetRecordings(
                    RecordingsQueryType.AllRecordings,
                    this.CurrentTimeUTC.Add(-(TickBarTimeSpan + this.SparkTickBar.TickbarHalfTimeSpan)),
                    this.CurrentTimeUTC.Add(TickBarTimeSpan + this.SparkTickBar.TickbarHalfTimeSpan),
                    true);
            }
        }

        protected override void IsToolBarVisibleChanged(object sender, EventArgs e)
        {
            // Runs synchronously on the dispatcher and forces IsToolbarVisible back to true while
            // any of the nine listed popups or flyouts is open, so the toolbar does not hide under
            // an open popup.
            this.dispatcher.SafeAccess(() =>
                                           {
                                               if (!this.disposed)
                                               {
                                                   if (this.IsOpenPreviousRecordingPopup || this.IsOpenNextRecordingPopup || this.IsOpenPopupDateTimePlayback
                                                       || this.IsOpenVideoExportPopup || this.IsOpenPopupZoomSlider || this.IsOpenPopupSpeedSlider
                                                       || this.IsOpenPopupTileWarning || this.IsOpenFlyoutTickbar || this.IsOpenPopupQuality)
                                                   {
                                                       this.IsToolbarVisible = true;
                                                   }
                                               }
                                           });
        }

        /// <summary>
        /// Evaluates the critical and non-critical errors.
        /// </summary>
        protected override void EvaluateErrors()
        {
            // Only one message is set per call, in priority order: unreachable camera, then SDK
            // error for the critical message; media source error, then buffering error for the
            // ordinary message. When no error holds, the existing messages are not cleared here.
            if (IsCameraUnreachable)
            {
                CriticalErrorMessage = string.Format(Strings.CameraIsUnreachable, Device.Name);
            }
            else if (IsSdkInError)
            {
                CriticalErrorMessage = SdkErrorMessage;
            }
            else if (IsMediaSourceInError)
            {
                this.ErrorMessage = this.MediaSourceErrorMessage;
            }
            else if (IsBufferingInError)
            {
                this.ErrorMessage = this.BufferingErrorMessage;
            }

            // The flags are computed separately from the chain above. A not-enough-space buffering
            // error suppresses IsInError even when a media source error is also present.
            IsInCriticalError = IsCameraUnreachable || IsSdkInError;
            IsInError = (IsMediaSourceInError || IsBufferingInError) && !IsBufferingInNotEnoughtSpaceLeftError;

            // A critical error pauses playback only when the buffered camera is the playback
            // source and pausing is currently allowed.
            if (IsInCriticalError)
            {
                if (IsBufferedCameraThePlaybackSource)
                {
                    if (CanPause)
                    {
                        this.Pause();
                    }
                }
            }
        }

        protected override void ManageSdkSparkSdkException(SparkSdkException exception, bool signalErrorWithMessageBox = false)
        {
            // A null exception is ignored.
            if (exception == null)
            {
                return;
            }

            // Only InsufficentPrivileges is mapped to the archive-specific message, set on the
            // dispatcher; every other error code goes to the base handling.
            if (exception.ErrorCode == SparkSdkErrorCode.InsufficentPrivileges)
            {
                // Insufficient privilege : error 401002
                this.dispatcher.SafeAccessAsync(
                    DispatcherPriority.Render,
                    () =>
                        {
                            this.SetSdkError(Strings.SdkInsufficentPrivilegesArchiveError, signalErrorWithMessageBox);
                        }, 
                        () => !disposed);
                return;
            }

            base.ManageSdkSparkSdkException(exception, signalErrorWithMessageBox);
        }

        protected override void ManageSdkWebException(WebException exception, bool signalErrorWithMessageBox = false)
        {
            if (exception == null)
            {
                return;
            }

            // A WebException without an HTTP response, or with any status other than 401, falls
            // through to the base handling.
            var sdkHttpResponse = exception.Response as HttpWebResponse;

            if (sdkHttpResponse != null && sdkHttpResponse.StatusCode == HttpStatusCode.Unauthorized) // Unauthorized can happen if user has been disconnected (token has been removed from cache by an another user connection)
            {
                this.dispatcher.SafeAccessAsync(
                    DispatcherPriority.Render,
                    () =>
                        {
                            this.SetSdkError(Strings.SdkWebExceptionUnauthorizedArchiveError, signalErrorWithMessageBox);
                        }, 
                        () => !disposed);
                return;
            }

            base.ManageSdkWebException(exception, signalErrorWithMessageBox);
        }

        /// <summary>
        /// Overridden with an empty body, so this message has no effect on a playback view unless a
        /// derived class overrides it again.
        /// </summary>
        protected override void ExportProcessDisconnectFromCameraHighQualityEncodersHandler(ExportProcessDisconnectFromCameraHighQualityEncoders message)
        {
        }

        /// <summary>
        /// Enables the playback operations.
        /// </summary>
        protected virtual void EnablePlaybackOperations()
        {
            // All work is queued on the dispatcher with a predicate requiring the view model to be
            // undisposed and the tickbar loaded and present.
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    // Errors are cleared first and then re-evaluated, so the error flags and
                    // messages reflect the reset.
                    ResetSdkError();
                    ResetBufferingError();
                    EvaluateErrors();
                    
                    IsBufferingAutoStartFreezedBecauseOfAnExportProcess = false;
                    if (IsBufferingEnabled)
                    {
                        if (SelectedEncoder != null)
                        {
                            // Records whether another tile is already buffering the same encoder;
                            // without buffering or without a selected encoder the flag is false.
                            IsBufferingForCameraEncoderRunningOnAnotherTile = bufferingMonitor.IsBufferingRunningForCameraEncoderOnAnotherEntity(SelectedEncoder.Uid, this);
                        }
                        else
                        {
                            IsBufferingForCameraEncoderRunningOnAnotherTile = false;
                        }
                    }
                    else
                    {
                        IsBufferingForCameraEncoderRunningOnAnotherTile = false;
                    }

                    // Marks that the next recordings update is the first one since the camera
                    // became ready.
                    firstRecordingsUpdateAfterCameraReady = true;

                    try
                    {
                        DateTime recordingsSearchBeginTime = DateTime.MinValue;
                        DateTime recordingsSearchEndTime = DateTime.MinValue;

                        // Uses the same window calculation as CascadeNotificationsCurrentTime,
                        // centred on the current time.
                        CalculateTickbarRecordingsQueryTimeSpanValues(CurrentTimeUTC, ref recordingsSearchBeginTime, ref recordingsSearchEndTime);

                        this.timeUTCToReferenceForNewSdkRequest = CurrentTimeUTC;
                        GetRecordings(RecordingsQueryType.AllRecordings, recordingsSearchBeginTime, recordingsSearchEndTime, true);
                    }
                    catch (Exception exception)
                    {
                        log.Error(string.Format("Cannot get recrodings. Details: {0}", exception.Message), exception);
                    }
                }, 
                () => !this.disposed && isSparkTickBarLoaded && this.SparkTickBar != null);
        }

        /// <summary>
        /// Disables the playback operations.
        /// </summary>
        protected virtual void DisablePlaybackOperations()
        {
            // Teardown order: errors are reset asynchronously, the buffering command thread is
            // stopped, playback and buffering are stopped with waits, buffering properties are
            // reset, the query thread is stopped and awaited, the collections are cleared, and
            // finally the bound state is reset on the dispatcher.
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    ResetSdkError();
                    ResetBufferingError();
                    EvaluateErrors();
                }, 
                () => !this.disposed);

            this.StopBufferingCommandsThread();

            // A stop is awaited only when the buffered camera is the playback source and stopping
            // is currently possible.
            if (this.IsBufferedCameraThePlaybackSource)
            {
                if (this.CanStop)
                {
                    this.WaitForStop();
                }
            }

            // Stop an buffering operation if in progress
            if (this.CanInternalStopBuffering)
            {
                this.InternalWaitForStopBuffering();
            }

            // This call is synchronous, unlike the other dispatcher calls here, so the buffering
            // properties are reset before the recordings query thread is stopped.
            this.dispatcher.SafeAccess(
                () =>
                {
                    ResetBufferingProperties();
                }, 
                () => !disposed);
            
            // The query thread is stopped and awaited before the collections are cleared.
            StopRecordingsQueryThread(waitForTerminated: true);
            ClearCameraRecordings();
            ClearBufferedRecordings();

            // Lets the next start-buffering request be sent again once the camera returns.
            startBufferingAlreadySent = false;

            dispatcher.SafeAccessAsync(
                () =>
                {
                    this.IsBufferingAutoStartFreezedBecauseOfAnExportProcess = false;
                    this.IsBufferingForCameraEncoderRunningOnAnotherTile = false;

                    // Tells bindings that both collections were emptied.
                    OnPropertyChanged(() => CameraRecordings);
                    OnPropertyChanged(() => BufferedRecordings);

                    // The current recordings are changed under the write lock, and the evaluation
                    // runs inside it, so it sees both values already null.
                    currentRecordingsLock.EnterWriteLock();

                    try
                    {
                        CurrentRecording = null;
                        CurrentBufferedRecording = null;

                        EvaluateIsPlayingRecordingTheBufferingRecording();
                    }
                    finally
                    {
                        currentRecordingsLock.ExitWriteLock();
                    }

                    ActualRecording = null;
                    previousValueOfActualRecording = null;
                    ActualBufferedRecording = null;
                    recordingViewModelInCurrentTime = null;

                    // All four navigation flags are cleared; the previous and next buttons stay
                    // enabled through CanGoToFirstRecording and CanGoToLastRecording.
                    CanGoToPreviousRecording = false;
                    CanGoToNextRecording = false;
                    CanGoToRecordingStartTime = false;
                    CanGoToRecordingStopTime = false;

                    // Both snapshot states are re-announced because they depend on state cleared
                    // above.
                    OnPropertyChanged(() => this.CanPrintSnapshot);
                    OnPropertyChanged(() => this.CanGetHighQualityRecordingSnapshot);

                }, () => !disposed);
        }

        /// <summary>
        /// Cameras the ready.
        /// </summary>
        protected override void CameraReady()
        {
            // The base reaction runs first, then playback operations are enabled.
            base.CameraReady();
            EnablePlaybackOperations();
        }

        /// <summary>
        /// Cameras the unreachable.
        /// </summary>
        protected override void CameraUnreachable()
        {
            // The base reaction runs first, then playback operations are disabled.
            base.CameraUnreachable();
            DisablePlaybackOperations();
        }

        /// <summary>
        /// Updates recorder
        /// </summary>
        protected virtual void RecordingsViewModelUpdate()
        {
            if (recordingViewModelInCurrentTime != null)
            {
                recordingViewModelInCurrentTime = null;
            }

            // Looks up the recording containing the current time. When none is found, nothing else
            // here changes, so IsRecordingAvailable and the command states keep their earlier
            // values.
            recordingViewModelInCurrentTime = this.GetRecordingViewModelInSpecifiedTime(this.CurrentTimeUTC);

            if (recordingViewModelInCurrentTime != null)
            {
                IsRecordingAvailable = recordingViewModelInCurrentTime != null;

                base.OnPropertyChanged(() => this.CanGetHighQualityRecordingSnapshot);
                base.OnPropertyChanged(() => this.CanPlayPause);

                // With buffering enabled, these four notifications come from
                // BufferedRecordingsViewModelUpdate instead.
                if (!IsBufferingEnabled)
                {
                    base.OnPropertyChanged(() => this.CanSaveSnapshot);
                    base.OnPropertyChanged(() => this.CanPrintSnapshot);
                    base.OnPropertyChanged(() => this.CanGetNextFrame);
                    base.OnPropertyChanged(() => this.CanGetPreviousFrame);    
                }

                if (!IsBufferingEnabled)
                {
                    // A frame is fetched only when the time was set by something other than frame
                    // time and differs from the frame already shown, so the frame that produced
                    // this time is not requested again.
                    if (!isCurrentTimeUpdatedByFrameTime && this.CurrentTimeUTC != this.FrameTime)
                    {
                        // The last fetched timestamp prevents duplicates. Example: a seek to
                        // 12:00:00 fetches a frame; a recordings update still at 12:00:00 fetches
                        // nothing.
                        if (IsRecordingAvailable && this.CurrentTimeUTC != this.previousRecordingsViewModelUpdateGetFrameTimestamp)
                        {
                            try
                            {
                                // ActualRecording is preferred; otherwise the recording is looked
                                // up by the selected encoder and the current time.
                                var recording = ActualRecording != null ? ActualRecording : FindCameraRecordingViewModel(SelectedEncoder.Uid, CurrentTimeUTC);
                                if (recording != null)
                                {
                                    this.previousRecordingsViewModelUpdateGetFrameTimestamp = this.CurrentTimeUTC;
                                    this.GetFrame(recording, this.CurrentTimeUTC);
                                    // The fetch is traced at warn level with the accurate debug
                                    // time format.
                                    log.WarnFormat("-------- RecordingsViewModelUpdate() ---- GetFrame({0})", CurrentTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat));
                                }
                            }
                            catch (Exception e)
                            {
                                log.Error("Exception message: " + e);
                            }
                        }
                    }
                    else
                    {
                        // When the time came from a frame, only the timestamp is recorded, so a
                        // later update at the same time does not fetch that frame again.
                        this.previousRecordingsViewModelUpdateGetFrameTimestamp = this.CurrentTimeUTC;
                    }
                }
            }
        }

        /// <summary>
        /// Updates media elements in buffered Recordings
        /// </summary>
        protected virtual void BufferedRecordingsViewModelUpdate()
        {
            if (recordingViewModelInCurrentTime != null)
            {
                recordingViewModelInCurrentTime = null;
            }

            // Uses the same lookup as RecordingsViewModelUpdate.
            recordingViewModelInCurrentTime = this.GetRecordingViewModelInSpecifiedTime(this.CurrentTimeUTC);

            // Search for a recording containing the current time, and raise events
            if (recordingViewModelInCurrentTime != null)
            {
                IsRecordingAvailable = recordingViewModelInCurrentTime != null;

                base.OnPropertyChanged(() => this.CanSaveSnapshot);
                base.OnPropertyChanged(() => this.CanPrintSnapshot);
                base.OnPropertyChanged(() => this.CanGetNextFrame);
                base.OnPropertyChanged(() => this.CanGetPreviousFrame);

                if (IsRecordingAvailable && !isCurrentTimeUpdatedByFrameTime)
                {
                    try
                    {
                        if (IsRecordingAvailable)
                        {
                            // ActualBufferedRecording is preferred; the result is cast to
                            // BufferedRecordingViewModel, and any other type is handled like no
                            // buffered recording.
                            var act = ActualBufferedRecording != null ? ActualBufferedRecording : FindBufferedRecordingViewModel(SelectedEncoder.Uid, CurrentTimeUTC);
                            var bufferedRec = act as BufferedRecordingViewModel;
                            if (bufferedRec != null)
                            {
                                // A frame is fetched only when a master-encoder buffered recording
                                // starts exactly at the current time and that time equals its
                                // requested buffering start. Other times inside the recording
                                // leave IsLocallyDownloadedInCurrentTime unchanged.
                                if (bufferedRec.Video == VideoEncoder.MasterEncoder && bufferedRec.StartTimeUTC == CurrentTimeUTC && CurrentTimeUTC == bufferedRec.BufferingRequestedStartTimeUTC)
                                {
                                    GetFrame(bufferedRec, bufferedRec.StartTimeUTC);
                                    IsLocallyDownloadedInCurrentTime = true;
                                }
                                else if (bufferedRec.IsDateTimeInRange(CurrentTimeUTC))
                                {
                                }
                            }
                            else
                            {
                                // Without a buffered recording the current time counts as not
                                // downloaded, which turns off saving and printing while buffering
                                // is enabled.
                                IsLocallyDownloadedInCurrentTime = false;
                            }
                        }
                        else
                        {
                            ResetBufferedRecordingCurrentTimeProperties();
                        }
                    }
                    catch (Exception e)
                    {
                        AbstractCameraPlaybackViewModel.log.Error("Exception message: " + e);
                    }
                }
                else
                {
                    // When the time came from a frame, only the timestamp is recorded, as in
                    // RecordingsViewModelUpdate.
                    this.previousRecordingsViewModelUpdateGetFrameTimestamp = this.CurrentTimeUTC;
                }
            }
        }

        #endregion

        /// <summary>
        /// Calculates in pixel the width of the text containing the current date time for the labelCurrentTime.
        /// The CurrentTimeStringWidth property is set with the calculated value.
        /// </summary>
        private void MeasureTextWidthForCurrentTime()
        {
            // The width is measured with a fixed font at size 12 and the long accurate format in
            // the selected culture; the brush does not affect the width.
            var typeface = new Typeface("Segoe UI Semilight");
            var formattedText = new FormattedText(this.CurrentTime.ToString(Strings.LongAccurateDateTimeStringFormat), SelectedCultureInfo, FlowDirection.LeftToRight, typeface,
                12, Brushes.White);
            // FLUSH_MIN_VALUE is added on top of the measured text width.
            CurrentTimeStringWidth = formattedText.Width + FLUSH_MIN_VALUE;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Releases any pool thread still blocked in MoveCurrentTimeTo waiting for a
                    // pause.
                    waitForPauseEvent.Set();

                    // The delete signal is sent only when the pan thread exists; the handles are
                    // closed and disposed in every case.
                    if (panSliderThread != null)
                    {
                        this.threadPanWithSliderSpeedDelete.Set();
                    }

                    this.threadPanWithSliderSpeedDelete.Close();
                    this.threadPanWithSliderSpeedDelete.Dispose();
                    this.eventNewPanWithSliderSpeed.Close();
                    this.eventNewPanWithSliderSpeed.Dispose();

                    if (panForSelectionTimeThread != null)
                    {
                        this.threadPanWithSelectedRangeTimeDelete.Set();
                    }

                    this.threadPanWithSelectedRangeTimeDelete.Close();
                    this.threadPanWithSelectedRangeTimeDelete.Dispose();
                    this.eventNewPanWithSelectedRangeTime.Close();
                    this.eventNewPanWithSelectedRangeTime.Dispose();

                    // The query thread is stopped without waiting, and its two events are then
                    // closed.
                    StopRecordingsQueryThread(waitForTerminated: false);

                    this.recordingsQueryReadyEvent.Close();
                    this.recordingsQueryReadyEvent.Dispose();

                    this.stopRecordingsQueryThreadEvent.Close();
                    this.stopRecordingsQueryThreadEvent.Dispose();

                    StopBufferingCommandsThread();
                    // Playback is switched back to the archive camera before the buffered camera
                    // is disposed.
                    SwitchPlaybackSourceToArchiveCamera();
                    DetachMediaSourceEventHandlers();

                    if (bufferedCamera != null)
                    {
                        try
                        {
                            // Errors while disposing the buffered camera are caught and ignored,
                            // so the rest of the teardown still runs.
                            bufferedCamera.Dispose();
                        }
                        catch
                        {
                        }

                        bufferedCamera = null;
                    }

                    if (archiveCamera != null)
                    {
                        try
                        {
                            // Releases this instance's buffering registration for the selected
                            // encoder in bufferingMonitor, if it holds one; any error is caught
                            // and ignored.
                            if ((SelectedEncoder != null) && (bufferingMonitor.IsBufferingRunningForCameraEncoderOnThisEntity(SelectedEncoder.Uid, this)))
                            {
                                bufferingMonitor.NotifyBufferingForCameraEncoderEnded(SelectedEncoder.Uid, this);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    this.ClearCameraRecordings();
                    this.ClearBufferedRecordings();
                    this.recordingViewModelInCurrentTime = null;

                    this.timer.Stop();

                    // Guid.Empty means no critical buffering toast is shown; otherwise a close
                    // request is broadcast and the id is cleared.
                    if (this.bufferingCriticalNotificationGuid != Guid.Empty)
                    {
                        this.broker.Broadcast(this, new CloseMetroNotificationToastViewRequest(this.bufferingCriticalNotificationGuid));
                        this.bufferingCriticalNotificationGuid = Guid.Empty;
                    }
                }

                // Set only after cleanup, and only on the first call; the dispatcher predicates
                // above read this flag.
                disposed = true;
            }

            // The base Dispose runs on every call, including repeated ones.
            base.Dispose(disposing);
        }

        private void OnSliderRangeMouseLeftButtonDown(object o)
        {
            // Marks a range-slider drag as in progress; the command is enabled only while the
            // download range is shown.
            this.isSliderRangeDragging = true;
        }

        private bool CanSliderRangeMouseLeftButtonDown(object o)
        {
            return ShowRangeTimeForDownload;
        }

        private void OnSliderRangeMouseLeftButtonUp(object o)
        {
            this.isSliderRangeDragging = false;
            // Releasing the thumb ends edge panning: the pan event is reset and both edge flags
            // are cleared.
            this.eventNewPanWithSelectedRangeTime.Reset();
            this.isLowerRangeTimeValue = false;
            this.isUpperRangeTimeValue = false;
        }

        private bool CanSliderRangeMouseLeftButtonUp(object o)
        {
            return ShowRangeTimeForDownload;
        }

        private void WidthTimeLinePropertyChanged(Topics.Radical.Model.PropertyValueChangedArgs<uint> args)
        {
            if (this.ShowRangeTimeForDownload)
            {
                // A timeline width change repositions the range slider while it is shown.
                this.SetRangeSliderValues();
            }
        }

        private void TickBarZoomLevelPropertyChanged(Topics.Radical.Model.PropertyValueChangedArgs<int> args)
        {
            // Forwards the old zoom level to the overridable cascade hook, which does nothing at
            // this level.
            CascadeNotificationsTickBarZoomLevel(args.OldValue);
        }

        private void TickBarTimeSpanPropertyChanged(Topics.Radical.Model.PropertyValueChangedArgs<TimeSpan> args)
        {
            // Forwards the old span to CascadeNotificationTickBarTimeSpan, which re-queries only
            // when the span grows.
            CascadeNotificationTickBarTimeSpan(args.OldValue);
        }

        private void LowerRangeTimeValuePropertyChanged(Topics.Radical.Model.PropertyValueChangedArgs<double> args)
        {
            if (ShowRangeTimeForDownload)
            {
                // A lower thumb at 0 sets the pan event once, and only when
                // isExternalSetSliderValues is true, and marks the lower thumb as owning it.
                // WaitOne(0) only tests the event's state without blocking.
                if (args.NewValue == 0)
                {
                    if (!this.eventNewPanWithSelectedRangeTime.WaitOne(0)
                        && this.isExternalSetSliderValues)
                    {
                        this.eventNewPanWithSelectedRangeTime.Set();
                        this.isLowerRangeTimeValue = true;
                    }
                }
                else
                {
                    // Moving off 0 resets the event only when the lower thumb owns it, so a pan
                    // started by the upper thumb is left running.
                    if (this.eventNewPanWithSelectedRangeTime.WaitOne(0)
                        && this.isLowerRangeTimeValue)
                    {
                        this.eventNewPanWithSelectedRangeTime.Reset();
                        this.isLowerRangeTimeValue = false;
                    }
                }

                if (this.isExternalSetSliderValues)
                {
                    // Converts the thumb position to time relative to the timeline centre.
                    // Example: width 800, position 300 and 1000 ms per pixel give (400 − 300 + 1)
                    // × 1000 ms, so the start is 101 seconds before the current time.
                    StartTimeSelectedUTC = this.CurrentTimeUTC.AddMilliseconds(-(this.TimeLineWidth / 2.0 - args.NewValue + 1) * this.MillisecondsForOnePixel);
                    // The duration is recomputed from the existing stop time and the new start
                    // time.
                    this.DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                }
            }
        }
    }
    #endregion
}
