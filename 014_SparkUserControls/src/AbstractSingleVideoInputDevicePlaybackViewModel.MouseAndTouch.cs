/*
 * Handles mouse, wheel and touch input for a playback view model's timeline, calendar and
 * thumbnail popups, and reacts to property-change cascades by re-querying recordings, refreshing
 * error state and updating snapshot and frame availability. The input handlers share fields such
 * as fingerCount, IsPan, IsTickBarPanEnable and OldMouseMoveTime, so a press handler sets flags
 * that the matching move and release handlers later read. Cascade methods compute a query window
 * with CalculateTickbarRecordingsQueryTimeSpanValues and pass it to GetRecordingsAndAlarms.
 * EnablePlaybackOperations and DisablePlaybackOperations bracket a camera session: the first
 * reloads recordings, and the second stops worker threads, waits for playback and buffering to
 * stop, and clears recordings and alarm state. UI-bound changes go through the dispatcher's
 * SafeAccess or SafeAccessAsync, each given a predicate that checks disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Spark.UserControls.Presentation.ComponentModel;
using log4net;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using System.Globalization;
using Spark.Utils.Extensions;
using System.Windows.Input;
using Spark.Utils;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Utils.MVVM;
using System.Windows.Media;
using System.Windows.Threading;
using Spark.Localization;
using System.Xml.Serialization;
using Spark.Utils.MVVM.Behaviour;
using System.Windows;
using Spark.Cameras.Messaging;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Spark.UserControls.Converters;

namespace Spark.UserControls
{
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        #region public methods (no command association)

        /// <summary>
        /// Treats a rise in reported finger count as a new press and any other report as a move or
        /// release. A single-finger swipe on an unzoomed view steps one frame, and three fingers
        /// toggle the touch toolbar after a short timer.
        /// </summary>
        public override void TouchEvent(TouchEventBehaviourArgs args)
        {
            if (args != null)
            {
                // fingerCount only goes up in this branch, so it holds the highest count seen
                // until fingers are lifted.
                if (args.FingerCount > this.fingerCount)
                {
                    this.lastDateTimeOfTouchEvent = args.DateTimeOfTouchEvent;
                    this.fingerCount = args.FingerCount;

                    // The swipe start point is recorded only for a single finger going Down while
                    // ZoomLevel is at most 1; the release branch checks the same conditions before
                    // it uses this point.
                    if (this.fingerCount == 1 && this.ZoomLevel <= 1 && args.TouchAction == TouchAction.Down)
                        this.initialTouchFlushPoint = args.TouchEventArgs.GetTouchPoint((FrameworkElement)args.TouchEventArgs.OriginalSource);

                    if (this.fingerCount == 3)
                    {
                        // The handler is declared as null first so the lambda can refer to itself
                        // and unsubscribe on its first tick; without the removal, each
                        // three-finger touch would add another handler to the shared timer and the
                        // toggle would fire several times.
                        EventHandler timerHandler = null;

                        timerHandler = new EventHandler(
                            (sender, e) =>
                            {
                                this.timer.Tick -= timerHandler;

                                this.timer.Stop();
                                // Checked again after the 50 ms interval, so the toolbar toggles
                                // only if the stored count is still three and has not risen or
                                // fallen in the meantime.
                                if (this.fingerCount == 3)
                                {
                                    IsToolbarTouchVisible = !IsToolbarTouchVisible;
                                }
                            }
                        );

                        this.timer.Tick += timerHandler;

                        this.timer.Interval = TimeSpan.FromMilliseconds(50);
                        this.timer.Start();
                    }
                    // A swipe is allowed only while a single finger is down; once a second finger
                    // arrives the flag stays false until the count next rises to exactly one.
                    this.enableTouchFlush = true;
                    if (this.fingerCount > 1)
                        this.enableTouchFlush = false;
                }
                else
                {
                    if (this.fingerCount == 1 && this.ZoomLevel <= 1 && this.enableTouchFlush && args.TouchAction == TouchAction.Up && this.initialTouchFlushPoint != null)
                    {
                        // The start X minus the release X, so a finger moving right gives a
                        // negative value. Example: start 100, release 180 gives -80; if 80 exceeds
                        // FLUSH_MIN_VALUE that is a rightward swipe and the previous frame is
                        // requested. Movements within plus or minus FLUSH_MIN_VALUE do nothing.
                        double vectorX = this.initialTouchFlushPoint.Position.X - args.TouchEventArgs.GetTouchPoint((FrameworkElement)args.TouchEventArgs.OriginalSource).Position.X;

                        if (vectorX < -FLUSH_MIN_VALUE)
                        {
                            if (this.CanGetPreviousFrame)
                                this.GetPreviousFrame();
                        }
                        else if (vectorX > FLUSH_MIN_VALUE)
                        {
                            if (this.CanGetNextFrame)
                                this.GetNextFrame();
                        }
                    }
                    // The stored count is lowered to match the lifted fingers, so a later press
                    // with more fingers counts as a rise again.
                    if (args.FingerCount < this.fingerCount)
                        this.fingerCount = args.FingerCount;
                }
            }
        }

        public void MouseDoubleClick(MouseDoubleClickBehaviourArgs args)
        {
        }

        /// <summary>
        /// A right-button release on the timeline closes any open generic popup.
        /// </summary>
        public void MouseRightButtonUpOnTimeLine(MouseRightButtonUpBehaviourArgs args)
        {
            if (IsGenericPopupOpen)
                this.CloseAllPopup();
            
            if (!this.IsTouchControlEnable)
            {
                bool mouseLeftButton = args.MouseLeftButton == MouseButtonState.Pressed;
            }
        }

        /// <summary>
        /// Pressing inside the date-time popup pauses playback if it is running; when already
        /// paused nothing happens.
        /// </summary>
        public void PreviewMouseLeftButtonDownPopupDateTime(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (this.IsPlaying)
                this.PauseCommandSelf();
        }

        /// <summary>
        /// If a CalendarItem still holds mouse capture after the button is released, capture is
        /// dropped so later clicks reach other controls instead of the calendar.
        /// </summary>
        public void PreviewMouseLeftButtonUpCalendar(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            if (System.Windows.Input.Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
                System.Windows.Input.Mouse.Capture(null);
        }

        /// <summary>
        /// Wheel up moves the calendar in one level (Decade to Year to Month) and wheel down moves
        /// it out (Month to Year to Decade); at either end the mode stays. A zero delta takes the
        /// wheel-down branch.
        /// </summary>
        public void MouseWheelCalendar(MouseWheelBehaviourArgs args)
        {
            if (args != null)
            {
                if (args.MouseDelta > 0)
                {
                    System.Windows.Controls.Calendar calendarControl = args.SenderElement as System.Windows.Controls.Calendar;
                    if (calendarControl.DisplayMode == CalendarMode.Decade)
                        calendarControl.DisplayMode = CalendarMode.Year;
                    else if (calendarControl.DisplayMode == CalendarMode.Year)
                        calendarControl.DisplayMode = CalendarMode.Month;
                }
                else
                {
                    System.Windows.Controls.Calendar calendarControl = args.SenderElement as System.Windows.Controls.Calendar;
                    if (calendarControl.DisplayMode == CalendarMode.Month)
                        calendarControl.DisplayMode = CalendarMode.Year;
                    else if (calendarControl.DisplayMode == CalendarMode.Year)
                        calendarControl.DisplayMode = CalendarMode.Decade;
                }
            }
        }

        /// <summary>
        /// Seeks to a timestamp and stops buffering first when that is allowed. When playing, it
        /// pauses and sets the time from a pool thread once the pause is signalled; otherwise it
        /// posts the time change directly. The optional callback runs only after the dispatcher
        /// work has set the new time.
        /// </summary>
        protected void MoveCurrentTimeTo(DateTime timestamp, Action onOperationTerminated = null)
        {
            if (IsBufferingEnabled && this.CanStopBuffering)
                this.StopBuffering();

            if (IsPlaying)
            {
                this.PauseCommandSelf();

                // WaitOne blocks until waitForPauseEvent is signalled, so the wait runs on a pool
                // thread instead of holding up the caller.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    this.waitForPauseEvent.WaitOne();
                    this.isMoveCurrentTimeToCommand = true;
                    AutoResetEvent waitForDispatcher = new AutoResetEvent(false);
                    this.dispatcher.SafeAccessAsync(DispatcherPriority.ContextIdle, () =>
                    {
                        // A Local or Unspecified timestamp is converted from TimeZoneInfo; a UTC
                        // timestamp is used unchanged. IsPauseForEndOfStream is cleared because
                        // the new position is a different point in the stream.
                        this.CurrentTimeUTC = timestamp.Kind != DateTimeKind.Utc ? timestamp.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo) : timestamp;
                        this.IsPauseForEndOfStream = false;
                        // Resetting the pause event here means a later seek waits for a new pause
                        // signal, not one left over from this seek.
                        this.waitForPauseEvent.Reset();
                        waitForDispatcher.Set();
                    },
                    () => { return !disposed; });

                    // The callback waits for waitForDispatcher, which the dispatcher lambda sets
                    // after the time is applied; any exception the callback throws is swallowed.
                    if (onOperationTerminated != null && !disposed)
                    {
                        try
                        {
                            waitForDispatcher.WaitOne();
                            onOperationTerminated();
                        }
                        catch (System.Exception) { }
                    }
                });
            }
            else
            {
                // Not playing, so there is no pause to wait for. The time change is posted
                // straight to the dispatcher at ContextIdle priority, and any callback waits on
                // the calling thread for it.
                AutoResetEvent waitForDispatcher = new AutoResetEvent(false);
                this.dispatcher.SafeAccessAsync(DispatcherPriority.ContextIdle, () =>
                {
                    this.CurrentTimeUTC = timestamp.Kind != DateTimeKind.Utc ? timestamp.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo) : timestamp;
                    this.IsPauseForEndOfStream = false;
                    waitForDispatcher.Set();
                },
                () => { return !disposed; });
                if (onOperationTerminated != null && !disposed)
                {
                    try
                    {
                        waitForDispatcher.WaitOne();
                        onOperationTerminated();
                    }
                    catch (System.Exception) { }
                }
            }
        }

        /// <summary>
        /// When buffering is enabled, printing also requires the current time to lie in a locally
        /// downloaded section; otherwise only the base rule applies.
        /// </summary>
        public override bool CanPrintSnapshot
        {
            get
            {
                if (!base.CanPrintSnapshot)
                {
                    return false;
                }
                else
                {
                    if (this.IsBufferingEnabled)
                    {
                        return this.IsLocallyDownloadedInCurrentTime;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Same rule as CanPrintSnapshot: with buffering enabled, saving also requires
        /// IsLocallyDownloadedInCurrentTime.
        /// </summary>
        public override bool CanSaveSnapshot
        {
            get
            {
                if (!base.CanSaveSnapshot)
                {
                    return false;
                }
                else
                {
                    if (this.IsBufferingEnabled)
                    {
                        return this.IsLocallyDownloadedInCurrentTime;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Tick-bar panning is enabled only for a press more than 32 units to either side of
        /// MainTickLeftPosition. Example: main tick at 400, press at 420 gives 20, so panning is
        /// off; press at 450 gives 50, so panning is on.
        /// </summary>
        public virtual void PreviewMouseLeftButtonDown(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (args != null)
            {
                this.CloseAllPopup();
                if (Math.Abs(args.MousePosition.X - this.MainTickLeftPosition) > 32)
                    this.IsTickBarPanEnable = true;
                else
                    this.IsTickBarPanEnable = false;
            }
        }

        /// <summary>
        /// A release ends any pan in progress; unlike MouseLeftButtonUp, mouse capture is not
        /// released here.
        /// </summary>
        public virtual void PreviewMouseLeftButtonUp(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            if (args != null)
            {
                FrameworkElement sender = args.SenderElement as FrameworkElement;
                if (this.IsPan)
                    this.IsPan = false;
            }
        }

        /// <summary>
        /// Unlike PreviewMouseLeftButtonDown, this enables panning regardless of the distance from
        /// the main tick. It also hides the hover thumbnail and opens the preview when thumbnails
        /// are active.
        /// </summary>
        public virtual void MouseLeftButtonDown(MouseLeftButtonDownBehaviourArgs args)
        {
            if (args != null)
            {
                this.CloseAllPopup();
                this.IsTickBarPanEnable = true;
                if (this.ThumbnailsPopupViewModel != null)
                    this.IsOpenThumbnailsPopup = false;
                if (this.AreThumbnailsActive)
                    this.OpenThumbnailsPreview();
            }
        }

        /// <summary>
        /// Ends a pan and releases the sender's mouse capture, then sets the hover thumbnail for
        /// the release position and closes the preview popup that was shown during the drag.
        /// </summary>
        public void MouseLeftButtonUp(MouseLeftButtonUpBehaviourArgs args)
        {
            if (args != null)
            {
                FrameworkElement sender = args.SenderElement as FrameworkElement;
                if (this.IsPan)
                {
                    this.IsPan = false;
                    if (sender != null)
                        if (sender.IsMouseCaptured)
                            sender.ReleaseMouseCapture();
                }
                // The hover popup reopens at the release point only in mouse mode with the pointer
                // still over the sender and the toolbars in full mode; in touch mode it is closed.
                if (!this.IsTouchControlEnable && sender.IsMouseOver)
                {
                    if (this.AreThumbnailsActive && this.ThumbnailsPopupViewModel != null && this.AreToolbarsInFullMode)
                    {
                        this.SetThumbPosition(args.MousePosition);
                        this.IsOpenThumbnailsPopup = true;
                    }
                }
                else if (this.ThumbnailsPopupViewModel != null)
                    this.IsOpenThumbnailsPopup = false;

                if (this.ThumbnailsPreviewPopupViewModel != null && this.IsThumbnailsPreviewEnabled)
                    this.IsOpenThumbnailsPreviewPopup = false;
            }
        }

        /// <summary>
        /// A left-button drag pans at most once every 20 ms, pauses while the source is seeking and
        /// refreshes the preview thumbnail. Hovering with no button pressed shows the thumbnail for
        /// the time under the pointer. While a generic popup is open, a move with either button
        /// pressed only closes popups.
        /// </summary>
        public virtual void MouseMove(MouseMoveBehaviourArgs args)
        {
            if (args != null)
            {
                if (!this.IsGenericPopupOpen)
                {
                    if (args.MouseLeftButton == MouseButtonState.Pressed)
                    {
                        double span = 0;
                        this.IsOpenThumbnailsPopup = false;
                        // On the first drag move OldMouseMoveTime is still MinValue, so it is set
                        // to now and span is about 0; the first move therefore never pans.
                        // Example: moves at 0, 10 and 25 ms pan only at 25 ms, which also becomes
                        // the new reference time.
                        if (this.OldMouseMoveTime != DateTime.MinValue)
                            span = (DateTime.UtcNow - this.OldMouseMoveTime).TotalMilliseconds;
                        else
                        {
                            this.OldMouseMoveTime = DateTime.UtcNow;
                            span = (DateTime.UtcNow - this.OldMouseMoveTime).TotalMilliseconds;
                        }
                        if (span > 20 && this.IsTickBarPanEnable)
                        {
                            this.OldMouseMoveTime = DateTime.UtcNow;
                            this.IsPan = true;

                            // Playback is paused if the source is still seeking when a pan step
                            // happens.
                            if (this.MediaSourceStatus == MediaSourceStatus.Seeking)
                                this.PauseCommandSelf();

                            if (this.AreThumbnailsActive && this.IsThumbnailsPreviewEnabled && this.ThumbnailsPreviewPopupViewModel != null && this.thumbnailsViewModel != null)
                            {
                                // With a recording at the current time and the preview popup
                                // already open, the preview is refreshed; otherwise the hover
                                // popup closes, the preview's rotation and panThumbnails go back
                                // to 0 and the image is cleared.
                                if (this.recordingViewModelInCurrentTime != null && this.IsOpenThumbnailsPreviewPopup)
                                    this.OpenThumbnailsPreview();
                                else
                                {
                                    this.IsOpenThumbnailsPopup = false;
                                    this.ThumbnailsPreviewPopupViewModel.Rotation = 0;
                                    this.panThumbnails = 0;

                                    this.ThumbnailsImage = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!this.IsTouchControlEnable && this.AreThumbnailsActive)
                        {
                            if (this.ThumbnailsPopupViewModel != null && this.AreToolbarsInFullMode)
                            {
                                this.SetThumbPosition(args.MousePosition);
                                this.IsOpenThumbnailsPopup = true;
                            }

                            // A thumbnail is fetched only where a camera recording exists at
                            // TimeOnMousePosition; over a gap the image is cleared so the previous
                            // frame is not left on screen.
                            if (this.thumbnailsViewModel != null && this.IsCameraRecordingViewModelPresent(this.TimeOnMousePosition))
                                this.GetThumbnail(this.TimeOnMousePosition, false);
                            else
                                this.ThumbnailsImage = null;
                        }
                        else if (this.ThumbnailsPopupViewModel != null)
                            this.IsOpenThumbnailsPopup = false;
                    }

                    // The pointer position is forwarded only when the control reports IsLoaded and
                    // the view model's own isSparkTickBarLoaded flag is also set.
                    if (this.SparkTickBar != null && this.SparkTickBar.IsLoaded && this.isSparkTickBarLoaded)
                        this.SparkTickBar.MousePositionOnTickBar = args.MousePosition;
                }
                else if (args.MouseLeftButton == MouseButtonState.Pressed || args.MouseRightButton == MouseButtonState.Pressed)
                    this.CloseAllPopup();
            }
        }

        /// <summary>
        /// Leaving the area closes the hover thumbnail popup.
        /// </summary>
        public virtual void MouseLeave(MouseLeaveBehaviourArgs args)
        {
            if (args != null && this.ThumbnailsPopupViewModel != null)
                this.IsOpenThumbnailsPopup = false;
        }

        /// <summary>
        /// Same steps as MouseLeftButtonDown, applied to a press on the pan-speed slider.
        /// </summary>
        public virtual void PreviewMouseLeftButtonDownSliderPanSpeed(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (args != null)
            {
                this.CloseAllPopup();
                this.IsTickBarPanEnable = true;
                if (this.ThumbnailsPopupViewModel != null)
                    this.IsOpenThumbnailsPopup = false;
                if (this.AreThumbnailsActive)
                    this.OpenThumbnailsPreview();
            }
        }

        /// <summary>
        /// The slider value goes back to 0 and both increment and decrement flags clear before
        /// anything else, even when args is null.
        /// </summary>
        public virtual void PreviewMouseLeftButtonUpSliderPanSpeed(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            this.SliderPanSpeedValue = 0;
            this.IsDecrementSliderPanSpeedValue = false;
            this.IsIncrementSliderPanSpeedValue = false;
            if (args != null)
            {
                FrameworkElement sender = args.SenderElement as FrameworkElement;
                if (this.IsPan)
                {
                    this.IsPan = false;
                    if (sender != null)
                        if (sender.IsMouseCaptured)
                            sender.ReleaseMouseCapture();
                }
                // Unlike MouseLeftButtonUp, the popup handling here happens only when thumbnails
                // are active.
                if (this.AreThumbnailsActive)
                {
                    if (!this.IsTouchControlEnable && sender.IsMouseOver)
                    {
                        if (this.ThumbnailsPopupViewModel != null && this.AreToolbarsInFullMode)
                        {
                            this.SetThumbPosition(args.MousePosition);
                            this.IsOpenThumbnailsPopup = true;
                        }
                    }
                    else if (this.ThumbnailsPopupViewModel != null)
                        this.IsOpenThumbnailsPopup = false;

                    if (this.ThumbnailsPreviewPopupViewModel != null && this.IsThumbnailsPreviewEnabled)
                        this.IsOpenThumbnailsPreviewPopup = false;
                }
            }
        }

        #endregion
        #region protected methods (cascade notification properties)

        protected virtual void CascadeNotificationsTickBarZoomLevel(int oldValue)
        {
        }

        /// <summary>
        /// Recomputes the centred span and re-queries recordings and alarms. Once the tick bar is
        /// loaded, a query is made on every span change when thumbnails are active, and otherwise
        /// only when the span grows; before the tick bar is loaded nothing is queried.
        /// </summary>
        protected virtual void CascadeNotificationTickBarTimeSpan(TimeSpan oldValue)
        {
            // The centred span is one and a half times the tick-bar span. Example: a 2 h span adds
            // Ticks/2 = 1 h, giving 3 h.
            this.sparkTickbarCenteredTimeSpan = this.TickBarTimeSpan + new TimeSpan(this.TickBarTimeSpan.Ticks / 2);

            bool goForRecordingsQuery = false;

            if (this.isSparkTickBarLoaded)
            {
                if (this.AreThumbnailsActive)
                {
                    goForRecordingsQuery = true;
                }
                else
                    goForRecordingsQuery = this.TickBarTimeSpan > oldValue;
            }

            if (goForRecordingsQuery)
            {
                // The time the request is based on is stored before the query is issued, as in
                // every other query path here.
                this.timeUTCToReferenceForNewSdkRequest = this.CurrentTimeUTC;
                DateTime startTime = DateTime.MinValue;
                DateTime endTime = DateTime.MinValue;
                try
                {
                    // startTime and endTime are filled by ref around CurrentTimeUTC; if the
                    // calculation or the query throws, the error is only logged.
                    this.CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC, ref startTime, ref endTime);

                    this.GetRecordingsAndAlarms(RecordingsQueryType.AllRecordingsAndAlarms, startTime, endTime, true);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Cannot calculate tickbar timespan values. Details: {0}", ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// The recording lookup is refreshed only while not playing and not disposed.
        /// </summary>
        protected virtual void CascadeNotificationsRecordings()
        {
            if (!disposed && !this.IsPlaying)
                this.RecordingsViewModelUpdate();
        }

        protected virtual void CascadeNotificationsBufferedRecordings()
        {
            if (!disposed && !this.IsPlaying)
                this.BufferedRecordingsViewModelUpdate();
        }

        /// <summary>
        /// If the new time falls outside the window the last query covered, a new query is made
        /// around it; otherwise the local recording lookups are refreshed. Either way the range
        /// slider and preview are updated and the alarm search is given both the old and the new
        /// time.
        /// </summary>
        protected virtual void CascadeNotificationsCurrentTime(DateTime oldValue)
        {
            if (!disposed)
            {
                if (this.IsCurrentTimeOutsideTickbarRecordingsQueryTimeSpan)
                {
                    try
                    {
                        DateTime startTime = DateTime.MinValue;
                        DateTime endTime = DateTime.MinValue;
                        this.CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC, ref startTime, ref endTime);

                        this.timeUTCToReferenceForNewSdkRequest = this.CurrentTimeUTC;
                        this.GetRecordingsAndAlarms(RecordingsQueryType.AllRecordingsAndAlarms, startTime, endTime, true);
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Cannot get recordings. Details: {0}", ex.Message), ex);
                    }
                }
                else
                {
                    // Earlier player and buffering errors are cleared only when the time change
                    // came from a decoded frame's time.
                    if (this.isCurrentTimeUpdatedByFrameTime)
                    {
                        if (this.IsPlayerInError)
                            //Removes first setted error state
                            this.ResetPlayerError();

                        if (this.IsBufferingInError)
                            //Removes first setted error state
                            this.ResetBufferingError();
                    }

                    this.RecordingsViewModelUpdate();
                    if (this.IsBufferingEnabled)
                        this.BufferedRecordingsViewModelUpdate();
                }

                if (this.ShowRangeTime)
                    this.SetRangeSliderValues();

                if (this.AreThumbnailsActive && this.IsOpenThumbnailsPreviewWithSliderSpring)
                    this.OpenThumbnailsPreview();

                // Runs after either branch, with the previous and the new current time.
                this.RequestAlarmPrevNextSearch(oldValue, this.CurrentTimeUTC);
            }
        }

        /// <summary>
        /// When recording status changes, recordings (AllRecordings, with false as the last
        /// argument) are queried again, but not on the first update: EvaluateIsInRecording clears
        /// isTheFirstTimeWeUpdateIsInRecordingProperty only after its first base evaluation.
        /// </summary>
        protected override void CascadeNotificationIsInRecording()
        {
            base.CascadeNotificationIsInRecording();

            if (this.SparkTickBar != null && this.isSparkTickBarLoaded && !this.isTheFirstTimeWeUpdateIsInRecordingProperty)
            {
                DateTime startTime = DateTime.MinValue;
                DateTime endTime = DateTime.MinValue;
                try
                {
                    this.CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC, ref startTime, ref endTime);
                    this.GetRecordingsAndAlarms(RecordingsQueryType.AllRecordings, startTime, endTime, false);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Cannot calculate tickbar timespan values. Details: {0}", ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Runs synchronously on the dispatcher and keeps the toolbar visible while any of the
        /// listed popups or the tick-bar flyout is open; it can force visibility on but never hides
        /// the toolbar.
        /// </summary>
        protected override void CascadeNotificationToolBarVisibleChanged(object sender, EventArgs e)
        {
            this.dispatcher.SafeAccess(
                () =>
                {
                    if (this.IsOpenPopupDateTimePlayback || this.IsOpenVideoExportPopup || this.IsOpenPopupZoomSlider || this.IsOpenPopupSpeedSlider || this.IsOpenPopupTileWarning || this.IsOpenFlyoutTickbar || this.IsOpenPopupQuality)
                    {
                        this.IsToolbarVisible = true;
                    }
                },
                () =>
                {
                    return !this.disposed;
                }
            );
        }

        protected override void ExportProcessDisconnectFromCameraHighQualityEncodersHandler(ExportProcessDisconnectFromCameraHighQualityEncoders message)
        {
        }

        #endregion
        #region private methods (business logic and helpers)

        /// <summary>
        /// Posts the setup to the dispatcher, and it runs only once the tick bar is loaded and the
        /// object is not disposed. It clears buffering errors, re-evaluates errors and thumbnails,
        /// lifts the export freeze, checks whether another tile buffers the same encoder,
        /// re-enables the alarm search and then queries recordings and alarms.
        /// </summary>
        protected virtual void EnablePlaybackOperations()
        {
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    this.ResetBufferingError();
                    this.EvaluateErrors();

                    this.EvaluateAreThumbnailsActive();

                    this.IsBufferingAutoStartFreezedBecauseOfAnExportProcess = false;

                    // The other-tile check needs buffering enabled and a selected stream; it
                    // passes this view model as the entity to compare against, and in every other
                    // case the flag is false.
                    if (this.IsBufferingEnabled)
                        if (this.SelectedStream != null)
                            this.IsBufferingForCameraEncoderRunningOnAnotherTile = this.bufferingMonitor.IsBufferingRunningForCameraEncoderOnAnotherEntity(this.SelectedStream.Uid, this);
                        else
                            this.IsBufferingForCameraEncoderRunningOnAnotherTile = false;
                    else
                        this.IsBufferingForCameraEncoderRunningOnAnotherTile = false;

                    // Marks the next recordings update as the first one after the camera became
                    // ready.
                    this.firstRecordingsUpdateAfterCameraReady = true;

                    this.canSearchPrevAlarm = true;
                    this.canSearchNextAlarm = true;

                    try
                    {
                        DateTime startTime = DateTime.MinValue;
                        DateTime endTime = DateTime.MinValue;
                        this.CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC, ref startTime, ref endTime);

                        this.timeUTCToReferenceForNewSdkRequest = this.CurrentTimeUTC;
                        this.GetRecordingsAndAlarms(RecordingsQueryType.AllRecordingsAndAlarms, startTime, endTime, true);
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Cannot get recordings. Details: {0}", ex.Message), ex);
                    }
                },
                () =>
                {
                    return !disposed && this.isSparkTickBarLoaded && this.SparkTickBar != null;
                }
            );
        }

        /// <summary>
        /// Tears down in order: thumbnails, the alarm search thread, an async reset of errors and
        /// alarms, the buffering commands thread, blocking waits for playback and buffering to
        /// stop, a synchronous buffering reset, the recordings query thread, and finally an async
        /// clear of the bound recordings.
        /// </summary>
        protected virtual void DisablePlaybackOperations()
        {
            this.DeactivateThumbnails();

            #region Stopping alarms search
            this.StopAlarmPrevNextSearchingThread();
            #endregion

            this.dispatcher.SafeAccessAsync(() =>
            {
                this.ResetPlayerError();

                this.ResetBufferingError();

                this.EvaluateErrors();

                this.AlarmsHistory.Clear();
                this.PreviousAlarm = null;
                this.NextAlarm = null;
                this.overlaidAlarm = null;
                this.canSearchPrevAlarm = false;
                this.canSearchNextAlarm = false;
            },
                () =>
                {
                    return !disposed;
                }
            );

            this.StopBufferingCommandsThread();

            // Both waits block the caller; playback is waited on only when the buffered camera is
            // the playback source and stopping is possible.
            if (this.IsBufferedCameraThePlaybackSource && base.CanStop)
                base.WaitForStop();
            if (this.CanInternalStopBuffering)
                this.InternalWaitForStopBuffering();

            // SafeAccess is synchronous here, so buffering properties are reset before the
            // recordings query thread is stopped and the recordings are cleared.
            this.dispatcher.SafeAccess(() =>
            {
                this.ResetBufferingProperties();
            },
                () =>
                {
                    return !disposed;
                }
            );

            this.StopRecordingsQueryThread(true);
            this.ClearCameraRecordings();
            this.ClearBufferedRecordings();
            this.startBufferingAlreadySent = false;

            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    this.IsSparkTickBarToolbarBusy = false;
                    this.IsBufferingAutoStartFreezedBecauseOfAnExportProcess = false;
                    this.IsBufferingForCameraEncoderRunningOnAnotherTile = false;
                    // New empty lists are assigned, so anything bound to these properties is given
                    // a fresh empty collection.
                    this.CameraRecordings = new List<RecordingTimeRange>();
                    this.BufferedRecordings = new List<BufferedRecordingTimeRange>();

                    // CurrentRecording and CurrentBufferedRecording change together under the
                    // write lock, and EvaluateIsPlayingRecordingTheBufferingRecording runs inside
                    // it so it sees both as null; finally releases the lock even if the evaluation
                    // throws.
                    this.currentRecordingsLock.EnterWriteLock();
                    try
                    {
                        this.CurrentRecording = null;
                        this.CurrentBufferedRecording = null;
                        this.EvaluateIsPlayingRecordingTheBufferingRecording();
                    }
                    finally
                    {
                        this.currentRecordingsLock.ExitWriteLock();
                    }

                    this.ActualBufferedRecording = null;
                    this.recordingViewModelInCurrentTime = null;
                    this.IsRecordingAvailable = false;

                    // Raised after IsRecordingAvailable becomes false, so the print command's
                    // enabled state is re-read.
                    base.OnPropertyChanged(() => CanPrintSnapshot);
                },
                () =>
                {
                    return !disposed;
                }
            );
        }

        /// <summary>
        /// Finds the recording at CurrentTimeUTC and sets IsRecordingAvailable. Without buffering
        /// it also notifies snapshot and frame commands, starts autoplay on the first call, or
        /// otherwise requests a frame at the current time when that frame has not already been
        /// requested.
        /// </summary>
        protected virtual void RecordingsViewModelUpdate()
        {
            if (this.recordingViewModelInCurrentTime != null)
                this.recordingViewModelInCurrentTime = null;
            this.recordingViewModelInCurrentTime = this.GetRecordingViewModelInSpecifiedTime(this.CurrentTimeUTC);
            this.IsRecordingAvailable = this.recordingViewModelInCurrentTime != null;

            base.OnPropertyChanged(() => CanPlayPause);

            if (!this.IsBufferingEnabled)
            {
                base.OnPropertyChanged(() => CanSaveSnapshot);
                base.OnPropertyChanged(() => CanPrintSnapshot);
                base.OnPropertyChanged(() => CanGetNextFrame);
                base.OnPropertyChanged(() => CanGetPreviousFrame);

                // Autoplay runs once: isFirstAccessForAutoplay is cleared before PlayPause, and
                // the start time is stored as the last requested frame timestamp.
                if (this.parameters.ShouldAutoplay && this.isFirstAccessForAutoplay)
                {
                    this.previousRecordingsViewModelUpdateGetFrameTimestamp = this.parameters.StartTimeUTC;
                    this.isFirstAccessForAutoplay = false;
                    this.PlayPause();
                }
                else
                {
                    // A frame is requested only when a recording exists, the time change did not
                    // come from a frame, and the current time differs from the frame on screen.
                    if (this.IsRecordingAvailable && !this.isCurrentTimeUpdatedByFrameTime && this.CurrentTimeUTC != this.UtcFrameTime)
                    {
                        // Skips a request for the same timestamp as the last one. Example: two
                        // updates at the same time call GetFrame once. The timestamp is stored
                        // before GetFrame, so a failed request is not repeated for that time.
                        if (this.CurrentTimeUTC != this.previousRecordingsViewModelUpdateGetFrameTimestamp)
                            try
                            {
                                this.previousRecordingsViewModelUpdateGetFrameTimestamp = this.CurrentTimeUTC;
                                this.GetFrame(this.CurrentTimeUTC);
                            }
                            catch (Exception ex)
                            {
                                log.Error("Exception message: " + ex);
                            }
                    }
                    else if (this.isCurrentTimeUpdatedByFrameTime)
                        this.previousRecordingsViewModelUpdateGetFrameTimestamp = this.CurrentTimeUTC;
                }
            }
        }

        /// <summary>
        /// Buffered counterpart of RecordingsViewModelUpdate. Autoplay takes the first call;
        /// otherwise it refreshes the recording lookup and the snapshot and frame commands, and
        /// when the current time has no buffered recording it sets IsLocallyDownloadedInCurrentTime
        /// to false.
        /// </summary>
        protected virtual void BufferedRecordingsViewModelUpdate()
        {
            if (this.parameters.ShouldAutoplay && this.isFirstAccessForAutoplay)
            {
                this.isFirstAccessForAutoplay = false;
                this.PlayPause();
            }
            else
            {
                if (this.recordingViewModelInCurrentTime != null)
                    this.recordingViewModelInCurrentTime = null;
                this.recordingViewModelInCurrentTime = this.GetRecordingViewModelInSpecifiedTime(this.CurrentTimeUTC);
                this.IsRecordingAvailable = this.recordingViewModelInCurrentTime != null;

                base.OnPropertyChanged(() => CanSaveSnapshot);
                base.OnPropertyChanged(() => CanPrintSnapshot);
                base.OnPropertyChanged(() => CanGetNextFrame);
                base.OnPropertyChanged(() => CanGetPreviousFrame);

                if (this.IsRecordingAvailable && !this.isCurrentTimeUpdatedByFrameTime)
                {
                    try
                    {
                        if (this.IsRecordingAvailable)
                        {
                            // ActualBufferedRecording is used when set, otherwise a buffered
                            // recording is searched for at the current time; the as cast makes any
                            // other type null.
                            BufferedRecordingTimeRange bufferedRecording = (this.ActualBufferedRecording != null ? this.ActualBufferedRecording : this.FindBufferedRecordingViewModel(this.CurrentTimeUTC)) as BufferedRecordingTimeRange;

                            if (bufferedRecording != null)
                            {
                                if (bufferedRecording.IsDateTimeInRange(this.CurrentTimeUTC))
                                {
                                }
                            }
                            else
                                this.IsLocallyDownloadedInCurrentTime = false;
                        }
                        else
                            this.ResetBufferedRecordingCurrentTimeProperties();
                    }
                    catch (Exception ex)
                    {
                        log.Error("Exception message: " + ex);
                    }
                }
                else
                    this.previousRecordingsViewModelUpdateGetFrameTimestamp = this.CurrentTimeUTC;
            }
        }

        /// <summary>
        /// Measures the rendered width of CurrentTime in the localized long format, using the
        /// selected culture and a 12.0 Segoe UI Semilight face, and adds FLUSH_MIN_VALUE to it.
        /// </summary>
        private void MeasureTextWidthForCurrentTime()
        {
            Typeface typeFace = new Typeface("Segoe UI Semilight");
            FormattedText formattedText = new FormattedText(
                this.CurrentTime.ToString(Spark.Localization.Strings.LongAccurateDateTimeStringFormat),
                this.SelectedCultureInfo,
                FlowDirection.LeftToRight, typeFace, 12.0, Brushes.White);

            this.CurrentTimeStringWidth = formattedText.Width + FLUSH_MIN_VALUE;
        }
        #endregion
        #region Override cascade notification methods

        /// <summary>
        /// playbackPlayer comes from an as cast, so it is null when the new player does not
        /// implement IPlaybackPlayer; CanPlayPause is re-notified because it depends on the player.
        /// </summary>
        protected override void CascadeNotificationPlayer(IFrameBufferPlayer oldValue)
        {
            base.CascadeNotificationPlayer(oldValue);

            this.playbackPlayer = this.Player as IPlaybackPlayer;
            base.OnPropertyChanged(() => CanPlayPause);
        }

        /// <summary>
        /// Sets the error flags and messages from an ordered chain where the first matching case
        /// wins: no streams, missing stream privileges, expired selected stream, disconnected
        /// stream node, player error, buffering error, or no error. Nothing is evaluated while
        /// initialising.
        /// </summary>
        protected override void EvaluateErrors()
        {
            if (this.isInizialising)
                return;

            #region Setting local variables
            // Defaults keep the message formats usable when Device or its Node is null: an empty
            // name and Unknown for the address fields.
            string deviceName = string.Empty;
            string deviceIp = Strings.Unknown;
            string nodeName = Strings.Unknown;
            string nodeAddress = Strings.Unknown;

            if (this.Device != null)
            {
                deviceName = this.Device.Name;
                deviceIp = this.Device.Ip.IpAddress;
                if (this.Device.Node != null)
                {
                    nodeName = this.Device.Node.Name;
                    nodeAddress = this.Device.Node.Address;
                }
            }
            #endregion

            if (this.AreStreamsEmpty)
            {
                if (this.IsDeviceExpired)
                {
                    this.IsInError = true;
                    this.IsInCriticalError = false;
                    this.ErrorMessage = string.Format(Spark.Localization.Strings.DeviceExpired, deviceName);
                }
                else if (this.IsVideoInputExpired)
                {
                    this.IsInError = true;
                    this.IsInCriticalError = false;
                    this.ErrorMessage = string.Format(Spark.Localization.Strings.CurrentVideoInputExpired);
                }
                else
                {
                    // With no streams, a connected video input gives a normal error; otherwise the
                    // node is reported as not connected, which is a critical error.
                    if (this.VideoInput != null && this.VideoInput.IsConnected)
                    {
                        this.IsInError = true;
                        this.IsInCriticalError = false;
                        this.ErrorMessage = string.Format(Spark.Localization.Strings.NoRecordedStreamsAvailableOrEnabled, deviceName, deviceIp, nodeName, nodeAddress);
                    }
                    else
                    {
                        this.IsInError = false;
                        this.IsInCriticalError = true;
                        this.CriticalErrorMessage = string.Format(Spark.Localization.Strings.DeviceNodeNotConnected, nodeName, nodeAddress);
                    }
                }
            }
            else if (!this.AreStreamsPrivilegesAcquired)
            {
                // Without privileges, if any recorded stream is connected the missing-privileges
                // error is shown; otherwise the node is reported as not connected, which is
                // critical.
                if (this.VideoInput != null && this.VideoInput.RecordedStreams.Any(rs => rs.IsConnected))
                {
                    this.IsInError = true;
                    this.IsInCriticalError = false;
                    this.ErrorMessage = string.Format(Spark.Localization.Strings.NoRecordedStreamsPrivileges, deviceName, deviceIp, nodeName, nodeAddress);
                }
                else
                {
                    this.IsInError = false;
                    this.IsInCriticalError = true;
                    this.CriticalErrorMessage = string.Format(Spark.Localization.Strings.DeviceNodeNotConnected, nodeName, nodeAddress);
                }
            }
            else if (this.IsSelectedRecordedStreamExpired)
            {
                this.CriticalErrorMessage = string.Format(Spark.Localization.Strings.CurrentStreamExpired);
            }
            else if (!this.IsSelectedRecordedStreamNodeConnected)
            {
                this.IsInError = false;
                this.IsInCriticalError = true;
                this.CriticalErrorMessage = string.Format(Spark.Localization.Strings.DeviceNodeNotConnected, nodeName, nodeAddress);
            }
            else if (IsPlayerInError)
            {
                this.IsInError = false;
                this.IsInCriticalError = true;
                // The localized player message is preferred; the unlocalized one is used when it
                // is null or whitespace.
                this.CriticalErrorMessage = string.IsNullOrWhiteSpace(this.PlayerErrorMessage) ? this.PlayerErrorUnlocalizedMessage : this.PlayerErrorMessage;
            }
            else if (this.IsBufferingInError)
            {
                // A not-enough-space buffering error sets neither flag; any other buffering error
                // sets IsInError.
                if (!this.IsBufferingInNotEnoughtSpaceLeftError)
                {
                    this.IsInError = true;
                    this.IsInCriticalError = false;
                }
                else
                {
                    this.IsInError = false;
                    this.IsInCriticalError = false;
                }
            }
            else
            {
                this.IsInError = false;
                this.IsInCriticalError = false;
            }

            // A critical error pauses playback when the buffered camera is the playback source and
            // pausing is possible.
            if (this.IsInCriticalError && this.IsBufferedCameraThePlaybackSource && this.CanPause)
                this.Pause();
        }

        /// <summary>
        /// Skipped while initialising. The first-update flag is cleared only after
        /// base.EvaluateIsInRecording returns, so a cascade that runs during that first call still
        /// sees it set.
        /// </summary>
        protected override void EvaluateIsInRecording()
        {
            if (this.isInizialising)
                return;
            base.EvaluateIsInRecording();

            this.isTheFirstTimeWeUpdateIsInRecordingProperty = false;
        }

        #endregion
    }
}
