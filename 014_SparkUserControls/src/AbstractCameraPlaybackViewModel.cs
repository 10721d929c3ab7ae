using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using log4net;
using Spark.Cameras;
using Spark.Cameras.Export;
using Spark.Cameras.Services;
using Spark.Localization;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Media;
using Spark.UserControls.Services;
using Spark.Utils.Settings;
using Spark.Interop.MediaSources;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.Utils;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Observers;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Cameras = Spark.Cameras;

namespace Spark.UserControls
{
    public abstract partial class AbstractCameraPlaybackViewModel : AbstractCameraViewModel
    {
        #region Buffering Events
        private Guid bufferingCriticalNotificationGuid = Guid.Empty;
        #endregion

        #region Fields

        #region TickBar

        /// <summary>
        /// True when the Spark TickBar is finished to load, false otherwise
        /// </summary>
        protected bool isSparkTickBarLoaded;

        /// <summary>
        /// It is set to 
        /// true if a getFrame command is seeking in the past
        /// in case of frame in the past another Recording is requested
        /// to SDK: if I don't set this variable to true, that request
        /// of recording is sent every time a getFrame request is fired
        /// for every new frame displayed in the stream, resulting in
        /// millions of recordings requests that lead the cameraServer
        /// to hangs. Using this variable, I can send one request for GetFrames
        /// in the past and another one for the rest of frames
        /// </summary>
        protected bool isGetFrameCommand;

        /// <summary>
        /// It is set to 
        /// true if a MoveCurrentTimeTo command is seeking in the past
        /// in case of frame in the past another Recording is requested
        /// to SDK: if I don't set this variable to true, that request
        /// of recording is sent every time a MoveCurrentTimeTo request is fired
        /// for every new frame displayed in the stream, resulting in
        /// millions of recordings requests that lead the camera to hangs. 
        /// Using this variable, I can send one request for MoveCurrentTimeTo in the past and another one for the rest of frames
        /// </summary>
        protected bool isMoveCurrentTimeToCommand;

        /// <summary>
        /// New RecordingQuery from SDK returns that time; using this variable
        /// I can request new Recordings only if the FrameTime I receive from
        /// the CameraStream is less than the one set at the last request. In fact,
        /// in this way I can request new Recordings only when the camera displays
        /// something that result out of the range I have found during my last GetRecordings
        /// Request. I can downgrade the number of GetRecordings requests to SDK, speeding up
        /// Spark
        /// </summary>
        protected DateTime timeUTCToReferenceForNewSdkRequest;

        /// <summary>
        ///  Thread for calculating time used by overtilt.
        /// </summary>
        protected Thread panForSelectionTimeThread;

        /// <summary>
        /// Allow to stop the thread for calculating time, if the panning used by overtilt stop
        /// </summary>
        protected ManualResetEvent eventNewPanWithSelectedRangeTime = new ManualResetEvent(false);

        /// <summary>
        /// Thread used to delete thread
        /// </summary>
        protected ManualResetEvent threadPanWithSelectedRangeTimeDelete = new ManualResetEvent(false);

        /// <summary>
        /// Thread for the pan with the slider speed
        /// </summary>
        protected Thread panSliderThread;

        /// <summary>
        ///  Thread used to delete thread
        /// </summary>
        protected ManualResetEvent threadPanWithSliderSpeedDelete = new ManualResetEvent(false);

        protected ManualResetEvent eventNewPanWithSliderSpeed = new ManualResetEvent(false);

        protected ManualResetEvent waitForPauseEvent = new ManualResetEvent(false);
        #endregion

        #region End of Range pin
        #endregion

        /// <summary>
        /// Used to disable touch completely
        /// </summary>
        protected bool enableTouchFlush = true;

        /// <summary>
        /// This is used to make mouse position of popup move through the timeline consistent during their presence (visibility) on the screen
        /// </summary>
        protected DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Normal);

        /// <summary>
        /// This is used to avoid to re-set the current time on old value when we move
        /// from a moment that doesn't have available recording to a moment that has it.
        /// </summary>
        protected bool isCurrentTimeUpdatedByFrameTime;

        protected Cameras.ICamera archiveCamera;

        protected DateTime bufferingRequestedStartTime;

        protected RecordingViewModel recordingViewModelInCurrentTime;

        protected uint fingerCount = 0;

        /// <summary>
        /// It sopecifies whether lower range time (the right one) has changed with respect to the previous value 
        /// </summary>
        protected bool isLowerRangeTimeValue = false;

        protected bool disposed = false;

        protected bool isNextPreviousFrameCommand = false;

        protected bool isExternalSetSliderValues = true;

        protected bool isResetBufferedRecordingCurrentTimeProperties;

        #region Buffering
        private bool canSwitchToLiveView = true;

        /// <summary>
        /// The parameters the tile was initialized with (camera, start time, buffering path and options).
        /// </summary>
        private CameraPlaybackViewModelInitializeParameters parameters;

        /// <summary>
        /// Custom reader-writer lock for the actualRecording (read-write) locking.
        /// From MSDN:
        /// "By using the ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion) constructor 
        /// to explicitly allow recursion, you can simplify your code."
        /// </summary>
        private readonly ReaderWriterLockSlim actualRecordingObjectLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Custom reader-writer lock for the recordings collection (read-write) locking.
        /// From MSDN:
        /// "By using the ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion) constructor
        /// to explicitly allow recursion, you can simplify your code."
        /// </summary>
        private readonly ReaderWriterLockSlim recordingsObjectLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Indicates whether the slider range is dragging. Init -> false
        /// </summary>
        private bool isSliderRangeDragging;

        /// <summary>
        /// This variable indicates whether we received the BufferingStarted notification
        /// for the browsed camera or not; this useful to identify residual buffering statistics
        /// notification right after the BufferingStop gets called; the problem is that since calls
        /// our mechanism is asynchronous, we may receive BufferingStats notification after we call
        /// BufferingStop and we don't want the viewmodel to change its status because of that.
        /// </summary>
        private bool startBufferingAlreadySent;

        //// <summary>
        /// Indicates whether buffering is resuming of a BufferingRecording that has already past (it is not live by definition)
        /// I should use state/substate but this workws temporartily
        /// </summary>
        private bool isResumingBufferingOfAnOlderBufferedRecording;

        private DownloadStatisticsArgs lastBufferingStatisticsArgs;
        private DateTime? lastBufferingFirstMediaBufferWrittenTimestamp;

        private DateTime previousRecordingsViewModelUpdateGetFrameTimestamp;
        #endregion
        #endregion

        public AbstractCameraPlaybackViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IConventionsHandler conventions, IRenderingPerfomanceMonitor renderingPerformanceMonitor, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICameraHealthMonitorFactory cameraHealthMonitorFactory, IBufferingMonitor bufferingMonitor, IDownloadParametersFactory downloadParametersFactory, IExportProcessManager exportProcessManager, IAppConfiguration appConfiguration, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver, cameraHealthMonitorFactory, commonSettingsFactory)
        {
            this.bufferingMonitor = bufferingMonitor;
            this.downloadParametersFactory = downloadParametersFactory;
            this.exportProcessManager = exportProcessManager;
            this.appConfiguration = appConfiguration;

            timeUTCToReferenceForNewSdkRequest = CurrentTimeUTC;

            isBufferingStreamsJoined = false;
            suspendBufferedRecordingsQueryUntilTheBufferingStarts = false;
            currentRecordingsLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            IsBuffering = false;
            IsBufferingAborting = false;
            recordingsQueryThread = null;
            stopRecordingsQueryThreadEvent = new ManualResetEvent(false);
            recordingsQueryReadyEvent = new ManualResetEvent(false);
            recordingsQueryQueue = new Queue<RecordingQueryParameters>();
            recordingsQueryQueueLock = new object();
            firstRecordingsUpdateAfterCameraReady = false;
            isTheFirstRecordingsRequest = true;
            bufferingCommandsThread = null;
            bufferingCommandsStopEvent = null;
            bufferingCommandsReadyEvent = null;
            bufferingCommandsQueue = new Queue<IBufferingCommand>();
            bufferingCommandsQueueLock = new object();

            SetInitialPropertyValue(() => TickBarZoomLevel, 1);
            SetInitialPropertyValue(() => IsPauseForEndOfStream, true);
            SetInitialPropertyValue(() => CurrentTime, DateTime.MinValue);
            SetInitialPropertyValue(() => CurrentTimeUTC, DateTime.MinValue);
            SetInitialPropertyValue(() => OldCurrentTime, DateTime.MinValue);
            SetInitialPropertyValue(() => CalendarCurrentTime, DateTime.MinValue);
            SetInitialPropertyValue(() => TimeLineWidth, 0d);
            SetInitialPropertyValue(() => CameraRecordings, new List<RecordingViewModel>());
            SetInitialPropertyValue<DateTime?>(() => StartTimeInterval, () => null);
            SetInitialPropertyValue<DateTime?>(() => StopTimeInterval, () => null);
            SetInitialPropertyValue(() => PlayScale, 1f);
            SetInitialPropertyValue<DateTime?>(() => PlayStartTime, () => null);
            SetInitialPropertyValue<DateTime?>(() => PlayStopTime, () => null);
            SetInitialPropertyValue<RecordingViewModel>(() => ActualRecording, () => null);
            SetInitialPropertyValue(() => SliderScaleValue, 15);
            SetInitialPropertyValue(() => MousePositionOnDoubleClick, default(Point));
            SetInitialPropertyValue(() => IsBufferingEnabled, false);
            SetInitialPropertyValue(() => BufferedRecordings, new List<BufferedRecordingViewModel>());
            SetInitialPropertyValue(() => BufferingDownloadPath, this.appConfiguration.BufferingDownloadPath);
            SetInitialPropertyValue<DownloadParameters>(() => CurrentBufferedDownloadParameters, () => null);
            SetInitialPropertyValue(() => IsBufferedCameraThePlaybackSource, false);
            SetInitialPropertyValue(() => IsBufferingInError, false);
            SetInitialPropertyValue(() => BufferingErrorCode, 0u);
            SetInitialPropertyValue(() => BufferingErrorUnlocalizedMessage, string.Empty);
            SetInitialPropertyValue(() => BufferingErrorMessage, string.Empty);
            SetInitialPropertyValue(() => AreBufferingPerformancesCritical, false);
            SetInitialPropertyValue(() => IsBufferingSeekToSingleFrameSupported, true);
            SetInitialPropertyValue(() => IsBufferingFrameStepByStepSupported, true);
            SetInitialPropertyValue(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess, false);
            SetInitialPropertyValue(() => IsBufferingForCameraEncoderRunningOnAnotherTile, false);
            SetInitialPropertyValue(() => IsDecrementSliderPanSpeedValue, false);
            SetInitialPropertyValue(() => IsIncrementSliderPanSpeedValue, false);
            SetInitialPropertyValue(() => IsTimePopupVisible, false);
            SetInitialPropertyValue(() => TimeOnMousePosition, default(DateTime));
            SetInitialPropertyValue(() => IsTileInWarning, false);
            SetInitialPropertyValue(() => TileInWarningMessage, string.Empty);
            SetInitialPropertyValue(() => IsOpenPopupDateTimePlayback, false);
            SetInitialPropertyValue(() => IsOpenPopupTileWarning, false);
            SetInitialPropertyValue(() => IsOpenPopupZoomSlider, false);
            SetInitialPropertyValue(() => IsOpenPopupSpeedSlider, false);
            SetInitialPropertyValue(() => IsOpenPreviousRecordingPopup, false);
            SetInitialPropertyValue(() => IsOpenVideoExportPopup, false);
            SetInitialPropertyValue(() => IsOpenNextRecordingPopup, false);
            SetInitialPropertyValue(() => IsOpenFlyoutTickbar, false);
            SetInitialPropertyValue(() => SliderTimeRangeLowerValue, FLUSH_MIN_VALUE);
            SetInitialPropertyValue(() => SliderTimeRangeUpperValue, 90d);
            SetInitialPropertyValue(() => IsRightArrowSelectedRangeVisibility, false);
            SetInitialPropertyValue(() => ShowRangeTimeForDownload, false);
            SetInitialPropertyValue(() => IsLeftArrowSelectedRangeVisibility, false);
            SetInitialPropertyValue(() => IsLocallyDownloadedInCurrentTime, false);
            SetInitialPropertyValue(() => IsPlayingRecordingTheBufferingRecording, false);
            SetInitialPropertyValue(() => TickBarTimeSpan, default(TimeSpan));
            SetInitialPropertyValue(() => TickBarZoomLevels, new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
            SetInitialPropertyValue(() => PlayScaleValues, Constants.INTERFRAME_SCALE_VALUES);
            SetInitialPropertyValue(() => IsSparkTickBarToolbarBusy, false);
            SetInitialPropertyValue(() => BufferingPercentageBeforeAutoPlayStarting, 0);

            if (IsTouchControlEnable)
            {
                SetInitialPropertyValue(() => IsToolbarTouchVisible, true);
            }
            else
            {
                SetInitialPropertyValue(() => IsToolbarTouchVisible, false);
            }

            MeasureTextWidthForCurrentTime();

            RangeSliderDragStarted = DelegateCommand.Create()
                .OnExecute(o =>
                {
                    isSliderRangeDragging = true;
                })
                .OnCanExecute(o => ShowRangeTimeForDownload);

            RangeSliderDragCompleted = DelegateCommand.Create()
                .OnExecute(o =>
                {
                    isSliderRangeDragging = false;
                    eventNewPanWithSelectedRangeTime.Reset();
                    isLowerRangeTimeValue = false;
                    isUpperRangeTimeValue = false;
                })
                .OnCanExecute(o => ShowRangeTimeForDownload);

            GetPropertyMetadata(() => MillisecondsForOnePixel).OnChanged(a =>
            {
                if (ShowRangeTimeForDownload)
                {
                    SetRangeSliderValues();
                }
            });

            GetPropertyMetadata(() => TickBarZoomLevel).OnChanged(a => CascadeNotificationsTickBarZoomLevel(a.OldValue));

            GetPropertyMetadata(() => TickBarTimeSpan).OnChanged(a => CascadeNotificationTickBarTimeSpan(a.OldValue));

            GetPropertyMetadata(() => SliderTimeRangeLowerValue).OnChanged(a =>
            {
                if (ShowRangeTimeForDownload)
                {
                    if (a.NewValue == 0d)
                    {
                        if (!eventNewPanWithSelectedRangeTime.WaitOne(0) && isExternalSetSliderValues)
                        {
                            eventNewPanWithSelectedRangeTime.Set();
                            isLowerRangeTimeValue = true;
                        }
                    }
                    else if (eventNewPanWithSelectedRangeTime.WaitOne(0) && isLowerRangeTimeValue)
                    {
                        eventNewPanWithSelectedRangeTime.Reset();
                        isLowerRangeTimeValue = false;
                    }

                    if (isExternalSetSliderValues)
                    {
                        StartTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(-(TimeLineWidth / 2d - a.NewValue + 1d) * MillisecondsForOnePixel);
                        DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                    }
                }
            });

            GetPropertyMetadata(() => SliderTimeRangeUpperValue).OnChanged(a =>
            {
                if (ShowRangeTimeForDownload)
                {
                    if (a.NewValue == TimeLineWidth)
                    {
                        if (!eventNewPanWithSelectedRangeTime.WaitOne(0) && isExternalSetSliderValues)
                        {
                            eventNewPanWithSelectedRangeTime.Set();
                            isUpperRangeTimeValue = true;
                        }
                    }
                    else if (eventNewPanWithSelectedRangeTime.WaitOne(0) && isUpperRangeTimeValue)
                    {
                        eventNewPanWithSelectedRangeTime.Reset();
                        isUpperRangeTimeValue = false;
                    }

                    if (isExternalSetSliderValues)
                    {
                        StopTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(-(TimeLineWidth / 2d - a.NewValue + 1d) * MillisecondsForOnePixel);
                        DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                    }
                }
            });

            GetPropertyMetadata(() => CurrentTimeUTC).OnChanged(a =>
            {
                CascadeNotificationsCurrentTime(a.OldValue);
                CurrentTime = CurrentTimeUTC.SpecifyTimeZone(TimeZoneInfo);
            });

            GetPropertyMetadata(() => CalendarCurrentTime).OnChanged(a =>
            {
                if (a.NewValue != CurrentTime)
                {
                    MoveCurrentTimeTo(a.NewValue, null);
                }
            });

            GetPropertyMetadata(() => StartTimeSelectedUTC).OnChanged(a =>
            {
                StartTimeSelected = StartTimeSelectedUTC.SpecifyTimeZone(TimeZoneInfo);
            });

            GetPropertyMetadata(() => StopTimeSelectedUTC).OnChanged(a =>
            {
                StopTimeSelected = StopTimeSelectedUTC.SpecifyTimeZone(TimeZoneInfo);
            });

            GetPropertyMetadata(() => CameraRecordings).OnChanged(a => CascadeNotificationsRecordings());

            GetPropertyMetadata(() => BufferedRecordings).OnChanged(a => CascadeNotificationsBufferedRecordings());

            GetPropertyMetadata(() => AreBufferingPerformancesCritical).OnChanged(a =>
            {
                EvaluateTileInWarning();
                if (a.NewValue)
                {
                    bufferingCriticalNotificationGuid = Guid.NewGuid();
                }
            });

            GetPropertyMetadata(() => IsTileInWarning).OnChanged(pvc =>
            {
                OnPropertyChanged(() => CanToggleTileWarningPopup);
                if (!pvc.NewValue && IsOpenPopupTileWarning)
                {
                    IsOpenPopupTileWarning = false;
                }
            });

            GetPropertyMetadata(() => ActualRecording).OnChanged(a => CascadeNotificationsActualRecording(a.OldValue));

            GetPropertyMetadata(() => SliderScaleValue).OnChanged(pvc =>
            {
                var scale = PlayScaleValues[pvc.NewValue];
                if (PlayScale != scale)
                {
                    try
                    {
                        PlayScale = scale;
                        if (IsPlaying)
                        {
                            Playback();
                        }

                        ArePlaybackPerformancesCritical = false;
                        ResetPlaybackCriticalPerformances();
                    }
                    catch (Exception ex)
                    {
                        log.Error("Play command failed for the " + Device.Name + ". Details: " + ex.Message);
                    }
                }
            });

            GetPropertyMetadata(() => IsOpenVideoExportPopup).OnChanged(pst =>
            {
                if (pst.NewValue)
                {
                    OnPropertyChanged(() => CanMoveRangeTime);
                    OnPropertyChanged(() => CanMoveStartTimeOfRangeTime);
                    OnPropertyChanged(() => CanMoveStopTimeOfRangeTime);
                }

                IsGenericPopupOpen = pst.NewValue;
            });

            GetPropertyMetadata(() => IsOpenPopupDateTimePlayback).OnChanged(pst => IsGenericPopupOpen = pst.NewValue);

            GetPropertyMetadata(() => IsOpenFlyoutTickbar).OnChanged(pst => IsGenericPopupOpen = pst.NewValue);

            GetPropertyMetadata(() => IsOpenPopupTileWarning)
                .OnChanged(pst => IsGenericPopupOpen = pst.NewValue)
                .AddCascadeChangeNotifications(() => CanCloseTileInWarningPopup);

            GetPropertyMetadata(() => IsOpenPreviousRecordingPopup).OnChanged(pst => IsGenericPopupOpen = pst.NewValue);

            GetPropertyMetadata(() => IsOpenNextRecordingPopup).OnChanged(pst => IsGenericPopupOpen = pst.NewValue);

            GetPropertyMetadata(() => IsOpenPopupZoomSlider).OnChanged(pst => IsGenericPopupOpen = pst.NewValue);

            GetPropertyMetadata(() => IsOpenPopupSpeedSlider).OnChanged(pst => IsGenericPopupOpen = pst.NewValue);

            GetPropertyMetadata(() => IsOpenPopupQuality).OnChanged(pst => IsGenericPopupOpen = pst.NewValue);

            GetPropertyMetadata(() => IsBufferingInError).OnChanged(pst => EvaluateErrors());

            GetPropertyMetadata(() => BufferingErrorCode).OnChanged(pst =>
            {
                if (BufferingErrorCode == ReturnCodes.ERROR_FORMAT_NOT_ENOUGH_SPACE_LEFT)
                {
                    IsBufferingInNotEnoughtSpaceLeftError = true;
                    var message = new ShowMetroMessageBoxInsideWindow(Strings.BufferingNotEnoughSpaceLeft, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Exclamation, 0u);
                    this.broker.Dispatch(this, message);
                    return;
                }

                IsBufferingInNotEnoughtSpaceLeftError = false;
            });

            GetPropertyMetadata(() => ShowRangeTimeForDownload).OnChanged(pst =>
            {
                if (!disposed)
                {
                    if (StartTimeSelectedUTC == StopTimeSelectedUTC)
                    {
                        ResetRangeTime();
                    }

                    SetRangeSliderValues();
                    OnPropertyChanged(() => CanDownloadRecordings);
                }
            });

            GetPropertyMetadata(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess).OnChanged(pvc => EvaluateTileInWarning());

            GetPropertyMetadata(() => IsBufferingForCameraEncoderRunningOnAnotherTile).OnChanged(a => EvaluateTileInWarning());

            GetPropertyMetadata(() => PlayScale)
                .OnChanged(pvc =>
                {
                    IsPauseForEndOfStream &= pvc.NewValue > 0f || IsStopped;
                    var index = Array.IndexOf(PlayScaleValues, pvc.NewValue);
                    if (index >= 0 && index != SliderScaleValue)
                    {
                        SliderScaleValue = index;
                    }
                })
                .AddCascadeChangeNotifications(() => PlayScaleString);

            PropertyObserver.For(this)
                .Observe(m => m.IsPaused)
                .Changed += (m, p) =>
                {
                    OnPropertyChanged(() => CanGetNextFrame);
                    OnPropertyChanged(() => CanGetPreviousFrame);
                };

            PropertyObserver.For(this)
                .Observe(m => m.SelectedCulture)
                .Changed += (m, p) =>
                {
                    OnPropertyChanged(() => CurrentTimeUTC);
                    OnPropertyChanged(() => TickBarZoomLevel);
                    MeasureTextWidthForCurrentTime();
                };

            PropertyObserver.For(this)
                .Observe(m => m.FrameTime)
                .Changed += (m, p) =>
                {
                    if ((!isGetFrameCommand && !isMoveCurrentTimeToCommand) || isNextPreviousFrameCommand)
                    {
                        if (PlayScale > 0 && IsPlaying && IsInRecording && lastCameraUtcTimeMeasured != DateTime.MinValue && UtcFrameTime > lastCameraUtcTimeMeasured.AddSeconds(-(0.5 * PlayScale)))
                        {
                            Pause();
                        }

                        if ((IsPlaying && !IsPan) || isNextPreviousFrameCommand)
                        {
                            isCurrentTimeUpdatedByFrameTime = true;
                            CurrentTimeUTC = UtcFrameTime;
                            isCurrentTimeUpdatedByFrameTime = false;
                        }

                        isNextPreviousFrameCommand = false;
                    }
                };

            PropertyObserver.For(this)
                .Observe(m => m.SliderPanSpeedValue)
                .Changed += (m, p) =>
                {
                    if (SliderPanSpeedValue != 0d)
                    {
                        eventNewPanWithSliderSpeed.Set();
                        return;
                    }

                    eventNewPanWithSliderSpeed.Reset();
                };

            PropertyObserver.For(this)
                .Observe(m => m.CanGoToRecordingStopTime)
                .Observe(m => m.CanGoToNextRecording)
                .Observe(m => m.CanGoToLastRecording)
                .Changed += (m, p) => OnPropertyChanged(() => CanClickNextRecordingButton);

            PropertyObserver.For(this)
                .Observe(m => m.CanGoToRecordingStartTime)
                .Observe(m => m.CanGoToPreviousRecording)
                .Observe(m => m.CanGoToFirstRecording)
                .Changed += (m, p) => OnPropertyChanged(() => CanClickPreviousRecordingButton);

            PropertyObserver.For(this)
                .Observe(m => m.ArePlaybackPerformancesCritical)
                .Changed += (m, p) => EvaluateTileInWarning();

            this.broker.Subscribe<PrintImageRequest>(this, InvocationModel.Safe, (s, m) =>
            {
                if (QuadContainerId == m.QuadContainerGuid && TilePositionInQuadContainer == m.TileIndexInQuadContainer && CanPrintSnapshot)
                {
                    PrintSnapshot();
                }
            });

            this.broker.Subscribe<TickBarZoomLevelRequest>(this, InvocationModel.Safe, (s, m) =>
            {
                if (!disposed && QuadContainerId == m.QuadContainerGuid && TilePositionInQuadContainer == m.TileIndexInQuadContainer)
                {
                    TickBarZoomLevel = m.TickBarZoomLevel;
                }
            });

            this.broker.Subscribe<PlayScaleChangeRequest>(this, InvocationModel.Safe, (s, m) =>
            {
                if (!disposed && QuadContainerId == m.QuadContainerGuid && TilePositionInQuadContainer == m.TileIndexInQuadContainer)
                {
                    PlayScale = m.PlayScaleValue;
                }
            });

            this.broker.Subscribe<ShowRangeTimeForDownloadRequested>(this, InvocationModel.Safe, (s, m) =>
            {
                if (!disposed && QuadContainerId == m.QuadContainerGuid && TilePositionInQuadContainer == m.TileIndexInQuadContainer)
                {
                    if (StartTimeSelectedUTC == StopTimeSelectedUTC)
                    {
                        ResetRangeTime();
                    }

                    ShowRangeTimeForDownload = m.IsShowRangeTime;
                    SetRangeSliderValues();
                    OnPropertyChanged(() => CanDownloadRecordings);
                }
            });

            this.broker.Subscribe<BufferingForCameraEncoderStarted>(this, InvocationModel.Default, (s, m) =>
            {
                if (!disposed && SelectedEncoder != null && SelectedEncoder.Uid != Guid.Empty)
                {
                    this.dispatcher.SafeAccessAsync(
                        () => { IsBufferingForCameraEncoderRunningOnAnotherTile = true; },
                        () => !disposed && m.MediaSourceEncoderId == SelectedEncoder.Uid && m.BufferingEntity != this);
                }
            });

            this.broker.Subscribe<BufferingForCameraEncoderEnded>(this, InvocationModel.Default, (s, m) =>
            {
                if (!disposed && SelectedEncoder != null && SelectedEncoder.Uid != Guid.Empty)
                {
                    this.dispatcher.SafeAccessAsync(
                        () => { IsBufferingForCameraEncoderRunningOnAnotherTile = false; },
                        () => !disposed && m.MediaSourceEncoderId == SelectedEncoder.Uid && m.BufferingEntity != this && IsBufferingForCameraEncoderRunningOnAnotherTile);
                }
            });

            this.broker.Subscribe<BufferingCacheCleanStarted>(this, InvocationModel.Default, (s, m) =>
            {
                if (!disposed)
                {
                    DisablePlaybackOperations();
                    this.dispatcher.SafeAccess(
                        () =>
                        {
                            BufferingErrorMessage = Strings.BufferingCacheCleanPlaybackWarningMessage;
                            IsBufferingInError = true;
                        },
                        () => !disposed);
                }
            });

            this.broker.Subscribe<BufferingCacheCleanEnded>(this, InvocationModel.Default, (s, m) =>
            {
                this.dispatcher.SafeAccess(
                    () =>
                    {
                        IsMediaSourceInError = false;
                        IsBufferingInError = false;
                        BufferingErrorMessage = string.Empty;
                    },
                    () => !disposed);

                if (!disposed)
                {
                    EnablePlaybackOperations();
                }
            });
        }
    }
}
