namespace Spark.UserControls
{
    using log4net;
    using Spark.Interop.MediaData;
    using Spark.Membership;
    using Spark.UserControls.Messaging;
    using Spark.UserControls.Presentation.ComponentModel;
    using Spark.Utils.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;
    using Topics.Radical.ComponentModel;
    using Spark.Localization;

    /// <summary>
    /// AbstractCameraPlaybackViewModel define the base class for a Playback
    /// </summary>
    public abstract partial class AbstractCameraPlaybackViewModel : AbstractCameraViewModel
    {
        #region Properties
        /// <summary>
        /// Gets or sets value indicating the upper value of the time slider widht
        /// </summary>
        public double SliderTimeRangeUpperValue
        {
            get
            {
                return GetPropertyValue(() => SliderTimeRangeUpperValue);
            }

            set
            {
                SetPropertyValue(() => SliderTimeRangeUpperValue, value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating the lower value of the time slider widht
        /// </summary>
        public double SliderTimeRangeLowerValue
        {
            get
            {
                return GetPropertyValue(() => SliderTimeRangeLowerValue);
            }

            set
            {
                SetPropertyValue(() => SliderTimeRangeLowerValue, value);
            }
        }
        /// <summary>
        /// Gets or sets a DateTime value indicating the mouse hover time on the timeline bar
        /// </summary>
        public DateTime TimeOnMousePosition
        {
            get
            {
                return GetPropertyValue(() => TimeOnMousePosition);
            }
            set
            {
                if (!disposed)
                {
                    SetPropertyValueSafeAsync(DispatcherPriority.ContextIdle, () => TimeOnMousePosition, value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the tile is in warning because playback and or buffering scale has been lowered
        /// </summary>
        public bool IsTileInWarning
        {
            get
            {
                return GetPropertyValue(() => IsTileInWarning);
            }

            protected set
            {
                SetPropertyValue(() => IsTileInWarning, value);
            }
        }

        /// <summary>
        /// Gets the message about the tile warning
        /// </summary>
        public string TileInWarningMessage
        {
            get
            {
                return GetPropertyValue(() => TileInWarningMessage);
            }

            protected set
            {
                SetPropertyValue(() => TileInWarningMessage, value);
            }
        }

        /// <summary>
        /// Gets the tooltip text
        /// </summary>
        public string TileWarningToolTip
        {
            get
            {
                return GetPropertyValue(() => TileWarningToolTip);
            }

            private set
            {
                SetPropertyValue(() => TileWarningToolTip, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the tile warning popup is open 
        /// </summary>
        public bool IsOpenPopupTileWarning
        {
            get
            {
                return GetPropertyValue(() => IsOpenPopupTileWarning);
            }
            set
            {
                SetPropertyValue(() => IsOpenPopupTileWarning, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the current available buffering recording is in the local download folder or not
        /// </summary>
        public bool IsLocallyDownloadedInCurrentTime
        {
            get
            {
                return GetPropertyValue(() => IsLocallyDownloadedInCurrentTime);
            }
            set
            {
                SetPropertyValue(() => IsLocallyDownloadedInCurrentTime, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the recording identified by the Id and StartTime is in action into the Buffering MS
        /// </summary>
        public bool IsPlayingRecordingTheBufferingRecording
        {
            get
            {
                return GetPropertyValue(() => IsPlayingRecordingTheBufferingRecording);
            }
            set
            {
                SetPropertyValue(() => IsPlayingRecordingTheBufferingRecording, value);
            }
        }

        /// <summary>
        /// Gets value indicating if the buffering is enabled
        /// </summary>
        public bool IsBufferingEnabled
        {
            get
            {
                return GetPropertyValue(() => IsBufferingEnabled);
            }
            private set
            {
                SetPropertyValue(() => IsBufferingEnabled, value);
            }
        }

        /// <summary>
        /// Gets a list of buffered recording for the camera
        /// </summary>
        public List<BufferedRecordingViewModel> BufferedRecordings
        {
            get
            {
                return GetPropertyValue(() => BufferedRecordings);
            }
            private set
            {
                SetPropertyValue(() => BufferedRecordings, value);
            }
        }

        /// <summary>
        /// Store the current status of the buffering media source related to this camera
        /// </summary>
        public bool IsBuffering { get; protected set; }

        /// <summary>
        /// Gets a value indicating if the buffering is in the process of aborting itself
        /// </summary>
        public bool IsBufferingAborting { get; protected set; }

        /// <summary>
        /// Gets a value indicating if the buffering has been stopped
        /// </summary>
        public bool IsBufferingStopped
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating if buffering has stopped because the recording stop time has been reached
        /// </summary>
        public bool IsBufferingStoppedEndStream
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the buffering current status
        /// </summary>
        public MediaSourceStatus BufferingStatus
        {
            get
            {
                return MediaSourceStatus.Buffering;
            }
        }

        /// <summary>
        /// Store the current status of the actual reading media source in error
        /// </summary>
        public bool IsBufferingInError
        {
            get
            {
                return GetPropertyValue(() => IsBufferingInError);
            }
            protected set
            {
                SetPropertyValue(() => IsBufferingInError, value);
            }
        }

        /// <summary>
        /// Store the error code of the buffering media source if in error
        /// </summary>
        public uint BufferingErrorCode
        {
            get
            {
                return GetPropertyValue(() => BufferingErrorCode);
            }
            protected set
            {
                SetPropertyValue(() => BufferingErrorCode, value);
            }
        }

        /// <summary>
        /// Store the error message of the buffering media source on error
        /// </summary>
        public string BufferingErrorMessage
        {
            get
            {
                return GetPropertyValue(() => BufferingErrorMessage);
            }
            protected set
            {
                SetPropertyValue(() => BufferingErrorMessage, value);
            }
        }

        /// <summary>
        /// Store the unlocalized error message of the buffering media source on error
        /// </summary>
        public string BufferingErrorUnlocalizedMessage
        {
            get
            {
                return GetPropertyValue(() => BufferingErrorUnlocalizedMessage);
            }
            protected set
            {
                SetPropertyValue(() => BufferingErrorUnlocalizedMessage, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the buffering is in error because encoder replay can't proceed due to lack of disk space
        /// </summary>
        public bool IsBufferingInNotEnoughtSpaceLeftError
        {
            get
            {
                return GetPropertyValue(() => IsBufferingInNotEnoughtSpaceLeftError);
            }
            set
            {
                SetPropertyValue(() => IsBufferingInNotEnoughtSpaceLeftError, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the buffering performances are critical: buffering scale has been lowered
        /// </summary>
        public bool AreBufferingPerformancesCritical
        {
            get
            {
                return GetPropertyValue(() => AreBufferingPerformancesCritical);
            }
            protected set
            {
                SetPropertyValue(() => AreBufferingPerformancesCritical, value);
            }
        }

        /// <summary>
        /// Gets the buffering download path
        /// </summary>
        public string BufferingDownloadPath
        {
            get
            {
                return GetPropertyValue(() => BufferingDownloadPath);
            }
            protected set
            {
                SetPropertyValue(() => BufferingDownloadPath, value);
            }
        }

        /// <summary>
        /// Gets the buffering current DownloadParameters
        /// </summary>
        public DownloadParameters CurrentBufferedDownloadParameters
        {
            get
            {
                return GetPropertyValue(() => CurrentBufferedDownloadParameters);
            }
            protected set
            {
                SetPropertyValue(() => CurrentBufferedDownloadParameters, value);
            }
        }

        /// <summary>
        /// Gets the current buffered recording
        /// </summary>
        public BufferedRecordingViewModel CurrentBufferedRecording { get; protected set; }

        /// <summary>
        /// Gets the actual buffered recording
        /// </summary>
        public BufferedRecordingViewModel ActualBufferedRecording { get; protected set; }

        /// <summary>
        /// Gets a value indicating if Buffering Replay or Local Replay is the playback source for this camera
        /// </summary>
        public bool IsBufferedCameraThePlaybackSource
        {
            get
            {
                return GetPropertyValue(() => IsBufferedCameraThePlaybackSource);
            }
            protected set
            {
                SetPropertyValue(() => IsBufferedCameraThePlaybackSource, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the media source can seek to a single frame. It typically occurs when a snapshot is requested by the GetFrame method
        /// </summary>
        public bool IsBufferingSeekToSingleFrameSupported
        {
            get
            {
                return GetPropertyValue(() => IsBufferingSeekToSingleFrameSupported);
            }
            protected set
            {
                SetPropertyValue(() => IsBufferingSeekToSingleFrameSupported, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the media source can step frame by frame
        /// </summary>
        public bool IsBufferingFrameStepByStepSupported
        {
            get
            {
                return GetPropertyValue(() => IsBufferingFrameStepByStepSupported);
            }
            set
            {
                SetPropertyValue(() => IsBufferingFrameStepByStepSupported, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if Buffered Camera playback has been freezed because of an export process running on the same device
        /// </summary>
        public bool IsBufferingAutoStartFreezedBecauseOfAnExportProcess
        {
            get
            {
                return GetPropertyValue(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess);
            }
            protected set
            {
                SetPropertyValue(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess, value);
            }
        }

        public bool IsBufferingForCameraEncoderRunningOnAnotherTile
        {
            get
            {
                return GetPropertyValue(() => IsBufferingForCameraEncoderRunningOnAnotherTile);
            }
            protected set
            {
                SetPropertyValue(() => IsBufferingForCameraEncoderRunningOnAnotherTile, value);
            }
        }

        public int BufferingPercentageBeforeAutoPlayStarting
        {
            get
            {
                return GetPropertyValue(() => BufferingPercentageBeforeAutoPlayStarting);
            }
            set
            {
                SetPropertyValue(() => BufferingPercentageBeforeAutoPlayStarting, value);
            }
        }
        #endregion Properties

        #region Commands
        /// <summary>
        /// Gets a value indicating if the ToggleTileWarningPopup command can proceed
        /// </summary>
        public bool CanToggleTileWarningPopup
        {
            get { return IsTileInWarning; }
        }

        /// <summary>
        /// Toggles the tile warning popup
        /// </summary>
        public void ToggleTileWarningPopup()
        {
            if (IsTouchControlEnable)
                IsToolbarTouchVisible = true;
            else
                IsToolbarVisible = true;

            IsOpenPopupTileWarning = !IsOpenPopupTileWarning;

            if (AreBufferingPerformancesCritical && IsOpenPopupTileWarning && bufferingCriticalNotificationGuid != Guid.Empty)
            {
                broker.Broadcast(this, new CloseMetroNotificationToastViewRequest(bufferingCriticalNotificationGuid));
                bufferingCriticalNotificationGuid = Guid.Empty;
            }
        }

        protected void EvaluateTileInWarning()
        {
            if (AreBufferingPerformancesCritical)
                TileInWarningMessage = Localization.Strings.BufferingCriticalPerformanceMessage;
            else if (ArePlaybackPerformancesCritical && Spark.DAL.Properties.Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled)
            {
                //Inform about degraded scale due to x86 usage
                string msg = Localization.Strings.PlaybackCriticalPerformancesWarningMessage;
                //x64 not running
                if (!Environment.Is64BitProcess)
                    msg = string.Format("{0}\n{1}", msg, Localization.Strings.X86StreamsPerformancesWarningMessage);
                //end
                TileInWarningMessage = msg;
            }
            else if (IsBufferingAutoStartFreezedBecauseOfAnExportProcess)
                TileInWarningMessage = Localization.Strings.IsBufferingAutoStartFreezedBecauseOfAnExportProcessMessage;
            else if (IsBufferingForCameraEncoderRunningOnAnotherTile)
                TileInWarningMessage = Localization.Strings.IsBufferingForCameraEncoderRunningOnAnotherTileMessage;
            else
                TileInWarningMessage = string.Empty;

            IsTileInWarning = AreBufferingPerformancesCritical || (ArePlaybackPerformancesCritical && Spark.DAL.Properties.Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled) || IsBufferingAutoStartFreezedBecauseOfAnExportProcess || IsBufferingForCameraEncoderRunningOnAnotherTile;
        }

        /// <summary>
        /// Gets a value indicating if the CloseTileInWarningPopup command can proceed
        /// </summary>
        public bool CanCloseTileInWarningPopup
        {
            get { return IsOpenPopupTileWarning; }
        }

        /// <summary>
        /// Close the tile warning popup
        /// </summary>
        public void CloseTileInWarningPopup()
        {
            IsOpenPopupTileWarning = false;
        }
        #endregion Commands

        #region Methods
        /// <summary>
        /// Play the actual playback. It depends on the source switched in BeginInit
        /// </summary>
        public virtual void Playback()
        {
            currentRecordingsLock.EnterReadLock();
            try
            {
                if (this.CurrentRecording == null)
                {
                    throw new InvalidOperationException();
                }

                if (IsBufferingEnabled)
                {
                    if (this.CurrentRecording is BufferedRecordingViewModel)
                    {
                        isGetFrameCommand = false;
                        isMoveCurrentTimeToCommand = false;
                        SwitchPlaybackSourceToBufferedCamera();
                    }
                    else
                    {
                        log.WarnFormat("Playback() - Buffering is enabled, but we cannot play buffered recording Id = {0} for Camera {1} because it's not buffered yet.",
                            this.CurrentRecording.Id, Device.Name);
                        return;
                    }
                }
                else
                {
                    isGetFrameCommand = false;
                    isMoveCurrentTimeToCommand = false;
                    SwitchPlaybackSourceToArchiveCamera();
                }
            }
            catch (Exception ex)
            {
                log.Error("Play command " + Strings.ErrorForCamera + Device.Name + ". " + Strings.Details + ex.Message, ex);
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Play the playback specifing the encoder device Id
        /// </summary>
        /// <param name="encoderUid">The encoder Id</param>
        /// <remarks>This method will pla the current recording</remarks>
        public virtual void Playback(Guid encoderUid)
        {
            try
            {
                Playback(encoderUid, this.CurrentTimeUTC, this.PlayStopTime, this.PlayScale);
            }
            catch (Exception ex)
            {
                log.Error("Play command " + Strings.ErrorForCamera + Device.Name + ". " + Strings.Details + ex.Message, ex);
            }
        }

        /// <summary>
        /// Pause the playback at the current time
        /// </summary>
        public void PauseCommandSelf()
        {
            this.DateTimeOnPauseCommand = CurrentTimeUTC;
            IsPauseForEndOfStream = false;
            Pause();
            log.Info("Pause command send to the " + Device.Name + " at " + this.DateTimeOnPauseCommand.ToString());
        }

        /// <summary>
        /// Play the playback
        /// </summary>
        /// <param name="encoderUid">The encoder Id</param>
        /// <param name="startTime">The start time (in UTC)</param>
        /// <param name="stopTime">The stop time (in UTC)</param>
        /// <param name="scale">The play scale</param>
        public virtual void Playback(Guid encoderUid, DateTime startTime, DateTime? stopTime = null, float scale = 1.0f)
        {
            try
            {
                if (!IsEncoderSupported(encoderUid))
                {
                    throw new NotSupportedException(string.Format(Strings.EncoderNotSupported, encoderUid, Device.Name));
                }

                var recording = this.FindRecordingViewModel(encoderUid, startTime);

                Playback(recording, startTime, stopTime, scale);
            }
            catch (Exception ex)
            {
                log.Error("Play command " + Strings.ErrorForCamera + Device.Name + ". " + Strings.Details + ex.Message, ex);
            }
        }

        /// <summary>
        /// The logic behind Play() and Play(Guid) methods
        /// </summary>
        /// <param name="recordingVm">The RecordingViewModel class automatically associated with an overlay during playback</param>
        /// <param name="startTime">The start time (in UTC format)</param>
        /// <param name="stopTime">The stop time (in UTC format)</param>
        /// <param name="scale">The play scale</param>
        protected virtual void Playback(RecordingViewModel recordingVm, DateTime? startTime = null, DateTime? stopTime = null, float scale = 1.0f)
        {
            try
            {
                if (recordingVm == null)
                {
                    throw new ArgumentNullException("recordingVm");
                }

                if (startTime != null)
                {
                    if (startTime.Value.Kind != DateTimeKind.Utc)
                    {
                        startTime = startTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                    }
                }

                if (stopTime != null)
                {
                    if (stopTime.Value.Kind != DateTimeKind.Utc)
                    {
                        stopTime = stopTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                    }
                }

                if (IsBufferingEnabled)
                {
                    currentRecordingsLock.EnterUpgradeableReadLock();
                    try
                    {
                        BufferedRecordingViewModel bufferedRecordingVm = recordingVm as BufferedRecordingViewModel;
                        if (bufferedRecordingVm != null)
                        {
                            DateTime bufferingStartTimeUTC = bufferedRecordingVm.BufferingRequestedStartTimeUTC;
                            DateTime requestedStartTimeUTC = startTime != null ? (DateTime)startTime : bufferedRecordingVm.StartTimeUTC;
                            if (recordingVm.IsDateTimeInRange(requestedStartTimeUTC) || bufferingStartTimeUTC == requestedStartTimeUTC)
                            {
                                isGetFrameCommand = false;
                                isMoveCurrentTimeToCommand = false;
                                this.PlayStartTime = requestedStartTimeUTC;
                                this.PlayStopTime = stopTime != null ? stopTime : recordingVm.StopTimeUTC;
                                this.PlayScale = scale;
                                SwitchPlaybackSourceToBufferedCamera();
                                currentRecordingsLock.EnterWriteLock();
                                try
                                {
                                    this.CurrentRecording = bufferedRecordingVm;
                                    EvaluateIsPlayingRecordingTheBufferingRecording();
                                }
                                finally
                                {
                                    currentRecordingsLock.ExitWriteLock();
                                }
                            }
                            else
                            {
                                log.WarnFormat("Playback() - Buffering is enabled, but we cannot play buffered recording Id = {0} for Camera {1} because the start time {2} UTC is not buffered yet. The actual buffered stream interval is {3} UTC - {4} UTC",
                                    recordingVm.Id, Device.Name, requestedStartTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat),
                                    bufferedRecordingVm.BufferingRequestedStartTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat),
                                    bufferedRecordingVm.StopTimeUTC != null ? ((DateTime)bufferedRecordingVm.StopTimeUTC).ToString(Strings.DateTimeAccurateDebugStringFormat) : DateTime.UtcNow.ToString(Strings.DateTimeAccurateDebugStringFormat));
                                return;
                            }
                        }
                        else
                        {
                            log.WarnFormat("Playback() - Buffering is enabled, but we cannot play buffered recording Id = {0} for Camera {1} because it's not buffered yet.",
                                recordingVm.Id, Device.Name);
                            return;
                        }
                    }
                    finally
                    {
                        currentRecordingsLock.ExitUpgradeableReadLock();
                    }
                }
                else
                {
                    isGetFrameCommand = false;
                    isMoveCurrentTimeToCommand = false;
                    this.PlayStartTime = startTime != null ? startTime : recordingVm.StartTimeUTC;
                    this.PlayStopTime = stopTime != null ? stopTime : recordingVm.StopTimeUTC;
                    this.PlayScale = scale;
                    SwitchPlaybackSourceToArchiveCamera();
                    currentRecordingsLock.EnterWriteLock();
                    try
                    {
                        this.CurrentRecording = recordingVm;
                        EvaluateIsPlayingRecordingTheBufferingRecording();
                    }
                    finally
                    {
                        currentRecordingsLock.ExitWriteLock();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Play command " + Strings.ErrorForCamera + Device.Name + ". " + Strings.Details + ex.Message, ex);
            }
        }

        protected virtual void RestartPlaybackWithALowerScaleIfPossible()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback((o) =>
            {
                int playScaleIndex = Array.IndexOf(PlayScaleValues, PlayScale);
                int newScaleIndex = PlayScale > 0 ? playScaleIndex - 1 : playScaleIndex + 1;
                if (PlayScaleValues[playScaleIndex] * PlayScaleValues[newScaleIndex] > 0)
                {
                    dispatcher.SafeAccessAsync(() =>
                    {
                        //Lower the playback scale
                        this.PlayScale = PlayScaleValues[newScaleIndex];
                        this.Playback(this.CurrentRecording, this.CurrentTimeUTC, null, this.PlayScale);
                        ResetPlaybackCriticalPerformances();
                    }, () => !disposed);
                }
                else
                {//Did your best, but we're out of luck :-(
                    this.Stop();

                    dispatcher.SafeAccessAsync(() =>
                    {
                        string errorMessage = Strings.PlaybackStopForCriticalPerformances;
                        //x64 not running
                        if (!Environment.Is64BitProcess)
                            errorMessage = string.Format("{0}\n{1}", errorMessage, Strings.X86StreamsPerformancesWarningMessage);
                        //end
                        this.MediaSourceErrorMessage = errorMessage;
                        this.IsMediaSourceInError = true;
                    }, () => !disposed);
                }
            }));
        }

        /// <summary>
        /// Gets a snapshot for a specified time from a given recording
        /// </summary>
        /// <param name="recordingVm">The recording that the snapshot should come from</param>
        /// <param name="timestamp">The UTC time stamp of the snapshot</param>
        protected virtual void GetFrame(RecordingViewModel recordingVm, DateTime timestamp)
        {
            try
            {
                if (recordingVm == null)
                {
                    log.ErrorFormat("GetFrame - recordingVm parameter is null. Camera {0}.", Device.Name);
                    return;
                }

                if (timestamp.Kind != DateTimeKind.Utc)
                {
                    timestamp = timestamp.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                }

                if (IsBufferingEnabled)
                {
                    if (recordingVm is BufferedRecordingViewModel)
                    {
                        if (IsBufferingSeekToSingleFrameSupported)
                        {
                            if (recordingVm.IsDateTimeInRange(timestamp))
                            {
                                isGetFrameCommand = true;
                                SwitchPlaybackSourceToBufferedCamera();
                                currentRecordingsLock.EnterWriteLock();
                                try
                                {
                                    this.CurrentRecording = recordingVm;
                                    EvaluateIsPlayingRecordingTheBufferingRecording();
                                }
                                finally
                                {
                                    currentRecordingsLock.ExitWriteLock();
                                }
                            }
                            else
                            {
                                log.WarnFormat("GetFrame - Frame at {0} is not present into buffered recording Id = {1} for Camera {2}.", timestamp.ToString(Strings.DateTimeAccurateDebugStringFormat), recordingVm.Id, Device.Name);
                                return;
                            }
                        }
                        else
                        {
                            log.DebugFormat("GetFrame - Command is not supported by Buffered Camera {0}.", Device.Name);
                            return;
                        }
                    }
                    else
                    {
                        log.DebugFormat("GetFrame - Buffering is enabled but recording Id = {0} is not buffered at {1} - Buffered Camera {2}.", recordingVm.Id, timestamp.ToString(Strings.DateTimeAccurateDebugStringFormat), Device.Name);
                        return;
                    }
                }
                else
                {
                    isGetFrameCommand = true;
                    SwitchPlaybackSourceToArchiveCamera();
                    currentRecordingsLock.EnterWriteLock();
                    try
                    {
                        this.CurrentRecording = recordingVm;
                        EvaluateIsPlayingRecordingTheBufferingRecording();
                    }
                    finally
                    {
                        currentRecordingsLock.ExitWriteLock();
                    }
                }

                this.IsPauseForEndOfStream = false;
            }
            catch (Exception ex)
            {
                log.Error("GetFrame " + Strings.ErrorForCamera + Device.Name + ". " + Strings.Details + ex.Message);
            }
        }

        /// <summary>
        /// Define an indicator for which the previous frame command is active
        /// </summary>
        public virtual bool CanGetPreviousFrame
        {
            get
            {
                if (IsPaused)
                {
                    var selectedEncoderRecordingInCurrentUtcTime = this.GetSelectedEncoderRecordingInCurrentUtcTime(CurrentTimeUTC);
                    currentRecordingsLock.EnterReadLock();
                    try
                    {
                        if (selectedEncoderRecordingInCurrentUtcTime != null
                            && this.CurrentRecording != null
                            && this.CurrentRecording.IsTheSameRecording(selectedEncoderRecordingInCurrentUtcTime))
                        {
                            if (selectedEncoderRecordingInCurrentUtcTime.Fps > 0)
                            {
                                double msec = 1000 / selectedEncoderRecordingInCurrentUtcTime.Fps;
                                return CurrentTimeUTC.AddMilliseconds(- msec) >= selectedEncoderRecordingInCurrentUtcTime.StartTimeUTC;
                            }
                            else
                            {
                                return CurrentTimeUTC > selectedEncoderRecordingInCurrentUtcTime.StartTimeUTC;
                            }
                        }
                    }
                    finally
                    {
                        currentRecordingsLock.ExitReadLock();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Render the previous frame with respect to the current time
        /// </summary>
        public virtual void GetPreviousFrame()
        {
            isNextPreviousFrameCommand = true;
            currentRecordingsLock.EnterReadLock();
            try
            {
                if (this.CurrentRecording != null
                    && this.CurrentRecording is BufferedRecordingViewModel
                    && IsBufferedCameraThePlaybackSource)
                {
                    this.IsPauseForEndOfStream = false;
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.MediaSourceGetPreviousFrameError, Device.Name, CurrentStream.Name, CurrentTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat)), ex);
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Define an indicator for which the next frame command is active
        /// </summary>
        public virtual bool CanGetNextFrame
        {
            get
            {
                if (IsPaused)
                {
                    var selectedEncoderRecordingInCurrentUtcTime = this.GetSelectedEncoderRecordingInCurrentUtcTime(CurrentTimeUTC);
                    currentRecordingsLock.EnterReadLock();
                    try
                    {
                        if (selectedEncoderRecordingInCurrentUtcTime != null
                            && this.CurrentRecording != null
                            && this.CurrentRecording.IsTheSameRecording(selectedEncoderRecordingInCurrentUtcTime))
                        {
                            if (selectedEncoderRecordingInCurrentUtcTime.StopTimeUTC == null)
                            {
                                return true;
                            }
                            else if (selectedEncoderRecordingInCurrentUtcTime.Fps > 0)
                            {
                                double msec = 1000 / selectedEncoderRecordingInCurrentUtcTime.Fps;
                                return CurrentTimeUTC.AddMilliseconds(msec) <= selectedEncoderRecordingInCurrentUtcTime.StopTimeUTC;
                            }
                            else
                            {
                                return CurrentTimeUTC < selectedEncoderRecordingInCurrentUtcTime.StopTimeUTC;
                            }
                        }
                    }
                    finally
                    {
                        currentRecordingsLock.ExitReadLock();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Render the next frame with respect to the current time
        /// </summary>
        public virtual void GetNextFrame()
        {
            isNextPreviousFrameCommand = true;
            currentRecordingsLock.EnterReadLock();
            try
            {
                if (this.CurrentRecording != null
                    && this.CurrentRecording is BufferedRecordingViewModel
                    && IsBufferedCameraThePlaybackSource)
                {
                    this.IsPauseForEndOfStream = false;
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.MediaSourceGetNextFrameError, Device.Name, CurrentStream.Name, CurrentTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat)), ex);
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Searchs for the start time of the ActualRecording
        /// </summary>
        protected virtual void SearchRecordingStartTime()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
            {
                actualRecordingObjectLock.EnterReadLock();
                recordingsObjectLock.EnterReadLock();
                try
                {
                    if (this.ActualRecording != null && this.ActualRecording.StartTimeUTC != DateTime.MinValue)
                    {
                        goToRecordingStartTime = this.ActualRecording.StartTimeUTC;
                        if (goToRecordingStartTime != null)
                        {
                            if (goToRecordingStartTime != this.CurrentTimeUTC)
                            {
                                //Start tame found!
                                //Update preview
                                dispatcher.SafeAccessAsync(() =>
                                {
                                    this.CanGoToRecordingStartTime = true;
                                },
                                () => !disposed);
                            }
                            return;
                        }
                    }
                }
                finally
                {
                    actualRecordingObjectLock.ExitReadLock();
                    recordingsObjectLock.ExitReadLock();
                }

                //No recording start time available
                dispatcher.SafeAccessAsync(() =>
                {
                    this.CanGoToRecordingStartTime = false;
                },
                () => !disposed);
            }));
        }
        #endregion Methods
    }
}
