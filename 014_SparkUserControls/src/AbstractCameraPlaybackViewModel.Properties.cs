/*
 * Prepares a camera playback view model and declares its bindable playback state. Initialize first
 * clears what an earlier call left behind: queued recordings queries, the camera and buffered
 * recording lists, a buffered camera and its flags, and the two pan threads. It then builds a
 * buffered camera if the parameters ask for buffering and starts the pan threads again. Each pan
 * thread waits on a pair of events and, when signaled, posts a time shift to the dispatcher. That
 * shift moves CurrentTimeUTC and the selected range using SliderPanSpeedValue,
 * MillisecondsForOnePixel and TimeLineWidth. Most properties are stored through
 * GetPropertyValue/SetPropertyValue, while PlayScaleString is formatted from PlayScale on every
 * read.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using log4net;

using Topics.Radical;

using Spark.Utils.Extensions;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.Tools;
using Spark.UserControls.Services;

using Spark.Client.Sdk;
using Spark.Interop.MediaData;

using Spark.Utils;
using Spark.Media;
using Spark.Interop.MediaSources;

#endregion

namespace Spark.UserControls
{
    public abstract partial class AbstractCameraPlaybackViewModel : AbstractCameraViewModel
    {
        #region Initialization

        /// <summary>
        /// Can be called more than once on the same instance. Each call tears down the queued
        /// queries, the buffered camera and the running pan threads from a previous call before
        /// building new ones, so switching camera or start time does not leave old workers behind.
        /// </summary>
        public virtual void Initialize(CameraPlaybackViewModelInitializeParameters parameters)
        {
            base.Initialize(parameters);

            // Kept in a field because later steps of this call read from it, such as BufferingPath
            // and the camera name used for the pan thread names.
            this.parameters = parameters;

            log.DebugFormat("Initialize parameters: {0}", parameters);

            // Live view stays reachable unless the parameters request playback only.
            this.canSwitchToLiveView = !parameters.PlaybackOnly;

            this.archiveCamera = this.camera;

            // Thumbnails count as supported when any stream of any video input carries the Main
            // tag. With no camera, IsThumbnailsSupported keeps whatever value it had before.
            if (archiveCamera != null)
            {
                // check if thumbnails are supported
                this.IsThumbnailsSupported = archiveCamera.Camera.VideoInputs.SelectMany(vi => vi.VideoStreams).Any(vs => vs.Tags.Contains(VideoStreamTags.Main));
            }

            // The shown time and the reference time for the next SDK request both start at
            // parameters.StartTimeUTC, so the first recordings request is anchored where playback
            // begins.
            this.CurrentTimeUTC = this.timeUTCToReferenceForNewSdkRequest = parameters.StartTimeUTC;
            this.firstRecordingsUpdateAfterCameraReady = false;

            // Queued queries are dropped and the ready event is reset only if the query thread is
            // running. Both changes happen under recordingsQueryQueueLock, so any thread taking
            // the same lock sees the queue and its event change together.
            if (IsRecordingsQueryThreadRunning)
            {
                lock (recordingsQueryQueueLock)
                {
                    recordingsQueryQueue.Clear();
                    recordingsQueryReadyEvent.Reset();
                }
            }
            
            // The lists are cleared and their change notifications raised inside
            // dispatcher.SafeAccess, which is also given a !disposed check as its second argument.
            dispatcher.SafeAccess(
                () =>
                    {
                        ClearCameraRecordings();
                        OnPropertyChanged(() => CameraRecordings);

                        ClearBufferedRecordings();
                        OnPropertyChanged(() => BufferedRecordings);
                    },
                    () => !disposed);

            // A buffered camera from an earlier call is disposed and the field set to null. The
            // check further down then treats it as absent unless creation below succeeds.
            if (bufferedCamera != null)
            {
                ClearAllBufferedRecordings();

                // Reset the BufferingManager, closing all resources
                bufferedCamera.Dispose();
                bufferedCamera = null;
            }

            // Buffering progress state returns to its idle values. IsBuffering gets an explicit
            // change notification after being set to false.
            this.bufferingRequestedStartTime = DateTime.MinValue;
            this.previousRecordingsViewModelUpdateGetFrameTimestamp = DateTime.MinValue;
            this.isBufferingStreamsJoined = false;
            this.suspendBufferedRecordingsQueryUntilTheBufferingStarts = false;
            this.startBufferingAlreadySent = false;
            this.IsBuffering = false;
            OnPropertyChanged(() => IsBuffering);

            //
            // Buffering
            //
            this.IsBufferingEnabled = parameters.IsBufferingEnabled;

            if (this.IsBufferingEnabled)
            {
                // TrimEnd removes every trailing backslash, so a path given as D:\Buffer\ is
                // stored as D:\Buffer.
                try
                {
                    // Remove the \ character at the end of the string
                    this.BufferingDownloadPath = this.parameters.BufferingPath.TrimEnd('\\');

                    bufferedCamera = CreateBufferedCamera();

                    if (bufferedCamera != null)
                    {
                        // ** SDK 2.5 **
                        // Now the architecture is changed: the seek to single frame is executed driving the source player by the GetFrame playback command and redrawing the tile in the Media Interop library.
                        // This implies that we don't need to enable anymore the acceleration and we can use the seek to single frame in droid, too...
                        this.IsBufferingSeekToSingleFrameSupported = true;
                        // Both frame-level buffering features are switched on only when a buffered
                        // camera was actually created.
                        this.IsBufferingFrameStepByStepSupported = true;
                    }
                    else
                    {
                        log.ErrorFormat("Initialize() - Cannot create the bufferedCamera object for camera {0}. this.CreateBufferedCamera() returned null.", this.Device.Name);
                    }
                }
                catch (Exception ex)
                {
                    // On any exception bufferedCamera is left null, so the check that follows
                    // turns buffering off instead of leaving it half set up.
                    bufferedCamera = null;
                    log.Error(string.Format("Initialize() - {0}.", ex.Message), ex);
                }

                // We are using COPY decoders / encoders for the buffering process: so let's use 1 video decoder and stream at the maximum speed (fps = 0.0)
                log.InfoFormat("Initialize() - We are using COPY decoders / encoders for the buffering process: so use 1 video decoder and stream at the maximum speed (fps = 0.0) - Camera {0}", this.Device.Name);
            }

            // Brings buffering into one consistent off state. This is reached both when buffering
            // was not requested and when CreateBufferedCamera threw or returned null. In those
            // cases the path becomes empty, both frame features are turned off and the buffering
            // commands thread is stopped.
            if (!this.IsBufferingEnabled || bufferedCamera == null)
            {
                this.IsBufferingEnabled = false;
                this.BufferingDownloadPath = string.Empty;
                this.IsBufferingSeekToSingleFrameSupported = false;
                this.IsBufferingFrameStepByStepSupported = false;

                // Not needed anymore to be on a buffered recording
                StopBufferingCommandsThread();
            }

            // These buffering status flags and the buffering error are reset on every call,
            // whether or not buffering is enabled.
            this.IsBufferingAborting = false;
            this.IsBufferedCameraThePlaybackSource = false;
            this.ResetBufferingError();

            this.AreBufferingPerformancesCritical = false;
            
            // Asks the buffering monitor whether another entity, not this one, is already
            // buffering for the selected encoder's Uid.
            this.IsBufferingForCameraEncoderRunningOnAnotherTile = bufferingMonitor.IsBufferingRunningForCameraEncoderOnAnotherEntity(this.SelectedEncoder.Uid, this);

            isTheFirstRecordingsRequest = true;

            // The tick bar toolbar starts busy only for a reachable camera.
            this.IsSparkTickBarToolbarBusy = !this.IsCameraUnreachable;

            // Only one of the two toolbars is made visible, depending on whether touch control is
            // enabled.
            if (this.IsTouchControlEnable)
                this.IsToolbarTouchVisible = true;
            else
                this.IsToolbarVisible = true;

            try
            {
                // A slider pan thread from an earlier call is told to exit through its delete
                // event and joined. Only then is a replacement created, so at most one such thread
                // runs per instance.
                if (panSliderThread != null)
                {
                    threadPanWithSliderSpeedDelete.Set();
                    panSliderThread.Join();
                }
                // The events are reset only after the join. If the delete event stayed set, the
                // new thread's first WaitOne(50) would return true and the thread would end at
                // once.
                threadPanWithSliderSpeedDelete.Reset();
                eventNewPanWithSliderSpeed.Reset();

                panSliderThread = new Thread(() =>
                {
                    // Order matters: index 0 is deletion and index 1 is a new pan speed. When both
                    // are signaled, WaitAny returns the lowest index, so deletion wins.
                    WaitHandle[] wait = new WaitHandle[] { threadPanWithSliderSpeedDelete, eventNewPanWithSliderSpeed };
                    try
                    {
                        // Each pass first checks the delete event for up to 50 ms. It then blocks
                        // in WaitAny until either event is signaled, so an idle thread uses no
                        // CPU.
                        while (!threadPanWithSliderSpeedDelete.WaitOne(50))
                        {
                            switch (WaitHandle.WaitAny(wait))
                            {
                                case 0:
                                    {
                                        return;
                                    }
                                case 1:
                                    {
                                        // Marks panning as active each time a new speed is
                                        // signaled.
                                        IsPan = true;

                                        // If the source has reached its end, playback is paused
                                        // before the time is moved.
                                        if (this.MediaSourceStatus == MediaSourceStatus.Ended)
                                            PauseCommandSelf();

                                        // Property changes are posted asynchronously to the
                                        // dispatcher, so this worker never blocks waiting for the
                                        // UI thread.
                                        dispatcher.SafeAccessAsync(
                                            () =>
                                            {
                                                // A positive speed lights the increment indicator
                                                // and a negative one the decrement indicator. At
                                                // exactly 0.0 both indicators keep their previous
                                                // state.
                                                if (SliderPanSpeedValue > 0.0)
                                                {
                                                    IsDecrementSliderPanSpeedValue = false;
                                                    IsIncrementSliderPanSpeedValue = true;
                                                }
                                                else if (SliderPanSpeedValue < 0.0)
                                                {
                                                    IsDecrementSliderPanSpeedValue = true;
                                                    IsIncrementSliderPanSpeedValue = false;
                                                }

                                                // Shifts by 100 ms per unit of speed. For example, a
                                                // speed of 2.5 moves the time forward 250 ms, a
                                                // speed of -1 moves it back 100 ms, and 0 leaves it
                                                // unchanged.
                                                CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds(100 * SliderPanSpeedValue);
                                            });
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception ends this thread after logging it; the loop is not
                        // restarted.
                        log.Error("Probably the thread is terminated while already disposed.", ex);
                    }
                });
                panSliderThread.Name = string.Format("PanSliderThread_{0}", this.parameters.Camera.Name);
                // As a background thread it does not keep the process alive at shutdown.
                panSliderThread.IsBackground = true;
                panSliderThread.Start();

                // The selection pan thread is restarted with the same stop, join, reset and start
                // steps as the slider pan thread, using its own pair of events.
                if (panForSelectionTimeThread != null)
                {
                    threadPanWithSelectedRangeTimeDelete.Set();
                    panForSelectionTimeThread.Join();
                }
                threadPanWithSelectedRangeTimeDelete.Reset();
                eventNewPanWithSelectedRangeTime.Reset();

                panForSelectionTimeThread = new Thread(() =>
                {
                    WaitHandle[] wait = new WaitHandle[] { threadPanWithSelectedRangeTimeDelete, eventNewPanWithSelectedRangeTime };
                    try
                    {
                        while (!threadPanWithSelectedRangeTimeDelete.WaitOne(50))
                        {
                            switch (WaitHandle.WaitAny(wait))
                            {
                                case 0:
                                    {
                                        return;
                                    }
                                case 1:
                                    {
                                        // If the media source has ended, playback is paused before
                                        // the range is shifted, just as in the slider pan thread.
                                        if (this.MediaSourceStatus == MediaSourceStatus.Ended)
                                            PauseCommandSelf();

                                        dispatcher.SafeAccessAsync(
                                            () =>
                                            {
                                                // There are four cases. While the whole range is
                                                // being dragged, the current time and both range
                                                // ends move together by 5 pixels' worth of time,
                                                // left or right. Otherwise only the end on the
                                                // panning side is moved, and it is placed half a
                                                // timeline width from the new current time.
                                                if (isSliderRangeDragging && isLowerRangeTimeValue)
                                                {
                                                    // -1 and 5 are int and MillisecondsForOnePixel is
                                                    // uint, so the product is computed as long and stays
                                                    // negative. With 1000 ms per pixel the shift is
                                                    // -5000 ms.
                                                    CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds((-1) * 5 * this.MillisecondsForOnePixel);
                                                    StartTimeSelectedUTC = StartTimeSelectedUTC.AddMilliseconds((-1) * 5 * this.MillisecondsForOnePixel);
                                                    StopTimeSelectedUTC = StopTimeSelectedUTC.AddMilliseconds((-1) * 5 * this.MillisecondsForOnePixel);
                                                    // The duration is recomputed from the new ends after
                                                    // each shift, so it always matches the two stored
                                                    // times.
                                                    DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                                                }
                                                else if (isSliderRangeDragging)
                                                {
                                                    CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds(5 * this.MillisecondsForOnePixel);
                                                    StartTimeSelectedUTC = StartTimeSelectedUTC.AddMilliseconds(5 * this.MillisecondsForOnePixel);
                                                    StopTimeSelectedUTC = StopTimeSelectedUTC.AddMilliseconds(5 * this.MillisecondsForOnePixel);
                                                    DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                                                }
                                                else if (isLowerRangeTimeValue)
                                                {
                                                    CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds((-1) * 5 * this.MillisecondsForOnePixel);
                                                    // The start is placed half a timeline width before
                                                    // the new current time. With TimeLineWidth 800 and
                                                    // 1000 ms per pixel, that is 400 * 1000 = 400000 ms,
                                                    // or 400 s, earlier. The stop time is unchanged.
                                                    StartTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(-((this.TimeLineWidth / 2) * this.MillisecondsForOnePixel));
                                                    DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                                                }
                                                else
                                                {
                                                    CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds(5 * this.MillisecondsForOnePixel);
                                                    // This mirrors the lower case: the stop is placed
                                                    // half a timeline width after the new current time,
                                                    // and the start is unchanged.
                                                    StopTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds((this.TimeLineWidth / 2) * this.MillisecondsForOnePixel);
                                                    DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                                                }
                                            });
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Probably the thread is terminated while already disposed.", ex);
                    }
                });
                panForSelectionTimeThread.Name = string.Format("PanForSelectionTimeThread_{0}", this.parameters.Camera.Name);
                panForSelectionTimeThread.IsBackground = true;
                // Started as the last step here, after both of its events have been reset.
                panForSelectionTimeThread.Start();
            }
            catch (Exception ex)
            {
                // A failure while restarting either pan thread is logged, and initialization still
                // continues with the reachability check.
                log.Error(ex.Message, ex);
            }

            // For an unreachable camera, playback operations are disabled after all other state
            // has been set up.
            if (this.IsCameraUnreachable)
                DisablePlaybackOperations();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set by Initialize to true only when the camera is reachable.
        /// </summary>
        public bool IsSparkTickBarToolbarBusy
        {
            get
            {
                return GetPropertyValue(() => IsSparkTickBarToolbarBusy);
            }
            set
            {
                SetPropertyValue(() => IsSparkTickBarToolbarBusy, value);
            }
        }

        public ICommand RangeSliderDragStarted
        {
            get
            {
                return GetPropertyValue(() => RangeSliderDragStarted);
            }
            set
            {
                SetPropertyValue(() => RangeSliderDragStarted, value);
            }
        }

        /// <summary>
        /// Command executed when the user has moved the handled bar (the red bar on the Recordings & Events timeframe in the PlaybackControlsView at the bottom) to a new time.
        /// </summary>
        public ICommand RangeSliderDragCompleted
        {
            get
            {
                return GetPropertyValue(() => RangeSliderDragCompleted);
            }
            set
            {
                SetPropertyValue(() => RangeSliderDragCompleted, value);
            }
        }

        /// <summary>
        /// Holds the value CurrentTime had just before its most recent assignment.
        /// </summary>
        public DateTime OldCurrentTime { get; set; }

        public DateTime CurrentTime
        {
            get
            {
                return GetPropertyValue(() => CurrentTime);
            }
            set
            {
                // The previous value is captured before it is overwritten.
                OldCurrentTime = CurrentTime;
                // A UTC value is stored after SpecifyTimeZone with this view model's TimeZoneInfo.
                // A value of any other kind is stored as given.
                if ( value.Kind == DateTimeKind.Utc )
                {
                    SetPropertyValue(() => CurrentTime, value.SpecifyTimeZone(this.TimeZoneInfo));
                }
                else
                {
                    SetPropertyValue(() => CurrentTime, value);
                }
                // Reads back through the getter, so the calendar receives the stored value,
                // including any time zone conversion, rather than the raw argument.
                CalendarCurrentTime = CurrentTime;
            }
        }

        /// <summary>
        /// Written by Initialize and by both pan threads, which shift it on the dispatcher.
        /// </summary>
        public DateTime CurrentTimeUTC
        {
            get
            {
                return GetPropertyValue(() => CurrentTimeUTC);
            }
            set
            {
                SetPropertyValue(() => CurrentTimeUTC, value);
            }
        }

        public DateTime CalendarCurrentTime
        {
            get
            {
                return GetPropertyValue(() => CalendarCurrentTime);
            }
            set
            {
                SetPropertyValue(() => CalendarCurrentTime, value);
            }
        }

        public SparkTickBar SparkTickBar
        {
            get;
            protected set;
        }

        public double CurrentTimeStringWidth
        {
            get
            {
                return GetPropertyValue(() => CurrentTimeStringWidth);
            }
            set
            {
                SetPropertyValue(() => CurrentTimeStringWidth, value);
            }
        }

        public Point MousePositionOnDoubleClick
        {
            get
            {
                return GetPropertyValue(() => MousePositionOnDoubleClick);
            }
            set
            {
                SetPropertyValue(() => MousePositionOnDoubleClick, value);
            }
        }

        public int TickBarZoomLevel
        {
            get
            {
                return GetPropertyValue(() => TickBarZoomLevel);
            }
            set
            {
                SetPropertyValue(() => TickBarZoomLevel, value);
            }
        }

        public TimeSpan TickBarTimeSpan
        {
            get
            {
                return GetPropertyValue(() => TickBarTimeSpan);
            }
            set
            {
                SetPropertyValue(() => TickBarTimeSpan, value);
            }
        }

        /// <summary>
        /// Set by Initialize from the Main tag of the camera's video streams.
        /// </summary>
        public bool IsThumbnailsSupported
        {
            get
            {
                return GetPropertyValue(() => IsThumbnailsSupported);
            }
            set
            {
                SetPropertyValue(() => IsThumbnailsSupported, value);
            }
        }

        public bool IsOpenVideoExportPopup
        {
            get
            {
                return GetPropertyValue(() => IsOpenVideoExportPopup);
            }
            set
            {
                SetPropertyValue(() => IsOpenVideoExportPopup, value);
            }
        }

        public bool IsOpenFlyoutTickbar
        {
            get
            {
                return GetPropertyValue(() => IsOpenFlyoutTickbar);
            }
            set
            {
                SetPropertyValue(() => IsOpenFlyoutTickbar, value);
            }
        }

        public bool IsOpenNextRecordingPopup
        {
            get
            {
                return GetPropertyValue(() => IsOpenNextRecordingPopup);
            }
            set
            {
                SetPropertyValue(() => IsOpenNextRecordingPopup, value);
            }
        }

        public bool IsOpenPreviousRecordingPopup
        {
            get
            {
                return GetPropertyValue(() => IsOpenPreviousRecordingPopup);
            }
            set
            {
                SetPropertyValue(() => IsOpenPreviousRecordingPopup, value);
            }
        }

        public bool IsOpenPopupDateTimePlayback
        {
            get
            {
                return GetPropertyValue(() => IsOpenPopupDateTimePlayback);
            }
            set
            {
                SetPropertyValue(() => IsOpenPopupDateTimePlayback, value);
            }
        }

        public bool IsOpenPopupSpeedSlider
        {
            get
            {
                return GetPropertyValue(() => IsOpenPopupSpeedSlider);
            }
            set
            {
                SetPropertyValue(() => IsOpenPopupSpeedSlider, value);
            }
        }

        public bool IsOpenPopupZoomSlider
        {
            get
            {
                return GetPropertyValue(() => IsOpenPopupZoomSlider);
            }
            set
            {
                SetPropertyValue(() => IsOpenPopupZoomSlider, value);
            }
        }

        /// <summary>
        /// The selection pan thread uses half of this width, multiplied by MillisecondsForOnePixel,
        /// as the distance from the current time to the moved range end.
        /// </summary>
        public double TimeLineWidth
        {
            get
            {
                return GetPropertyValue(() => TimeLineWidth);
            }
            set
            {
                SetPropertyValue(() => TimeLineWidth, value);
            }
        }

        public int[] TickBarZoomLevels
        {
            get
            {
                return GetPropertyValue(() => TickBarZoomLevels);
            }
            set
            {
                SetPropertyValue(() => TickBarZoomLevels, value);
            }
        }

        public float[] PlayScaleValues
        {
            get
            {
                return GetPropertyValue(() => PlayScaleValues);
            }
            set
            {
                SetPropertyValue(() => PlayScaleValues, value);
            }
        }

        /// <summary>
        /// Set to true by the slider pan thread each time a new pan speed is signaled.
        /// </summary>
        public bool IsPan { get; protected set; }   /// The panActive state

        public bool IsTickBarPanEnable { get; protected set; }

        public int SliderScaleValue
        {
            get
            {
                return GetPropertyValue(() => SliderScaleValue);
            }
            set
            {
                SetPropertyValue(() => SliderScaleValue, value);
            }
        }

        public bool IsTimePopupVisible
        {
            get
            {
                return GetPropertyValue(() => IsTimePopupVisible);
            }
            set
            {
                SetPropertyValue(() => IsTimePopupVisible, value);
            }
        }

        public double MaximumScaleFactor
        {
            get
            {
                return GetPropertyValue(() => MaximumScaleFactor);
            }
            set
            {
                SetPropertyValue(() => MaximumScaleFactor, value);
            }
        }

        public double MinimumScaleFactor
        {
            get
            {
                return GetPropertyValue(() => MinimumScaleFactor);
            }
            set
            {
                SetPropertyValue(() => MinimumScaleFactor, value);
            }
        }

        public RecordingViewModel ActualRecording
        {
            get
            {
                return GetPropertyValue(() => ActualRecording);
            }
            set
            {
                SetPropertyValue(() => ActualRecording, value);
            }
        }

        public bool IsPauseForEndOfStream
        {
            get
            {
                return GetPropertyValue(() => IsPauseForEndOfStream);
            }
            set
            {
                SetPropertyValue(() => IsPauseForEndOfStream, value);
            }
        }

        public bool IsFirstFrameOfRecording { get; set; }

        public bool IsLastFrameOfRecording { get; set; }

        public bool IsGenericPopupOpen { get; set; }

        public DateTime OldMouseMoveTime { get; set; }

        public DateTime DateTimeOnPauseCommand { get; set; }

        /// <summary>
        /// If false, it is mandatory to show the message: "No recordings at this time stamp".
        /// </summary>
        public bool IsRecordingAvailable
        {
            get
            {
                return GetPropertyValue(() => IsRecordingAvailable);
            }
            set
            {
                SetPropertyValue(() => IsRecordingAvailable, value);
            }
        }

        /// <summary>
        /// Gets the current recording that is being played.
        /// </summary>
        /// <value>The current recording.</value>
        public RecordingViewModel CurrentRecording { get; protected set; }
        
        public RecordingViewModel CurrentCameraBufferingRecording { get; protected set; }

        /// <summary>
        /// Only this class can replace the list; Initialize clears it and raises its change
        /// notification on the dispatcher.
        /// </summary>
        public List<RecordingViewModel> CameraRecordings
        {
            get
            {
                return GetPropertyValue(() => CameraRecordings);
            }
            private set
            {
                SetPropertyValue(() => CameraRecordings, value);
            }
        }

        public DateTime? StartTimeInterval
        {
            get
            {
                return GetPropertyValue(() => StartTimeInterval);
            }
            set
            {
                SetPropertyValue(() => StartTimeInterval, value);
            }
        }
        public DateTime? StopTimeInterval
        {
            get
            {
                return GetPropertyValue(() => StopTimeInterval);
            }
            set
            {
                SetPropertyValue(() => StopTimeInterval, value);
            }
        }

        public float PlayScale
        {
            get
            {
                return GetPropertyValue(() => PlayScale);
            }
            set
            {
                SetPropertyValue(() => PlayScale, value);
            }
        }

        /// <summary>
        /// Has no backing store. It is formatted from PlayScale by ConvertScale on every read.
        /// </summary>
        public string PlayScaleString
        {
            get
            {
                return ConvertScale();
            }
        }

        public DateTime? PlayStartTime
        {
            get
            {
                return GetPropertyValue(() => PlayStartTime);
            }
            set
            {
                SetPropertyValue(() => PlayStartTime, value);
            }
        }

        public DateTime? PlayStopTime
        {
            get
            {
                return GetPropertyValue(() => PlayStopTime);
            }
            set
            {
                SetPropertyValue(() => PlayStopTime, value);
            }
        }

        /// <summary>
        /// Read by the selection pan thread, which shifts by 5 times this value per signal. Being
        /// unsigned, it cannot hold a negative rate.
        /// </summary>
        public uint MillisecondsForOnePixel
        {
            get
            {
                return GetPropertyValue(() => MillisecondsForOnePixel);
            }
            set
            {
                SetPropertyValue(() => MillisecondsForOnePixel, value);
            }
        }

        public double MainTickLeftPosition
        {
            get
            {
                return GetPropertyValue(() => MainTickLeftPosition);
            }
            set
            {
                SetPropertyValue(() => MainTickLeftPosition, value);
            }
        }

        /// <summary>
        /// Its sign gives the pan direction and its size the step. The slider pan thread moves
        /// CurrentTimeUTC by 100 ms times this value.
        /// </summary>
        public double SliderPanSpeedValue
        {
            get
            {
                return GetPropertyValue(() => SliderPanSpeedValue);
            }
            set
            {
                SetPropertyValue(() => SliderPanSpeedValue, value);
            }
        }

        /// <summary>
        /// Set by the slider pan thread from the sign of SliderPanSpeedValue, together with
        /// IsIncrementSliderPanSpeedValue.
        /// </summary>
        public bool IsDecrementSliderPanSpeedValue
        {
            get
            {
                return GetPropertyValue(() => IsDecrementSliderPanSpeedValue);
            }
            set
            {
                SetPropertyValue(() => IsDecrementSliderPanSpeedValue, value);
            }
        }
        public bool IsIncrementSliderPanSpeedValue
        {
            get
            {
                return GetPropertyValue(() => IsIncrementSliderPanSpeedValue);
            }
            set
            {
                SetPropertyValue(() => IsIncrementSliderPanSpeedValue, value);
            }
        }
        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Examples: a PlayScale of 0 gives "1x", 2 gives "2.0x", and 0.25 gives "1/4x".
        /// Convert.ToInt32 rounds, so 0.3 gives 1/0.3 = 3.33, shown as "1/3x".
        /// </summary>
        private string ConvertScale()
        {
            if (PlayScale == 0) return "1x";
            else if (PlayScale >= 1) return string.Format("{0:f1}x", PlayScale); // forward
            else return string.Format("1/{0:d}x", Convert.ToInt32(1 / PlayScale)); // rewind
        }

        public bool IsRightArrowSelectedRangeVisibility
        {
            get
            {
                return GetPropertyValue(() => IsRightArrowSelectedRangeVisibility);
            }
            set
            {
                SetPropertyValue(() => IsRightArrowSelectedRangeVisibility, value);
            }
        }

        public bool IsLeftArrowSelectedRangeVisibility
        {
            get
            {
                return GetPropertyValue(() => IsLeftArrowSelectedRangeVisibility);
            }
            set
            {
                SetPropertyValue(() => IsLeftArrowSelectedRangeVisibility, value);
            }
        }

        public bool ShowRangeTimeForDownload
        {
            get
            {
                return GetPropertyValue(() => ShowRangeTimeForDownload);
            }
            set
            {
                SetPropertyValue(() => ShowRangeTimeForDownload, value);
            }
        }

        /// <summary>
        /// Moved by the selection pan thread either together with StartTimeSelectedUTC, while
        /// dragging, or alone when panning to the right.
        /// </summary>
        public DateTime StopTimeSelectedUTC
        {
            get
            {
                return GetPropertyValue(() => StopTimeSelectedUTC);
            }
            set
            {
                SetPropertyValue(() => StopTimeSelectedUTC, value);
            }
        }

        public DateTime StopTimeSelected
        {
            get
            {
                return GetPropertyValue(() => StopTimeSelected);
            }
            set
            {
                SetPropertyValue(() => StopTimeSelected, value);
            }
        }

        /// <summary>
        /// Moved by the selection pan thread either together with StopTimeSelectedUTC, while
        /// dragging, or alone when panning to the left.
        /// </summary>
        public DateTime StartTimeSelectedUTC
        {
            get
            {
                return GetPropertyValue(() => StartTimeSelectedUTC);
            }
            set
            {
                SetPropertyValue(() => StartTimeSelectedUTC, value);
            }
        }

        public DateTime StartTimeSelected
        {
            get
            {
                return GetPropertyValue(() => StartTimeSelected);
            }
            set
            {
                SetPropertyValue(() => StartTimeSelected, value);
            }
        }

        /// <summary>
        /// Recomputed by the selection pan thread as StopTimeSelectedUTC minus StartTimeSelectedUTC
        /// after each shift.
        /// </summary>
        public TimeSpan DurationTimeSelected
        {
            get
            {
                return GetPropertyValue(() => DurationTimeSelected);
            }
            set
            {
                SetPropertyValue(() => DurationTimeSelected, value);
            }
        }
        #endregion // Properties
    }
}
