/*
 * Keeps the playback state of one video tile: current time, speed, selected time range,
 * recordings, buffering, alarms and thumbnails. The constructor sets every field and bindable
 * property to its start value, then wires property-changed handlers, property observers and
 * message-broker subscriptions. Those handlers chain into each other: for example CurrentTimeUTC
 * drives the local CurrentTime, PlayScale and SliderScaleValue keep each other in step, and the
 * range-slider values set the selected start and stop times. Initialize must be called after
 * construction; it applies the tile parameters and optionally builds the buffered camera before
 * the base class sets the video input. Several ManualResetEvents, queues and locks are created
 * here so background pan, recordings-query and alarm-search work can be signalled from the UI-side
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.ComponentModel.Alarms;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.Collections;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;
using Topics.Radical.Model;
using Topics.Radical.Observers;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        #region Constructor
        /// <summary>
        /// Wires all playback state in a fixed order: fields first, then initial property values,
        /// then commands, change handlers, observers and broker subscriptions. Properties get their
        /// start values before any OnChanged handler is registered, so those handlers do not fire
        /// for the start values. The keyboard and mouse are stored here; every other service except
        /// the four buffering/export ones goes to the base class.
        /// </summary>
        protected AbstractSingleVideoInputDevicePlaybackViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            IViewModelResolver viewModelResolver,
            IBlinkingService blinkingService,
            IBufferingMonitor bufferingMonitor,
            IUserControlResolver userControlResolver,
            IDownloadParametersFactory downloadParametersFactory,
            IExportProcessManager exportProcessManager,
            IClientSdkFactory clientSdkFactory,
            IControlKeyboardManager controlKeyboardManager,
            ICommonSettingsFactory commonSettingsFactory,
            IKeyboard keyboard,
            IMouse mouse)
            : base(broker, dispatcher, systemTouchSupported, conventions, renderingPerformanceMonitor, viewModelResolver, blinkingService, clientSdkFactory, controlKeyboardManager, commonSettingsFactory)
        {
            // These four services are only stored here; the base constructor receives the rest.
            this.bufferingMonitor = bufferingMonitor;
            this.userControlResolver = userControlResolver;
            this.downloadParametersFactory = downloadParametersFactory;
            this.exportProcessManager = exportProcessManager;

            // Guid.Empty means no critical-buffering notification has been raised yet; a new Guid
            // is generated each time AreBufferingPerformancesCritical turns true.
            this.bufferingCriticalNotificationGuid = Guid.Empty;
            this.isSparkTickBarLoaded = false;
            this.sparkTickbarCenteredTimeSpan = TimeSpan.Zero;

            this.isGetFrameCommand = false;
            this.isMoveCurrentTimeToCommand = false;

            // Reference time for the next SDK request; Initialize overwrites it with the start
            // time from the parameters.
            this.timeUTCToReferenceForNewSdkRequest = this.CurrentTimeUTC;

            // Init pan for selection time
            panForSelectionTimeThread = null;
            // Both range-pan events start unsignalled; the range-slider handlers set and reset the
            // first one when a handle touches a timeline edge.
            eventNewPanWithSelectedRangeTime = new ManualResetEvent(false);
            threadPanWithSelectedRangeTimeDelete = new ManualResetEvent(false);

            // Init pan with slider
            panSliderThread = null;
            // Created unsignalled; eventNewPanWithSliderSpeed is set whenever SliderPanSpeedValue
            // is non-zero and reset when it returns to zero.
            threadPanWithSliderSpeedDelete = new ManualResetEvent(false);
            eventNewPanWithSliderSpeed = new ManualResetEvent(false);
            waitForPauseEvent = new ManualResetEvent(false);

            IsGenericPopupOpen = false;
            this.IsPan = false;

            this.enableTouchFlush = true;
            // A DispatcherTimer is bound to the dispatcher of the thread that creates it, so the
            // view model must be built on the UI thread for the timer to tick there.
            this.timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
            this.isCurrentTimeUpdatedByFrameTime = false;
            this.archiveCamera = null;
            this.bufferingRequestedStartTime = DateTime.MinValue;
            this.recordingViewModelInCurrentTime = null;
            this.OldMouseMoveTime = DateTime.MinValue;

            // Starts on the Second10 level, which is one of the entries later listed in
            // TickBarZoomLevels.
            this.TickBarZoomLevel = (int)TickBarZoomLevelEnum.Second10;
            this.fingerCount = 0;
            this.isLowerRangeTimeValue = false;
            this.isNextPreviousFrameCommand = false;
            // While this stays true, moving a range-slider handle recomputes the selected start
            // and stop times; while false, handle values change without touching the selection.
            this.isExternalSetSliderValues = true;
            this.IsPauseForEndOfStream = true;
            this.isResetBufferedRecordingCurrentTimeProperties = false;

            this.canSwitchToLiveView = true;

            this.parameters = null;
            this.selectedRecordedStream = null;
            this.selectedBufferedRecordedStream = null;
            this.playbackPlayer = null;

            // Recursion is allowed, so a thread already holding this lock may enter it again
            // without deadlocking.
            this.recordingsObjectLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            this.isSliderRangeDragging = false;
            this.startBufferingAlreadySent = false;
            this.isFirstAccessForAutoplay = true;
            this.isResumingBufferingOfAnOlderBufferedRecording = false;
            this.lastBufferingStatisticsArgs = null;
            this.lastBufferingFirstMediaBufferWrittenTimestamp = null;
            this.previousRecordingsViewModelUpdateGetFrameTimestamp = DateTime.MinValue;
            this.isBufferingStreamsJoined = false;
            this.suspendBufferedRecordingsQueryUntilTheBufferingStarts = false;

            this.currentRecordingsLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            this.Keyboard = keyboard;
            this.Mouse = mouse;

            this.lastPlayScale = 1f;

            this.IsBuffering = false;
            this.IsBufferingAborting = false;

            this.isTheFirstTimeWeUpdateIsInRecordingProperty = true;
            
            // Init Recordings Query
            recordingsQueryThread = null;
            // Unlike the buffering-command events below, the recordings-query events exist from
            // construction and start unsignalled.
            stopRecordingsQueryThreadEvent = new ManualResetEvent(false);
            recordingsQueryReadyEvent = new ManualResetEvent(false);
            recordingsQueryQueue = new Queue<RecordingQueryParameters>();
            recordingsQueryQueueLock = new object();
            firstRecordingsUpdateAfterCameraReady = false;
            isTheFirstRecordingsRequest = true;

            //Init Buffering Command Queue
            bufferingCommandsThread = null;
            // The buffering-command thread and its two events start as null, while the queue and
            // its lock object exist from the start.
            bufferingCommandsStopEvent = null;
            bufferingCommandsReadyEvent = null;
            bufferingCommandsQueue = new Queue<IBufferingCommand>();
            bufferingCommandsQueueLock = new object();

            // Init Thumbnails parameters
            this.indexFrameInLocalList = 0;
            this.thumbnailsFrameLocalTime = DateTime.MinValue;
            this.thumbnailsViewModel = null;
            this.thumbnailsStream = null;
            this.panThumbnails = 0;

            // Init Alarm Parameters
            PreviousAlarm = null;
            NextAlarm = null;
            overlaidAlarm = null;
            // Alarms keyed by their time in sorted order, so the previous and next alarm around a
            // given time can be found by position.
            alarmsTimes = new SortedList<DateTime, IAlarm>();
            // events to search next/prev alarm
            this.searchingPrevEvent = new ManualResetEvent(false);
            this.searchingNextEvent = new ManualResetEvent(false);
            // The order in this array fixes the handle indexes: 0 for the previous-alarm search
            // and 1 for the next-alarm search.
            this.alarmSearchEvents = new WaitHandle[] { this.searchingPrevEvent, this.searchingNextEvent };
            this.canSearchPrevAlarm = true;
            this.canSearchNextAlarm = true;
            this.alarmPrevNextThread = null;
            this.isAlarmPrevNextThreadRunning = false;
            this.alarmPrevNextDateTimeRequestReadyEvent = new ManualResetEvent(false);
            this.alarmPrevNextStopSearchEvent = new ManualResetEvent(false);
            this.alarmPrevNextOldDateTimeUTC = null;
            this.alarmPrevNextRequestedDateTimeUTC = null;
            this.alarmsFilterList = new PropertyObservableCollection<AlarmForFilterViewModel>();
            // Changes to Description or IsSelected of any filter item raise
            // AlarmsFilterList_ItemPropertyChanged, so editing a filter entry is seen without the
            // collection itself changing.
            this.alarmsFilterList.Observe(vm => vm.Description).Observe(vm => vm.IsSelected).ItemPropertyChanged += new PropertyChangedEventHandler(AlarmsFilterList_ItemPropertyChanged);

            this.isInizialising = false;

            this.disposed = false;

            #region Initial Property Values

            // Takes its start value from the common settings object that the base class creates
            // from the factory.
            this.SetInitialPropertyValue(() => UseHardwareRendering, this.commonSettings.UseHardwareRendering);

            this.SetInitialPropertyValue(() => IsSelectedRecordedStreamExpired, false);
            this.SetInitialPropertyValue(() => IsSelectedRecordedStreamNodeConnected, false);

            this.SetInitialPropertyValue(() => CurrentTime, DateTime.MinValue);
            this.SetInitialPropertyValue(() => CurrentTimeUTC, DateTime.MinValue);
            this.SetInitialPropertyValue(() => OldCurrentTime, DateTime.MinValue);
            this.SetInitialPropertyValue(() => CalendarCurrentTime, DateTime.MinValue);
            this.SetInitialPropertyValue(() => TimeLineWidth, 0.0);
            this.SetInitialPropertyValue(() => ArchiveBeginTimeUTC, DateTime.MinValue);
            // The archive bounds start at MinValue and MaxValue, so the archive counts as
            // unbounded until real limits are assigned.
            this.SetInitialPropertyValue(() => ArchiveEndTimeUTC, DateTime.MaxValue);
            this.SetInitialPropertyValue(() => CameraRecordings, new List<RecordingTimeRange>());
            this.SetInitialPropertyValue(() => PlayScale, 1.0f);
            // A factory that returns null is passed where the property type has no useful default,
            // so the property starts as null.
            this.SetInitialPropertyValue(() => PlayStartTime, () => { return null; });
            this.SetInitialPropertyValue(() => PlayStopTime, () => { return null; });
            this.SetInitialPropertyValue(() => PercentageBeforeAutoPlayStarting, 0);
            this.SetInitialPropertyValue(() => PlayScaleValues, Spark.Utils.Constants.SCALES);
            // The speed slider starts at the index of the 1x scale in PlayScaleValues, so the
            // slider position and PlayScale agree from the start.
            this.SetInitialPropertyValue(() => SliderScaleValue, Array.IndexOf(this.PlayScaleValues, 1f));
            // The slider range runs from 0 to Length - 1, so each slider step is an index into
            // PlayScaleValues; with 9 scales, for example, the maximum is 8.
            this.SetInitialPropertyValue(() => MaximumScaleFactor, (double)(this.PlayScaleValues.Length - 1));
            this.SetInitialPropertyValue(() => MinimumScaleFactor, 0.0);

            this.SetInitialPropertyValue(() => MousePositionOnDoubleClick, new Point());

            this.SetInitialPropertyValue(() => IsBufferingEnabled, false);
            this.SetInitialPropertyValue(() => BufferedRecordings, new List<BufferedRecordingTimeRange>());
            this.SetInitialPropertyValue(() => BufferingDownloadPath, string.Empty);
            this.SetInitialPropertyValue(() => CurrentBufferedDownloadParameters, () => { return null; });
            this.SetInitialPropertyValue(() => IsBufferedCameraThePlaybackSource, false);
            this.SetInitialPropertyValue(() => IsBufferingInError, false);
            this.SetInitialPropertyValue(() => BufferingErrorCode, (uint)0);
            this.SetInitialPropertyValue(() => BufferingErrorUnlocalizedMessage, string.Empty);
            this.SetInitialPropertyValue(() => BufferingErrorMessage, string.Empty);
            this.SetInitialPropertyValue(() => AreBufferingPerformancesCritical, false);

            this.SetInitialPropertyValue(() => IsBufferingSeekToSingleFrameSupported, true);
            this.SetInitialPropertyValue(() => IsBufferingFrameStepByStepSupported, true);

            this.SetInitialPropertyValue(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess, false);
            this.SetInitialPropertyValue(() => IsBufferingForCameraEncoderRunningOnAnotherTile, false);

            this.SetInitialPropertyValue(() => IsDecrementSliderPanSpeedValue, false);
            this.SetInitialPropertyValue(() => IsIncrementSliderPanSpeedValue, false);
            this.SetInitialPropertyValue(() => TimeOnMousePosition, default(DateTime));

            this.SetInitialPropertyValue(() => IsTileInWarning, false);
            this.SetInitialPropertyValue(() => TileInWarningMessage, string.Empty);

            this.SetInitialPropertyValue(() => IsOpenPopupDateTimePlayback, false);
            this.SetInitialPropertyValue(() => IsOpenPopupTileWarning, false);
            this.SetInitialPropertyValue(() => IsOpenPopupZoomSlider, false);
            this.SetInitialPropertyValue(() => IsOpenPopupSpeedSlider, false);
            this.SetInitialPropertyValue(() => IsOpenVideoExportPopup, false);
            this.SetInitialPropertyValue(() => IsOpenFlyoutTickbar, false);

            // The range selection starts between FLUSH_MIN_VALUE and 90.0 in slider (pixel) units;
            // the handlers below turn these positions into times.
            this.SetInitialPropertyValue(() => SliderTimeRangeLowerValue, FLUSH_MIN_VALUE);
            this.SetInitialPropertyValue(() => SliderTimeRangeUpperValue, 90.0);

            this.SetInitialPropertyValue(() => IsRightArrowSelectedRangeVisibility, false);
            this.SetInitialPropertyValue(() => ShowRangeTimeForDownload, false);
            this.SetInitialPropertyValue(() => ShowRangeTimeForRightToBeForgotten, false);
            this.SetInitialPropertyValue(() => ShowRangeTime, false);
            this.SetInitialPropertyValue(() => IsLeftArrowSelectedRangeVisibility, false);

            this.SetInitialPropertyValue(() => IsLocallyDownloadedInCurrentTime, false);

            this.SetInitialPropertyValue(() => IsPlayingRecordingTheBufferingRecording, false);

            this.SetInitialPropertyValue(() => TickBarTimeSpan, default(TimeSpan));
            // Eleven zoom levels, from Second05 to Hour24, in ascending order.
            this.SetInitialPropertyValue(() => TickBarZoomLevels, new[] { (int)TickBarZoomLevelEnum.Second05, (int)TickBarZoomLevelEnum.Second10, (int)TickBarZoomLevelEnum.Second20, (int)TickBarZoomLevelEnum.Second30, (int)TickBarZoomLevelEnum.Minute01, (int)TickBarZoomLevelEnum.Minute05, (int)TickBarZoomLevelEnum.Minute10, (int)TickBarZoomLevelEnum.Minute30, (int)TickBarZoomLevelEnum.Hour01, (int)TickBarZoomLevelEnum.Hour03, (int)TickBarZoomLevelEnum.Hour24 });
            this.SetInitialPropertyValue(() => IsSparkTickBarToolbarBusy, false);
            this.SetInitialPropertyValue(() => BufferingPercentageBeforeAutoPlayStarting, 0);

            this.SetInitialPropertyValue(() => IsRightToBeForgottenOptionVisible, false);

            this.SetInitialPropertyValue(() => IsRecordingAvailable, false);

            this.SetInitialPropertyValue(() => AreAlarmsSupported, true);
            this.SetInitialPropertyValue(() => EventManagerModule, () => { return null; });
            this.SetInitialPropertyValue(() => AlarmsHistory, new ObservableCollection<IAlarm>());
            this.SetInitialPropertyValue(() => IsFilterByAlarmsMorePressed, false);
            this.SetInitialPropertyValue(() => IsFilterByAlarmsMoreVisible, false);
            this.SetInitialPropertyValue(() => FilterAlarmVMs, new EntityView<AlarmForFilterViewModel>(this.alarmsFilterList));

            // Subscribes to the initial history collection; the AlarmsHistory change handler moves
            // this subscription when the collection is replaced.
            this.AlarmsHistory.CollectionChanged += AlarmsHistory_OnCollectionChanged;

            // this property needs to be set manually, otherwise the TouchEnable binding
            // in BulkViewModel could not be set / updates
            this.IsToolbarTouchVisible = this.IsTouchControlEnable;

            this.SetInitialPropertyValue(() => AreThumbnailsActive, false);
            this.SetInitialPropertyValue(() => AreThumbnailsAvailable, false);
            this.SetInitialPropertyValue(() => AreThumbnailsSupported, false);
            this.SetInitialPropertyValue(() => AreThumbnailsEnabled, false);
            this.SetInitialPropertyValue(() => AreThumbnailsPrivilegesAcquired, false);
            // Client-side thumbnail switches are read from the DAL application settings, not from
            // the camera.
            this.SetInitialPropertyValue(() => AreThumbnailsEnabledOnClient, Spark.DAL.Properties.Settings.Default.ThumbnailsEnable);
            this.SetInitialPropertyValue(() => MillisecondsBetweenTwoThumbs, (uint)1000);
            this.SetInitialPropertyValue(() => ThumbnailsVerticalOffset, 0.0);
            this.SetInitialPropertyValue(() => ThumbnailsHorizzontalOffset, 0.0);
            this.SetInitialPropertyValue(() => ThumbnailsImage, () => { return null; });
            this.SetInitialPropertyValue(() => ThumbnailsPopupView, () => { return null; });
            this.SetInitialPropertyValue(() => ThumbnailsPopupViewModel, () => { return null; });
            this.SetInitialPropertyValue(() => IsOpenThumbnailsPopup, false);
            this.SetInitialPropertyValue(() => IsThumbnailsPreviewEnabled, Spark.DAL.Properties.Settings.Default.ThumbnailsPreviewEnable);
            this.SetInitialPropertyValue(() => Is3DThumbnailsActive, Spark.DAL.Properties.Settings.Default.ThumbnailsPreview3DActive);
            this.SetInitialPropertyValue(() => ThumbnailsPreviewPopupView, () => { return null; });
            this.SetInitialPropertyValue(() => ThumbnailsPreviewPopupViewModel, () => { return null; });
            this.SetInitialPropertyValue(() => IsOpenThumbnailsPreviewPopup, false);
            this.SetInitialPropertyValue(() => IsOpenThumbnailsPreviewWithSliderSpring, false);

            // Measured once here and again on every culture change, since the width of the
            // formatted current time depends on the culture.
            MeasureTextWidthForCurrentTime();

            #endregion

            #region Commands

            // Drag commands can only run while a range is shown; the flag stops other handlers
            // from treating the drag as a programmatic change.
            this.RangeSliderDragStarted = DelegateCommand.Create()
                .OnExecute(_ =>
                {
                    this.isSliderRangeDragging = true;
                })
                .OnCanExecute(_ => this.ShowRangeTime);

            this.RangeSliderDragCompleted = DelegateCommand.Create()
                .OnExecute(_ =>
                {
                    // Ending a drag also stops any edge pan: the pan event is reset and both edge
                    // flags are cleared, so a handle left at the edge does not keep panning.
                    this.isSliderRangeDragging = false;

                    this.eventNewPanWithSelectedRangeTime.Reset();
                    this.isLowerRangeTimeValue = false;
                    this.isUpperRangeTimeValue = false;
                })
                .OnCanExecute(_ => this.ShowRangeTime);

            #endregion

            #region PropertyMetadata Events

            this.GetPropertyMetadata(() => IsSelectedRecordedStreamExpired).OnChanged(_ => CascadeNotificationIsSelectedRecordedStreamExpired());

            this.GetPropertyMetadata(() => IsSelectedRecordedStreamNodeConnected).OnChanged(_ => CascadeNotificationIsSelectedRecordedStreamNodeConnected());

            // Changing the timeline scale moves the handles so they keep showing the same selected
            // times.
            this.GetPropertyMetadata(() => MillisecondsForOnePixel).OnChanged(_ =>
            {
                if (this.ShowRangeTime) SetRangeSliderValues();
            });

            // The old value is passed on so the cascade can compare the previous zoom level with
            // the new one.
            this.GetPropertyMetadata(() => TickBarZoomLevel).OnChanged(p => CascadeNotificationsTickBarZoomLevel(p.OldValue));

            this.GetPropertyMetadata(() => TickBarTimeSpan).OnChanged(p => CascadeNotificationTickBarTimeSpan(p.OldValue));

            this.GetPropertyMetadata(() => SliderTimeRangeLowerValue).OnChanged(pvc =>
            {
                if (this.ShowRangeTime)
                {
                    if (pvc.NewValue == 0.0)
                    {
                        // WaitOne(0) only tests the event without blocking. A lower handle dragged
                        // to 0 (the left edge) starts an edge pan, unless a pan is already
                        // signalled; the flag records that this handle started it.
                        if (!this.eventNewPanWithSelectedRangeTime.WaitOne(0) && this.isExternalSetSliderValues)
                        {
                            this.eventNewPanWithSelectedRangeTime.Set();

                            this.isLowerRangeTimeValue = true;
                        }
                    }
                    else
                    {
                        // Only the handle that started the pan may stop it: leaving 0 resets the
                        // event just when isLowerRangeTimeValue is set, so an upper-edge pan is
                        // not cancelled by the lower handle.
                        if (this.eventNewPanWithSelectedRangeTime.WaitOne(0) && this.isLowerRangeTimeValue)
                        {
                            this.eventNewPanWithSelectedRangeTime.Reset();

                            this.isLowerRangeTimeValue = false;
                        }
                    }

                    if (this.isExternalSetSliderValues)
                    {

                        // A handle position becomes a time relative to the timeline centre. With
                        // TimeLineWidth 800, position 100 and 50 ms per pixel: (400 - 100 + 1) *
                        // 50 = 15050 ms, so the start is 15.05 s before CurrentTimeUTC; position
                        // 500 gives -99 * 50, that is 4.95 s after it.
                        this.StartTimeSelectedUTC = this.CurrentTimeUTC.AddMilliseconds(-((this.TimeLineWidth / 2.0 - pvc.NewValue + 1) * this.MillisecondsForOnePixel));
                        this.DurationTimeSelected = this.StopTimeSelectedUTC - this.StartTimeSelectedUTC;
                    }
                }
            });

            this.GetPropertyMetadata(() => SliderTimeRangeUpperValue).OnChanged(pvc =>
            {
                if (this.ShowRangeTime)
                {
                    // The upper handle counts as at the right edge only when its value equals
                    // TimeLineWidth exactly; it then starts an edge pan in the same way as the
                    // lower handle at 0.
                    if (pvc.NewValue == this.TimeLineWidth)
                    {
                        if (!this.eventNewPanWithSelectedRangeTime.WaitOne(0) && this.isExternalSetSliderValues)
                        {
                            this.eventNewPanWithSelectedRangeTime.Set();

                            this.isUpperRangeTimeValue = true;
                        }
                    }
                    else
                    {
                        if (this.eventNewPanWithSelectedRangeTime.WaitOne(0) && this.isUpperRangeTimeValue)
                        {
                            this.eventNewPanWithSelectedRangeTime.Reset();

                            this.isUpperRangeTimeValue = false;
                        }
                    }

                    if (this.isExternalSetSliderValues)
                    {
                        // Uses the same position-to-time formula as the lower handle, so both
                        // edges share one mapping and the duration is simply stop minus start.
                        this.StopTimeSelectedUTC = this.CurrentTimeUTC.AddMilliseconds(-((this.TimeLineWidth / 2.0 - pvc.NewValue + 1) * this.MillisecondsForOnePixel));
                        this.DurationTimeSelected = this.StopTimeSelectedUTC - this.StartTimeSelectedUTC;
                    }
                }
            });

            this.GetPropertyMetadata(() => TimeOnMousePosition)
                .OnChanged(pvc =>
                {
                    if (AreThumbnailsActive && this.ThumbnailsPopupViewModel != null)
                    {
                        // UTC times are converted to the tile's time zone before reaching the
                        // popup; times of any other kind are passed on unchanged.
                        if (TimeOnMousePosition.Kind == DateTimeKind.Utc)
                        {
                            ThumbnailsPopupViewModel.TimeOnMousePosition = TimeOnMousePosition.SpecifyTimeZone(TimeZoneInfo);
                        }
                        else
                        {
                            ThumbnailsPopupViewModel.TimeOnMousePosition = TimeOnMousePosition;
                        }
                    }
                });

            // The cascade runs first with the old UTC value, then the local CurrentTime is
            // derived, so it always follows CurrentTimeUTC in the tile's time zone.
            this.GetPropertyMetadata(() => CurrentTimeUTC).OnChanged(p =>
            {
                CascadeNotificationsCurrentTime(p.OldValue);

                this.CurrentTime = this.CurrentTimeUTC.SpecifyTimeZone(this.TimeZoneInfo);
            });

            this.GetPropertyMetadata(() => CalendarCurrentTime).OnChanged(p =>
            {
                // Only a calendar value that differs from the local current time moves playback,
                // so writing the current time back into the calendar does not cause another move.
                if (p.NewValue != this.CurrentTime)
                {
                    // Arrow clicks
                    MoveCurrentTimeTo(p.NewValue);
                }
            });

            this.GetPropertyMetadata(() => ArchiveBeginTimeUTC).
                OnChanged(pvc =>
                    {
                        // The frame-step buttons are refreshed only while paused, because stepping
                        // is only offered in pause.
                        if (this.IsPaused)
                        {
                            OnPropertyChanged(() => this.CanGetPreviousFrame);
                        }
                    });

            this.GetPropertyMetadata(() => ArchiveEndTimeUTC).
                OnChanged(pvc =>
                    {
                        if (this.IsPaused)
                        {
                            OnPropertyChanged(() => this.CanGetNextFrame);
                        }
                    });

            this.GetPropertyMetadata(() => StartTimeSelectedUTC).OnChanged(p =>
            {
                this.StartTimeSelected = this.StartTimeSelectedUTC.SpecifyTimeZone(this.TimeZoneInfo);
            });

            this.GetPropertyMetadata(() => StopTimeSelectedUTC).OnChanged(p =>
            {
                this.StopTimeSelected = this.StopTimeSelectedUTC.SpecifyTimeZone(this.TimeZoneInfo);
            });

            this.GetPropertyMetadata(() => CameraRecordings)
                .OnChanged(_ =>
                {
                    CascadeNotificationsRecordings();
                });

            this.GetPropertyMetadata(() => BufferedRecordings).OnChanged(_ => CascadeNotificationsBufferedRecordings());

            // Each switch into critical buffering performance gets a fresh Guid, so every episode
            // has its own notification id; turning false keeps the last one.
            this.GetPropertyMetadata(() => AreBufferingPerformancesCritical).OnChanged(_ =>
            {
                EvaluateTileInWarning();

                if (_.NewValue)
                {
                    this.bufferingCriticalNotificationGuid = Guid.NewGuid();
                }
            });

            this.GetPropertyMetadata(() => IsTileInWarning).OnChanged(pvc =>
            {
                OnPropertyChanged(() => CanToggleTileWarningPopup);

                // When the warning clears, an open warning popup is closed so it does not show a
                // stale message.
                if (!pvc.NewValue && this.IsOpenPopupTileWarning)
                {
                    this.IsOpenPopupTileWarning = false;
                }
            });

            this.GetPropertyMetadata(() => SliderScaleValue).
                OnChanged(
                    pvc =>
                    {
                        // The new slider position is used as an index into PlayScaleValues;
                        // nothing happens if that scale is already current, which stops the loop
                        // with the PlayScale handler.
                        float newPlayFactor = this.PlayScaleValues[pvc.NewValue];

                        if (this.PlayScale != newPlayFactor)
                        {
                            try
                            {
                                this.PlayScale = newPlayFactor;

                                if (this.IsPlaying)
                                {
                                    // A running playback is restarted at the new speed; when
                                    // paused or stopped only the value is stored.
                                    Playback(this.PlayScale);
                                }

                                this.ArePlaybackPerformancesCritical = false;
                                // The critical-performance state is cleared on each speed change,
                                // since measurements made at the old speed no longer apply.
                                ResetPlaybackCriticalPerformances();
                            }
                            catch (Exception ex)
                            {
                                // A failed speed change is logged and not rethrown, so the
                                // property-change chain goes on; PlayScale keeps the new value
                                // anyway.
                                log.Error(String.Concat("Play command failed for the ", this.DeviceName, ". Details: ", ex.Message));
                            }
                        }
                    }
                );

            this.GetPropertyMetadata(() => IsOpenVideoExportPopup).OnChanged(pst =>
            {
                // Opening the export popup refreshes the range-move commands so their enabled
                // state is current when the popup appears.
                if (pst.NewValue)
                {
                    OnPropertyChanged(() => CanMoveRangeTime);
                    OnPropertyChanged(() => CanMoveStartTimeOfRangeTime);
                    OnPropertyChanged(() => CanMoveStopTimeOfRangeTime);
                }
                // IsGenericPopupOpen follows whichever popup changed last; closing any one of them
                // sets it to false.
                this.IsGenericPopupOpen = pst.NewValue;
            });

            this.GetPropertyMetadata(() => IsOpenPopupDateTimePlayback).OnChanged(pst =>
            {
                this.IsGenericPopupOpen = pst.NewValue;
            });

            this.GetPropertyMetadata(() => IsOpenFlyoutTickbar).OnChanged(pst =>
            {
                this.IsGenericPopupOpen = pst.NewValue;
            });

            this.GetPropertyMetadata(() => this.IsOpenPopupTileWarning).
                OnChanged(
                    pst =>
                    {
                        this.IsGenericPopupOpen = pst.NewValue;
                    }
                ).AddCascadeChangeNotifications(() => CanCloseTileInWarningPopup);

            this.GetPropertyMetadata(() => IsOpenPopupZoomSlider).OnChanged(pst =>
            {
                this.IsGenericPopupOpen = pst.NewValue;
            });

            this.GetPropertyMetadata(() => IsOpenPopupSpeedSlider).OnChanged(pst =>
            {
                this.IsGenericPopupOpen = pst.NewValue;
            });

            this.GetPropertyMetadata(() => IsOpenPopupQuality).OnChanged(pst =>
                                                                       {
                                                                           this.IsGenericPopupOpen = pst.NewValue;
                                                                       });

            this.GetPropertyMetadata(() => IsBufferingInError).
                OnChanged(
                    pst =>
                    {
                        EvaluateErrors();
                    }
                );

            this.GetPropertyMetadata(() => BufferingErrorCode).
                OnChanged(
                    pst =>
                    {
                        // Only the not-enough-space code raises the flag and shows a message box
                        // inside the window; any other code, including 0, clears the flag.
                        if (this.BufferingErrorCode == ReturnCodes.ERROR_FORMAT_NOT_ENOUGH_SPACE_LEFT)
                        {
                            this.IsBufferingInNotEnoughtSpaceLeftError = true;

                            ShowMetroMessageBoxInsideWindow msg = new ShowMetroMessageBoxInsideWindow(
                                Strings.BufferingNotEnoughSpaceLeft,
                                Strings.Info,
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);

                            this.broker.Dispatch(this, msg);
                        }
                        else
                        {
                            this.IsBufferingInNotEnoughtSpaceLeftError = false;
                        }
                    }
                );

            this.GetPropertyMetadata(() => ShowRangeTimeForDownload).OnChanged(pst =>
            {
                // Ignored after disposal, so a late binding update cannot touch released state.
                if (this.disposed == false)
                {
                    // we have to reset the ranagetime before showring the range time
                    if (this.StartTimeSelectedUTC == this.StopTimeSelectedUTC)
                    {
                        this.ResetRangeTime();
                    }

                    this.SetRangeSliderValues();

                    //re-evaluate command for download button
                    OnPropertyChanged(() => this.CanDownloadRecordings);
                }
            });

            this.GetPropertyMetadata(() => ShowRangeTimeForRightToBeForgotten)
                .OnChanged(pst =>
                {
                    if (this.disposed == false)
                    {
                        // we have to reset the ranagetime before showring the range time
                        if (this.StartTimeSelectedUTC == this.StopTimeSelectedUTC)
                        {
                            this.ResetRangeTime();
                        }
                        // Same steps as for the download range, then the delete command is
                        // refreshed instead of the download one.
                        SetRangeSliderValues();
                        OnPropertyChanged(() => this.CanDeleteRecording);
                    }
                });

            this.GetPropertyMetadata(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess)
                .
                OnChanged(
                    pvc =>
                    {
                        EvaluateTileInWarning();
                    });

            this.GetPropertyMetadata(() => IsBufferingForCameraEncoderRunningOnAnotherTile)
                .OnChanged(
                    _ =>
                    {
                        EvaluateTileInWarning();
                    });

            this.GetPropertyMetadata(() => PlayScale).OnChanged(pvc =>
            {
                // Once cleared, this flag stays false until set again: it is cleared when the
                // scale turns zero or negative while playback is not stopped; for example, scale
                // -2 while playing gives false.
                this.IsPauseForEndOfStream &= (pvc.NewValue > 0.0) || this.IsStopped;

                // Float values are compared exactly; a scale not in the list gives -1 and leaves
                // the slider where it is.
                int newIndex = Array.IndexOf(this.PlayScaleValues, pvc.NewValue);

                if (newIndex >= 0)
                {
                    if (newIndex != this.SliderScaleValue)
                    {
                        // Writing the slider raises its handler, which finds PlayScale already
                        // equal to the slider's scale and returns at once.
                        this.SliderScaleValue = newIndex;
                    }
                }
            }).AddCascadeChangeNotifications(() => PlayScaleString);

            //Value changed from dragging slider - not by buttons
            this.GetPropertyMetadata(() => SliderPanSpeedValue).OnChanged(pvc =>
            {
                //check if thumb is dragged
                if (SliderPanSpeedValue != 0)
                {
                    // Any non-zero speed from the slider thumb signals the slider-pan event;
                    // returning to 0 resets it, so the panning stops.
                    eventNewPanWithSliderSpeed.Set();
                }
                else
                {
                    eventNewPanWithSliderSpeed.Reset();
                }
            });

            this.GetPropertyMetadata(() => AreThumbnailsActive)
                .OnChanged(
                         pvc =>
                         {
                             if (pvc.NewValue)
                             {
                                 // Thumbnails are requested only after the first recordings
                                 // request has run and while the query thread is running;
                                 // otherwise nothing is queued here.
                                 if (this.isTheFirstRecordingsRequest == false && this.IsRecordingsQueryThreadRunning)
                                 {
                                     try
                                     {
                                         if (this.CameraRecordings.Count > 0)
                                         {
                                             // The request covers the full span of the known
                                             // recordings, from the earliest start to the latest
                                             // stop; with no recordings no request is made.
                                             DateTime min = CameraRecordings.Min(cr => cr.StartTimeUTC);
                                             DateTime max = CameraRecordings.Max(cr => cr.StopTimeUTC);
                                             this.timeUTCToReferenceForNewSdkRequest = this.CurrentTimeUTC;

                                             // The query is tied to the current time stored just
                                             // above, so the answer can be placed relative to it.
                                             GetRecordingsAndAlarms(RecordingsQueryType.Thumbnails, min,  max, true);
                                         }
                                     }
                                     catch (Exception ex)
                                     {
                                         // A failed thumbnail request is only logged;
                                         // AreThumbnailsActive keeps its new value.
                                         log.Error(String.Format("Cannot get thumbnails. Details: {0}", ex.Message), ex);
                                     }

                                 }
                             }
                             else
                             {
                                 DeactivateThumbnails();
                             }
                         });

            this.GetPropertyMetadata(() => AreThumbnailsAvailable).OnChanged(pvc =>
            {
                EvaluateAreThumbnailsActive();
            });

            this.GetPropertyMetadata(() => AreThumbnailsEnabledOnClient).OnChanged(pvc =>
            {
                // Turning client thumbnails off also turns off preview and 3D preview; setting
                // IsThumbnailsPreviewEnabled to false already clears 3D through its own handler,
                // so the second write makes no change.
                if (pvc.NewValue == false)
                {
                    //Enable Thumbnails preview and Thumbnails 3D preview are depending on Enable Thumbnails setting
                    IsThumbnailsPreviewEnabled = false;
                    Is3DThumbnailsActive = false;
                }

                EvaluateAreThumbnailsActive();
            });

            this.GetPropertyMetadata(() => IsThumbnailsPreviewEnabled).OnChanged(pvc =>
            {
                if (!pvc.NewValue && Is3DThumbnailsActive)
                {
                    Is3DThumbnailsActive = false;
                }
            });

            this.GetPropertyMetadata(() => Is3DThumbnailsActive).OnChanged(pvc =>
            {
                // 3D preview needs preview, so enabling 3D also enables preview. The mode request
                // is broadcast on every change, in both directions, for this tile.
                if (pvc.NewValue && this.IsThumbnailsPreviewEnabled == false)
                {
                    this.IsThumbnailsPreviewEnabled = true;
                }
                this.broker.Broadcast(this, new ShowThumbnailsPreviewModeRequest(this.Is3DThumbnailsActive, this.QuadContainerId, this.TilePositionInQuadContainer));
            });

            this.GetPropertyMetadata(() => ThumbnailsImage).OnChanged(_ =>
            {
                if (ThumbnailsPopupViewModel != null)
                {
                    ThumbnailsPopupViewModel.Image = ThumbnailsImage;
                }
            });

            this.GetPropertyMetadata(() => AlarmsHistory)
                .OnChanged(pvc =>
                {
                    // The collection-changed handler moves from the old history to the new one,
                    // then the alarm times are rebuilt from the new collection.
                    if (pvc.OldValue != null)
                    {
                        pvc.OldValue.CollectionChanged -= AlarmsHistory_OnCollectionChanged;
                    }

                    if (pvc.NewValue != null)
                    {
                        pvc.NewValue.CollectionChanged += AlarmsHistory_OnCollectionChanged;
                    }
                    updateAlarmTimes();
                });

            this.GetPropertyMetadata(() => EventManagerModule)
                .OnChanged(pvc => CascadeNotificationEventManagerModuleChanged(pvc.OldValue));

            #endregion

            #region PropertyObserver Events

            PropertyObserver.For(this)
                .Observe(m => m.SelectedCulture)
                .Changed += (m, p) =>
                {
                    // Raising change for the time and zoom properties makes bindings format them
                    // again in the new culture without changing their values.
                    OnPropertyChanged(() => CurrentTimeUTC);
                    OnPropertyChanged(() => TickBarZoomLevel);

                    MeasureTextWidthForCurrentTime();
                };

            PropertyObserver.For(this)
                .Observe(m => m.IsOpenFlyoutTickbar)
                .Changed += (m, p) =>
                {
                    // Thumbnail parameters are saved only when the tickbar flyout closes and
                    // thumbnails are available.
                    if (this.  AreThumbnailsAvailable)
                    {
                        if (this.IsOpenFlyoutTickbar == false)
                        {
                            SaveThumbnailsParameters();
                        }
                        
                    }
                };

            PropertyObserver.For(this)
                .Observe(m => m.ShowRangeTimeForDownload)
                .Observe(m => m.ShowRangeTimeForRightToBeForgotten)
                .Changed += (m, p) =>
                {
                    // ShowRangeTime is derived from the two range flags, so a change in either
                    // raises it.
                    OnPropertyChanged(() => this.ShowRangeTime);
                };

            PropertyObserver.For(this)
                .Observe(m => m.AreExportPrivilegesAcquired)
                .Changed += (m, p) =>
                {
                    // Losing export privileges hides an open download range; the button command is
                    // refreshed in every case.
                    if (!this.AreExportPrivilegesAcquired && this.ShowRangeTimeForDownload)
                    {
                        this.ShowRangeTimeForDownload = false;
                    }

                    //re-evaluate command for the download button
                    OnPropertyChanged(() => this.CanShowRangeTimeForDownloadButton);
                };

            PropertyObserver.For(this)
                .Observe(m => m.IsFullScreen)
                .Changed += (m, p) =>
                {
                    // Any switch into or out of full screen closes every popup and the tickbar
                    // flyout.
                    CloseAllPopup();
                    this.IsOpenFlyoutTickbar = false;

                };

            PropertyObserver.For(this)
                .Observe(m => m.AreToolbarsInFullMode)
                .Changed += (m, p) =>
                {
                    // The toolbar mode is one of the inputs of EvaluateAreThumbnailsActive, so a
                    // change of mode re-evaluates it.
                    EvaluateAreThumbnailsActive();
                };

            #endregion

            #region Messages

            // Snapshot Print Command over Tile Toolbar
            broker.Subscribe<PrintImageRequest>(this, InvocationModel.Safe,
                (s, m) =>
                {
                    // Requests are addressed to a tile by its container id and its position in the
                    // container; only the matching tile prints, and only when printing is
                    // currently possible.
                    if (this.QuadContainerId == m.QuadContainerGuid && this.TilePositionInQuadContainer == m.TileIndexInQuadContainer)
                    {
                        if (this.CanPrintSnapshot)
                        {
                            this.PrintSnapshot();
                        }
                    }
                }
            );

            broker.Subscribe<TickBarZoomLevelRequest>(this, InvocationModel.Safe,
                (s, m) =>
                {
                    // Disposed tiles ignore the request; otherwise the matching tile takes the new
                    // zoom level, which runs the TickBarZoomLevel cascade.
                    if (this.disposed == false)
                    {
                        if (this.QuadContainerId == m.QuadContainerGuid && this.TilePositionInQuadContainer == m.TileIndexInQuadContainer)
                        {
                            this.TickBarZoomLevel = m.TickBarZoomLevel;
                        }
                    }

                }
            );

            broker.Subscribe<PlayScaleChangeRequest>(this, InvocationModel.Safe,
                (s, m) =>
                {
                    if (this.disposed == false)
                    {
                        if (this.QuadContainerId == m.QuadContainerGuid && this.TilePositionInQuadContainer == m.TileIndexInQuadContainer)
                        {
                            // Setting PlayScale updates the slider through the PlayScale handler,
                            // and the slider handler then finds PlayScale equal to the slider's
                            // scale, so it does not call Playback.
                            this.PlayScale = m.PlayScaleValue;
                        }
                    }
                }
            );

            broker.Subscribe<ShowRangeTimeForDownloadRequested>(this, InvocationModel.Safe,
                (s, m) =>
                {
                    if (this.disposed == false)
                    {
                        if (this.QuadContainerId == m.QuadContainerGuid && this.TilePositionInQuadContainer == m.TileIndexInQuadContainer)
                        {
                            // we have to reset the ranagetime before showring the range time
                            if (this.StartTimeSelectedUTC == this.StopTimeSelectedUTC)
                            {
                                this.ResetRangeTime();
                            }

                            this.ShowRangeTimeForDownload = m.IsShowRangeTime;

                            SetRangeSliderValues();
                            //re-evaluate command for the download button
                            OnPropertyChanged(() => this.CanDownloadRecordings);
                        }
                    }
                }
            );

            broker.Subscribe<MoveRangeTimeHereRequested>(this, InvocationModel.Safe,
                (s, m) =>
                {
                    if (this.disposed == false)
                    {
                        if (this.QuadContainerId == m.QuadContainerGuid)
                        {
                            UInt16 tileIndexInQuadContainer = this.TilePositionInQuadContainer;
                        }
                    }
                }
            );

            // These two subscriptions use the Default invocation model and pass their property
            // write through the dispatcher themselves. A stream with no Uid is skipped before
            // dispatching.
            broker.Subscribe<BufferingForCameraEncoderStarted>(this, InvocationModel.Default,
                (s, m) =>
                {
                    if (this.disposed == false && this.selectedRecordedStream != null && this.selectedRecordedStream.Uid != Guid.Empty)
                    {
                        this.dispatcher.SafeAccessAsync(() =>
                        {
                            // The write is paired with a condition that checks disposal again,
                            // matches the encoder id with the selected stream and excludes
                            // messages whose buffering entity is this instance.
                            this.IsBufferingForCameraEncoderRunningOnAnotherTile = true;
                        },
                            () => this.disposed == false &&
                                    m.MediaSourceEncoderId == this.selectedRecordedStream.Uid &&
                                    m.BufferingEntity != this);
                    }
                }
            );

            broker.Subscribe<BufferingForCameraEncoderEnded>(this, InvocationModel.Default,
                (s, m) =>
                {
                    if (this.disposed == false && this.selectedRecordedStream != null && this.selectedRecordedStream.Uid != Guid.Empty)
                    {
                        this.dispatcher.SafeAccessAsync(() =>
                        {
                            // Clearing needs the same match plus the flag being set, so an end
                            // message for a buffering this tile never marked is ignored.
                            this.IsBufferingForCameraEncoderRunningOnAnotherTile = false;
                        },
                            () => this.disposed == false &&
                                    m.MediaSourceEncoderId == this.selectedRecordedStream.Uid &&
                                    m.BufferingEntity != this &&
                                    this.IsBufferingForCameraEncoderRunningOnAnotherTile);
                    }
                }
            );

            broker.Subscribe<BufferingCacheCleanStarted>(this, InvocationModel.Default,
                (s, m) =>
                {
                    if (this.disposed == false)
                    {
                        // Playback is disabled before the error is shown, and SafeAccess (not the
                        // async form) is used for the error properties.
                        DisablePlaybackOperations();

                        this.dispatcher.SafeAccess(() =>
                        {
                            this.BufferingErrorMessage = Strings.BufferingCacheCleanPlaybackWarningMessage;
                            this.IsBufferingInError = true;
                        },
                        () => this.disposed == false);
                    }
                }
            );

            broker.Subscribe<BufferingCacheCleanEnded>(this, InvocationModel.Default,
                (s, m) =>
                {
                    // The errors are cleared whether or not the tile is disposed at that point,
                    // though the condition lambda checks disposal; playback is re-enabled only on
                    // a live tile.
                    this.dispatcher.SafeAccess(() =>
                    {
                        this.IsPlayerInError = false;
                        this.IsBufferingInError = false;
                        this.BufferingErrorMessage = string.Empty;
                    },
                    () => this.disposed == false);

                    if (this.disposed == false)
                    {
                        EnablePlaybackOperations();
                    }
                }
            );
            #endregion
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Keeps the parameters of the tile and applies them before the video input is set, because setting it selects
        /// the recorded stream whose playback player is then created (and that reads these parameters). The tile is
        /// initialising meanwhile; its errors and recording state are evaluated once when that ends.
        /// </summary>
        public virtual void Initialize(SingleVideoInputDevicePlaybackViewModelInitializeParameters parameters)
        {
            this.parameters = parameters;

            log.DebugFormat("Initialize parameters: {0}", parameters);

            // A playback-only tile cannot switch to live view.
            this.canSwitchToLiveView = !parameters.PlaybackOnly;
            this.AreAlarmsSupported = parameters.AreAlarmsSupported;
            this.IsManualRecordingSupported = parameters.IsManualRecordingSupported;

            // The current time and the reference time for the next SDK request both start at the
            // requested start time, and the next recordings request again counts as the first one.
            this.CurrentTimeUTC = this.timeUTCToReferenceForNewSdkRequest = parameters.StartTimeUTC;
            this.isTheFirstRecordingsRequest = true;

            this.IsBufferingEnabled = parameters.IsBufferingEnabled;
            if (this.IsBufferingEnabled)
            {
                try
                {
                    // Trailing backslashes are removed, so for example "D:\cache\" is stored as
                    // "D:\cache".
                    this.BufferingDownloadPath = parameters.BufferingPath.TrimEnd('\\');
                    // A null result or an exception leaves bufferedCamera null; both cases are
                    // logged and fall through to the check below.
                    this.bufferedCamera = CreateBufferedCamera();
                    if (this.bufferedCamera == null)
                    {
                        log.ErrorFormat("Initialize() - Cannot create the bufferedCamera object for {0}. CreateBufferedCamera() returned null.", parameters.VideoInput != null ? parameters.VideoInput.Name : null);
                    }
                }
                catch (Exception ex)
                {
                    this.bufferedCamera = null;
                    log.Error(string.Format("Initialize() - {0}.", ex.Message), ex);
                }
            }

            // Without a buffered camera, buffering is switched off and the path cleared, so the
            // rest of the tile never sees buffering enabled with no camera.
            if (!this.IsBufferingEnabled || this.bufferedCamera == null)
            {
                this.IsBufferingEnabled = false;
                this.BufferingDownloadPath = string.Empty;
            }

            // isInizialising is true only while the base class initializes, and the finally block
            // clears it even if that throws; errors and recording state are evaluated only when it
            // returns normally.
            this.isInizialising = true;
            try
            {
                base.Initialize(parameters);
            }
            finally
            {
                this.isInizialising = false;
            }
            EvaluateErrors();
            EvaluateIsInRecording();
        }

        #endregion
    }
}
