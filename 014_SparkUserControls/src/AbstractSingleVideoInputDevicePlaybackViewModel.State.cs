using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData.Services;
using Spark.Media;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.ComponentModel.Alarms;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.Tools;
using Spark.UserControls.Services;
using Spark.Utils.Collections;
using Spark.Utils.MVVM;

namespace Spark.UserControls
{
    /// <summary>
    /// The state of the playback tile that its pieces use and none of them declares: the fields (assigned in the
    /// order of the constructor in the .cs piece) and the bindable properties of the timeline, the range
    /// selection, the popups and the alarms.
    /// </summary>
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel
    {
        #region fields

        /// <summary>Lowest value of the range slider thumbs, and the margin kept around the current time text.</summary>
        protected const double FLUSH_MIN_VALUE = 10.0;

        /// <summary>Width of a thumbnail in the thumbnails popup of the timeline.</summary>
        protected const double THUMBNAILS_IMAGE_WIDTH = 160.0;

        /// <summary>Width of a thumbnail in the preview popup (its frames are laid side by side).</summary>
        protected const double PREVIEW_THUMBNAILS_IMAGE_WIDTH = 161.0;

        /// <summary>Height of the thumbnails preview popup.</summary>
        protected const double PREVIEW_POPUP_HEIGHT = 120.0;

        protected IDisposable archiveCamera;

        protected IDisposable bufferedCamera;

        protected ManualResetEvent alarmPrevNextDateTimeRequestReadyEvent;

        protected ManualResetEvent alarmPrevNextStopSearchEvent;

        protected DateTime? alarmPrevNextOldDateTimeUTC;

        protected DateTime? alarmPrevNextRequestedDateTimeUTC;

        protected Thread alarmPrevNextThread;

        protected bool isAlarmPrevNextThreadRunning;

        protected WaitHandle[] alarmSearchEvents;

        protected ManualResetEvent searchingNextEvent;

        protected ManualResetEvent searchingPrevEvent;

        protected bool canSearchNextAlarm;

        protected bool canSearchPrevAlarm;

        protected PropertyObservableCollection<AlarmForFilterViewModel> alarmsFilterList;

        protected SortedList<DateTime, IAlarm> alarmsTimes;

        protected IAlarm overlaidAlarm;

        protected IEventManagerModule eventManagerModule;

        protected Guid bufferingCriticalNotificationGuid;

        protected IBufferingMonitor bufferingMonitor;

        protected IUserControlResolver userControlResolver;

        protected IDownloadParametersFactory downloadParametersFactory;

        protected IExportProcessManager exportProcessManager;

        protected SingleVideoInputDevicePlaybackViewModelInitializeParameters parameters;

        protected IRecordedStream selectedRecordedStream;

        protected IRecordedStream selectedBufferedRecordedStream;

        protected IPlaybackPlayer playbackPlayer;

        protected Queue<IBufferingCommand> bufferingCommandsQueue;

        protected object bufferingCommandsQueueLock;

        protected ManualResetEvent bufferingCommandsReadyEvent;

        protected ManualResetEvent bufferingCommandsStopEvent;

        protected Thread bufferingCommandsThread;

        protected Queue<RecordingQueryParameters> recordingsQueryQueue;

        protected object recordingsQueryQueueLock;

        protected ManualResetEvent recordingsQueryReadyEvent;

        protected ManualResetEvent stopRecordingsQueryThreadEvent;

        protected Thread recordingsQueryThread;

        protected ReaderWriterLockSlim recordingsObjectLock;

        protected ReaderWriterLockSlim currentRecordingsLock;

        protected bool firstRecordingsUpdateAfterCameraReady;

        protected bool isTheFirstRecordingsRequest;

        protected bool suspendBufferedRecordingsQueryUntilTheBufferingStarts;

        protected bool enableTouchFlush;

        protected uint fingerCount;

        protected TouchPoint initialTouchFlushPoint;

        protected DateTime lastDateTimeOfTouchEvent;

        protected DispatcherTimer timer;

        protected ManualResetEvent eventNewPanWithSelectedRangeTime;

        protected ManualResetEvent threadPanWithSelectedRangeTimeDelete;

        protected ManualResetEvent eventNewPanWithSliderSpeed;

        protected ManualResetEvent threadPanWithSliderSpeedDelete;

        protected ManualResetEvent waitForPauseEvent;

        protected Thread panForSelectionTimeThread;

        protected Thread panSliderThread;

        protected bool isCurrentTimeUpdatedByFrameTime;

        protected DateTime bufferingRequestedStartTime;

        protected RecordingTimeRange recordingViewModelInCurrentTime;

        protected bool isLowerRangeTimeValue;

        protected bool isUpperRangeTimeValue;

        protected bool isNextPreviousFrameCommand;

        protected bool isExternalSetSliderValues;

        protected bool isResetBufferedRecordingCurrentTimeProperties;

        protected bool isGetFrameCommand;

        protected bool isMoveCurrentTimeToCommand;

        protected bool isSliderRangeDragging;

        protected bool isSparkTickBarLoaded;

        protected TimeSpan sparkTickbarCenteredTimeSpan;

        protected DateTime timeUTCToReferenceForNewSdkRequest;

        protected bool startBufferingAlreadySent;

        protected bool isFirstAccessForAutoplay;

        protected bool isResumingBufferingOfAnOlderBufferedRecording;

        protected DownloadStatisticsArgs lastBufferingStatisticsArgs;

        protected DateTime? lastBufferingFirstMediaBufferWrittenTimestamp;

        protected DateTime previousRecordingsViewModelUpdateGetFrameTimestamp;

        protected bool isBufferingStreamsJoined;

        protected bool isDownloadingThreadRunning;

        protected bool isInizialising;

        protected bool isTheFirstTimeWeUpdateIsInRecordingProperty;

        protected float lastPlayScale;

        protected bool canSwitchToLiveView;

        protected int indexFrameInLocalList;

        protected DateTime thumbnailsFrameLocalTime;

        protected double panThumbnails;

        protected IRecordedStream thumbnailsStream;

        protected ThumbnailsViewModel thumbnailsViewModel;

        protected bool wasStreamArrestedBecauseOfFullscreen;
        protected RecordingQueryParameters queryParameters;


        #endregion

        #region bindable properties


        /// <summary>First recording time of the selected recorded stream.</summary>
        public DateTime ArchiveBeginTimeUTC
        {
            get { return GetPropertyValue(() => ArchiveBeginTimeUTC); }
            set { SetPropertyValue(() => ArchiveBeginTimeUTC, value); }
        }


        /// <summary>Last recording time of the selected recorded stream.</summary>
        public DateTime ArchiveEndTimeUTC
        {
            get { return GetPropertyValue(() => ArchiveEndTimeUTC); }
            set { SetPropertyValue(() => ArchiveEndTimeUTC, value); }
        }


        /// <summary>Time chosen in the date-time popup.</summary>
        public DateTime CalendarCurrentTime
        {
            get { return GetPropertyValue(() => CalendarCurrentTime); }
            set { SetPropertyValue(() => CalendarCurrentTime, value); }
        }


        /// <summary>Recordings of the selected recorded stream in the queried range.</summary>
        public List<RecordingTimeRange> CameraRecordings
        {
            get { return GetPropertyValue(() => CameraRecordings); }
            set { SetPropertyValue(() => CameraRecordings, value); }
        }


        /// <summary>Recording holding the current time.</summary>
        public RecordingTimeRange CurrentRecording
        {
            get { return GetPropertyValue(() => CurrentRecording); }
            set { SetPropertyValue(() => CurrentRecording, value); }
        }


        /// <summary>Current time in the device time zone.</summary>
        public DateTime CurrentTime
        {
            get { return GetPropertyValue(() => CurrentTime); }
            set { SetPropertyValue(() => CurrentTime, value); }
        }


        public double CurrentTimeStringWidth
        {
            get { return GetPropertyValue(() => CurrentTimeStringWidth); }
            set { SetPropertyValue(() => CurrentTimeStringWidth, value); }
        }


        /// <summary>Current time of the timeline.</summary>
        public DateTime CurrentTimeUTC
        {
            get { return GetPropertyValue(() => CurrentTimeUTC); }
            set { SetPropertyValue(() => CurrentTimeUTC, value); }
        }


        public DateTime OldCurrentTime
        {
            get { return GetPropertyValue(() => OldCurrentTime); }
            set { SetPropertyValue(() => OldCurrentTime, value); }
        }


        /// <summary>Length of the selected range.</summary>
        public TimeSpan DurationTimeSelected
        {
            get { return GetPropertyValue(() => DurationTimeSelected); }
            set { SetPropertyValue(() => DurationTimeSelected, value); }
        }


        public bool IsDecrementSliderPanSpeedValue
        {
            get { return GetPropertyValue(() => IsDecrementSliderPanSpeedValue); }
            set { SetPropertyValue(() => IsDecrementSliderPanSpeedValue, value); }
        }


        public bool IsIncrementSliderPanSpeedValue
        {
            get { return GetPropertyValue(() => IsIncrementSliderPanSpeedValue); }
            set { SetPropertyValue(() => IsIncrementSliderPanSpeedValue, value); }
        }


        public bool IsGenericPopupOpen
        {
            get { return GetPropertyValue(() => IsGenericPopupOpen); }
            set { SetPropertyValue(() => IsGenericPopupOpen, value); }
        }


        public bool IsLeftArrowSelectedRangeVisibility
        {
            get { return GetPropertyValue(() => IsLeftArrowSelectedRangeVisibility); }
            set { SetPropertyValue(() => IsLeftArrowSelectedRangeVisibility, value); }
        }


        public bool IsRightArrowSelectedRangeVisibility
        {
            get { return GetPropertyValue(() => IsRightArrowSelectedRangeVisibility); }
            set { SetPropertyValue(() => IsRightArrowSelectedRangeVisibility, value); }
        }


        public bool IsOpenFlyoutTickbar
        {
            get { return GetPropertyValue(() => IsOpenFlyoutTickbar); }
            set { SetPropertyValue(() => IsOpenFlyoutTickbar, value); }
        }


        public bool IsOpenPopupDateTimePlayback
        {
            get { return GetPropertyValue(() => IsOpenPopupDateTimePlayback); }
            set { SetPropertyValue(() => IsOpenPopupDateTimePlayback, value); }
        }


        public bool IsOpenPopupQuality
        {
            get { return GetPropertyValue(() => IsOpenPopupQuality); }
            set { SetPropertyValue(() => IsOpenPopupQuality, value); }
        }


        public bool IsOpenPopupSpeedSlider
        {
            get { return GetPropertyValue(() => IsOpenPopupSpeedSlider); }
            set { SetPropertyValue(() => IsOpenPopupSpeedSlider, value); }
        }


        public bool IsOpenPopupZoomSlider
        {
            get { return GetPropertyValue(() => IsOpenPopupZoomSlider); }
            set { SetPropertyValue(() => IsOpenPopupZoomSlider, value); }
        }


        public bool IsOpenVideoExportPopup
        {
            get { return GetPropertyValue(() => IsOpenVideoExportPopup); }
            set { SetPropertyValue(() => IsOpenVideoExportPopup, value); }
        }


        /// <summary>Whether moving the time is a pan at slider speed rather than one move.</summary>
        public bool IsPan
        {
            get { return GetPropertyValue(() => IsPan); }
            set { SetPropertyValue(() => IsPan, value); }
        }


        /// <summary>The recording being buffered.</summary>
        public RecordingTimeRange CurrentCameraBufferingRecording
        {
            get { return GetPropertyValue(() => CurrentCameraBufferingRecording); }
            protected set { SetPropertyValue(() => CurrentCameraBufferingRecording, value); }
        }

        /// <summary>Whether a recording holds the current time.</summary>
        public bool IsRecordingAvailable
        {
            get { return GetPropertyValue(() => IsRecordingAvailable); }
            set { SetPropertyValue(() => IsRecordingAvailable, value); }
        }

        public bool IsPauseForEndOfStream
        {
            get { return GetPropertyValue(() => IsPauseForEndOfStream); }
            set { SetPropertyValue(() => IsPauseForEndOfStream, value); }
        }


        public bool IsSelectedRecordedStreamExpired
        {
            get { return GetPropertyValue(() => IsSelectedRecordedStreamExpired); }
            set { SetPropertyValue(() => IsSelectedRecordedStreamExpired, value); }
        }


        public bool IsSelectedRecordedStreamNodeConnected
        {
            get { return GetPropertyValue(() => IsSelectedRecordedStreamNodeConnected); }
            set { SetPropertyValue(() => IsSelectedRecordedStreamNodeConnected, value); }
        }


        public bool IsSparkTickBarToolbarBusy
        {
            get { return GetPropertyValue(() => IsSparkTickBarToolbarBusy); }
            set { SetPropertyValue(() => IsSparkTickBarToolbarBusy, value); }
        }


        public bool IsTickBarPanEnable
        {
            get { return GetPropertyValue(() => IsTickBarPanEnable); }
            set { SetPropertyValue(() => IsTickBarPanEnable, value); }
        }


        public double MainTickLeftPosition
        {
            get { return GetPropertyValue(() => MainTickLeftPosition); }
            set { SetPropertyValue(() => MainTickLeftPosition, value); }
        }


        public double MaximumScaleFactor
        {
            get { return GetPropertyValue(() => MaximumScaleFactor); }
            set { SetPropertyValue(() => MaximumScaleFactor, value); }
        }


        public double MinimumScaleFactor
        {
            get { return GetPropertyValue(() => MinimumScaleFactor); }
            set { SetPropertyValue(() => MinimumScaleFactor, value); }
        }


        /// <summary>Timeline scale.</summary>
        public uint MillisecondsForOnePixel
        {
            get { return GetPropertyValue(() => MillisecondsForOnePixel); }
            set { SetPropertyValue(() => MillisecondsForOnePixel, value); }
        }


        public Point MousePositionOnDoubleClick
        {
            get { return GetPropertyValue(() => MousePositionOnDoubleClick); }
            set { SetPropertyValue(() => MousePositionOnDoubleClick, value); }
        }


        public IAlarm NextAlarm
        {
            get { return GetPropertyValue(() => NextAlarm); }
            set { SetPropertyValue(() => NextAlarm, value); }
        }


        public IAlarm PreviousAlarm
        {
            get { return GetPropertyValue(() => PreviousAlarm); }
            set { SetPropertyValue(() => PreviousAlarm, value); }
        }


        public DateTime OldMouseMoveTime
        {
            get { return GetPropertyValue(() => OldMouseMoveTime); }
            set { SetPropertyValue(() => OldMouseMoveTime, value); }
        }


        public int PercentageBeforeAutoPlayStarting
        {
            get { return GetPropertyValue(() => PercentageBeforeAutoPlayStarting); }
            set { SetPropertyValue(() => PercentageBeforeAutoPlayStarting, value); }
        }


        /// <summary>Playback speed; negative plays backwards.</summary>
        public float PlayScale
        {
            get { return GetPropertyValue(() => PlayScale); }
            set { SetPropertyValue(() => PlayScale, value); }
        }


        public float[] PlayScaleValues
        {
            get { return GetPropertyValue(() => PlayScaleValues); }
            set { SetPropertyValue(() => PlayScaleValues, value); }
        }


        public DateTime? PlayStartTime
        {
            get { return GetPropertyValue(() => PlayStartTime); }
            set { SetPropertyValue(() => PlayStartTime, value); }
        }


        public DateTime? PlayStopTime
        {
            get { return GetPropertyValue(() => PlayStopTime); }
            set { SetPropertyValue(() => PlayStopTime, value); }
        }


        public ICommand RangeSliderDragCompleted
        {
            get { return GetPropertyValue(() => RangeSliderDragCompleted); }
            set { SetPropertyValue(() => RangeSliderDragCompleted, value); }
        }


        public ICommand RangeSliderDragStarted
        {
            get { return GetPropertyValue(() => RangeSliderDragStarted); }
            set { SetPropertyValue(() => RangeSliderDragStarted, value); }
        }


        /// <summary>
        /// Whether a time range is being selected (export or delete): the constructor raises its change with those of
        /// <see cref="ShowRangeTimeForDownload"/> and <see cref="ShowRangeTimeForRightToBeForgotten"/>.
        /// </summary>
        public bool ShowRangeTime
        {
            get { return ShowRangeTimeForDownload || ShowRangeTimeForRightToBeForgotten; }
        }


        public bool ShowRangeTimeForDownload
        {
            get { return GetPropertyValue(() => ShowRangeTimeForDownload); }
            set { SetPropertyValue(() => ShowRangeTimeForDownload, value); }
        }


        public bool ShowRangeTimeForRightToBeForgotten
        {
            get { return GetPropertyValue(() => ShowRangeTimeForRightToBeForgotten); }
            set { SetPropertyValue(() => ShowRangeTimeForRightToBeForgotten, value); }
        }


        public double SliderPanSpeedValue
        {
            get { return GetPropertyValue(() => SliderPanSpeedValue); }
            set { SetPropertyValue(() => SliderPanSpeedValue, value); }
        }


        public int SliderScaleValue
        {
            get { return GetPropertyValue(() => SliderScaleValue); }
            set { SetPropertyValue(() => SliderScaleValue, value); }
        }


        public SparkTickBar SparkTickBar
        {
            get { return GetPropertyValue(() => SparkTickBar); }
            set { SetPropertyValue(() => SparkTickBar, value); }
        }


        public DateTime StartTimeSelected
        {
            get { return GetPropertyValue(() => StartTimeSelected); }
            set { SetPropertyValue(() => StartTimeSelected, value); }
        }


        /// <summary>Start of the selected range.</summary>
        public DateTime StartTimeSelectedUTC
        {
            get { return GetPropertyValue(() => StartTimeSelectedUTC); }
            set { SetPropertyValue(() => StartTimeSelectedUTC, value); }
        }


        public DateTime StopTimeSelected
        {
            get { return GetPropertyValue(() => StopTimeSelected); }
            set { SetPropertyValue(() => StopTimeSelected, value); }
        }


        /// <summary>End of the selected range.</summary>
        public DateTime StopTimeSelectedUTC
        {
            get { return GetPropertyValue(() => StopTimeSelectedUTC); }
            set { SetPropertyValue(() => StopTimeSelectedUTC, value); }
        }


        public TimeSpan TickBarTimeSpan
        {
            get { return GetPropertyValue(() => TickBarTimeSpan); }
            set { SetPropertyValue(() => TickBarTimeSpan, value); }
        }


        /// <summary>Index of the tick bar zoom level (see TickBarZoomLevelEnum).</summary>
        public int TickBarZoomLevel
        {
            get { return GetPropertyValue(() => TickBarZoomLevel); }
            set { SetPropertyValue(() => TickBarZoomLevel, value); }
        }


        public int[] TickBarZoomLevels
        {
            get { return GetPropertyValue(() => TickBarZoomLevels); }
            set { SetPropertyValue(() => TickBarZoomLevels, value); }
        }


        public double TimeLineWidth
        {
            get { return GetPropertyValue(() => TimeLineWidth); }
            set { SetPropertyValue(() => TimeLineWidth, value); }
        }


        /// <summary>The user may export from the selected recorded stream.</summary>
        public bool AreExportPrivilegesAcquired
        {
            get { return this.selectedRecordedStream != null && this.selectedRecordedStream.IsExportPrivilegeAcquired; }
        }

        /// <summary>The play scale as shown on the speed button.</summary>
        public string PlayScaleString
        {
            get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "x{0}", PlayScale); }
        }


        /// <summary>Whether the tile offers manual recording (an instant replay does not).</summary>
        public bool IsManualRecordingSupported
        {
            get { return GetPropertyValue(() => IsManualRecordingSupported); }
            set { SetPropertyValue(() => IsManualRecordingSupported, value); }
        }

        /// <summary>The top left corner of the zoomed part of the image (pan and zoom).</summary>
        public Point TopLeftZoommedSource
        {
            get { return GetPropertyValue(() => TopLeftZoommedSource); }
            set { SetPropertyValue(() => TopLeftZoommedSource, value); }
        }

        #endregion
    }

    /// <summary>
    /// Zoom levels of the timeline's tick bar, from 5 seconds to 24 hours per view (TickBarZoomLevel indexes them).
    /// </summary>
    public enum TickBarZoomLevelEnum
    {
        Second05,
        Second10,
        Second20,
        Second30,
        Minute01,
        Minute05,
        Minute10,
        Minute30,
        Hour01,
        Hour03,
        Hour24
    }
}
