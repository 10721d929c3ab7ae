using log4net;
using Topics.Radical.Windows.Presentation;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Directory.Cleaner;
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Spark.Interop.MediaSources;
using Spark.Localization;
using Spark.Media;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Spark.UserControls
{
    /// <summary>
    /// Represents an abstract camera PlaybackViewModel class that interacts to the user interface.
    /// </summary>
    /// <seealso cref="Spark.UserControls.AbstractCameraViewModel" />
    public abstract partial class AbstractCameraPlaybackViewModel : AbstractCameraViewModel
    {
        #region protected event handlers
        /// <summary>
        /// Mediasource status changed.
        /// </summary>
        /// <param name="sender">Source sender.</param>
        /// <param name="e">Media event arguments.</param>
        protected override void mediaSource_OnStatusChanged(object sender, StatusArgs e)
        {
            base.mediaSource_OnStatusChanged(sender, e);

            dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                delegate ()
                {
                    OnPropertyChanged(() => CanPlayPause);
                },
                () => !disposed);

            switch (e.NewStatus)
            {
                case MediaSourceStatus.Paused:
                    waitForPauseEvent.Set();
                    break;
                case MediaSourceStatus.PausedEndOfStream:
                    dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                        delegate ()
                        {
                            //Cannot go to recording stop time 
                            //only if we are at the end of stream because, due to the step merging how data is buffered, arriving to the end of stream 
                            //could happen before the current recording stop time:
                            //This happens in the last step of every merged pack which could be for seconds bigger than the buffered recording.
                            //Also happens if the recording has blacks.
                            CanGoToRecordingStopTime = false;
                        },
                        () => !disposed);

                    break;
                case MediaSourceStatus.Playing:
                    if (IsBufferingEnabled && !isGetFrameCommand)
                    {
                        BufferingPercentageBeforeAutoPlayStarting = 0;
                        CheckAndAutoStartBufferingOnPlaybackReachingBufferedRecordingEnd();
                    }
                    dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                       delegate ()
                       {
                           if (e.OldStatus != MediaSourceStatus.Seeking)
                           {
                               IsPauseForEndOfStream = PlayScale > 0.0f;
                           }
                       },
                    () => !disposed);
                    break;
                case MediaSourceStatus.EndOfStream:
                    if (IsEndOfStream)
                    {
                        RecordingViewModel recNext = null;
                        if (IsBufferingEnabled)
                        {
                            if (BufferedRecordings != null)
                            {
                                currentRecordingsLock.EnterReadLock();
                                try
                                {
                                    if (CurrentRecording != null)
                                    {
                                        recNext = CurrentRecording.NextRecordingViewModel;
                                    }
                                }
                                finally
                                {
                                    currentRecordingsLock.ExitReadLock();
                                }

                            }

                        }
                        else
                        {
                            //buffering not enable. player govern by the recordings list.
                            if (CameraRecordings != null)
                            {
                                currentRecordingsLock.EnterReadLock();
                                try
                                {
                                    if (CurrentRecording != null)
                                    {
                                        recNext = CurrentRecording.NextRecordingViewModel;
                                    }
                                }
                                finally
                                {
                                    currentRecordingsLock.ExitReadLock();
                                }
                            }
                        }
                        if (recNext != null)
                        {
                            DateTime recordingStopTime;

                            bool isNextRecordingBuffered;

                            recordingStopTime = recNext.StartTimeUTC;
                            currentRecordingsLock.EnterReadLock();
                            try
                            {
                                if (CurrentRecording != null)
                                {
                                    if (CurrentRecording.StopTimeUTC.HasValue)
                                    {
                                        recordingStopTime = CurrentRecording.StopTimeUTC.Value.AddMilliseconds(1000);
                                    }
                                }
                            }
                            finally
                            {
                                currentRecordingsLock.ExitReadLock();
                            }

                            if (recNext.StartTimeUTC <= recordingStopTime)
                            {
                                isNextRecordingBuffered = recNext is BufferedRecordingViewModel;
                                if (isNextRecordingBuffered)
                                {
                                    double minInterval = 5.0;
                                    if (this.SelectedEncoder.Tags.Contains(VideoStreamTags.HighResolutionRecordingStream))
                                    {
                                        minInterval = Spark.DAL.Properties.Settings.Default.BufferingSecondsToWaitBeforeStartBufferedStreamOnHighResStream;
                                    }
                                    else
                                    {
                                        minInterval = Spark.DAL.Properties.Settings.Default.BufferingSecondsToWaitBeforeStartBufferedStreamOnLowResStream;

                                    }
                                    if (recNext.StopTime.HasValue && recNext.StopTime.Value >= recNext.StartTime.AddSeconds(minInterval))
                                    {

                                        ThreadPool.QueueUserWorkItem(delegate
                                        {
                                            // Move on to the next recording keeping the current play scale.
                                            Playback(recNext, scale: PlayScale);
                                            log.InfoFormat(
                                                            "mediaSource_OnStatusChanged() - Camera {0} - new status is paused, and we are at the end of the stream. We found that the next recording to be playied is recording id = {1}. Try to play it from the beginning.",
                                                            Device.Name, recNext.Id
                                                        );
                                        });

                                    }
                                    else
                                    {
                                        log.WarnFormat(
                                                        "mediaSource_OnStatusChanged() - Camera {0} - new status is paused, and we are at the end of the stream. We found that the next recording to be playied is recording id = {1}, it's bufferes but has not reached the buffered minimum seconds {2}, so wait for the buffering to start. The playback will start automatically due to the buffering AutoStart logic.", Device.Name, recNext.Id, minInterval
                                    );

                                    }
                                }
                                else
                                {
                                    //Next source is NOT buffered recording: it is a DB recording
                                    if (IsBufferingEnabled)
                                    {
                                        ThreadPool.QueueUserWorkItem(delegate
                                        {
                                            StartBuffering(recNext, recNext.StartTime);
                                            log.InfoFormat(
                                                            "mediaSource_OnStatusChanged() - Camera {0} - new status is paused, and we are at the end of the stream. We found that the next recording to be buffered is recording id = {1}. Try start buffering from the beginning.",
                                                            Device.Name, recNext.Id
                                                        );
                                        });

                                    }
                                    else
                                    {
                                        ThreadPool.QueueUserWorkItem(delegate
                                        {
                                            Playback(recNext, scale: PlayScale);
                                            log.InfoFormat(
                                                            "mediaSource_OnStatusChanged() - Camera {0} - new status is paused, and we are at the end of the stream. We found that the next recording to be playied is recording id = {1}. Try to play it from the beginning.",
                                                            Device.Name, recNext.Id
                                                        );
                                        });
                                    }
                                }
                            }
                            else
                            {
                                log.WarnFormat(
                                                "mediaSource_OnStatusChanged() - Camera {0} - new status is paused, and we are at the end of the stream. We do not have any next buffered recording to be played.",
                                                Device.Name
                                            );
                            }
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// Mediasource has stopped.
        /// </summary>
        /// <param name="sender">Source sender.</param>
        /// <param name="e">Media event arguments.</param>
        protected override void mediaSource_OnStop(object sender, EventArgs e)
        {
            base.mediaSource_OnStop(sender, e);

            currentRecordingsLock.EnterReadLock();
            try
            {
                if (!disposed && CameraRecordings.Count > 0 && null != CurrentRecording)
                {
                    if (
                            CurrentRecording.StopTimeUTC.HasValue &&
                            !(this.CurrentRecording is BufferedRecordingViewModel) && !IsBufferedCameraThePlaybackSource
                            && IsStoppedEndStream //this check is to make sure we are checking end stream , after we got a end stream event of media source. 
                       )
                    {
                        ThreadPool.QueueUserWorkItem(delegate
                        {
                            if (!disposed)
                            {
                                currentRecordingsLock.EnterReadLock();
                                try
                                {
                                    var newRec = CameraRecordings.FirstOrDefault(rec => rec.StartTimeUTC > CurrentRecording.StopTimeUTC.Value);
                                    if (newRec != null)
                                    {
                                        Playback(newRec, scale: PlayScale);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.Error(string.Format("mediaSource_OnStop() - Camera {0} - Error while starting the playback of the next recording.", Device.Name), ex);
                                }
                                finally
                                {
                                    currentRecordingsLock.ExitReadLock();
                                }


                            }
                        });
                    }
                }
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }



            // This covers the scenario, on which the camera faces a bandwidth overload, 
            // tries to restart a stream with a lesser scale, 
            // but after the stream restart it finds the bandwidth still overloaded 
            // and close the stream to avoid other current cameras stream overloads.
            // So, if the media source stopped with a bitrate limits error and the scale reduction
            // is enabled, try a playback restart with a lower PlayScale.
            if (
                !disposed &&
                IsMediaSourceInError &&
                Spark.DAL.Properties.Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled &&
                (
                    MediaSourceErrorCode == ReturnCodes.ERROR_BAD_ALLOC ||
                    MediaSourceErrorCode == ReturnCodes.ERROR_OUT_OF_MEMORY ||
                    MediaSourceErrorCode == ReturnCodes.ERROR_NO_AVAILABLE_BUFFERS_ON_THE_POOL
                )
            )
            {
                RestartPlaybackWithALowerScaleIfPossible();
            }
        }

        /// <summary>
        /// Mediasource encountered playback performances critical/poor.
        /// </summary>
        /// <param name="sender">Source sender.</param>
        /// <param name="e">Media event arguments.</param>
        protected override void mediaSource_OnPlaybackCriticalPerformances(object sender, PlaybackCriticalPerformancesArgs e)
        {
            base.mediaSource_OnPlaybackCriticalPerformances(sender, e);
            if (Spark.DAL.Properties.Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled)
            {
                RestartPlaybackWithALowerScaleIfPossible();
            }
        }
        #endregion

        #region buffering commands

        private bool IsBufferingCommandsThreadRunning
        {
            get { return bufferingCommandsThread != null && bufferingCommandsThread.IsAlive; }
        }

        private void StartBufferingCommandsThread()
        {
            if (!IsBufferingCommandsThreadRunning && !disposed)
            {
                bufferingCommandsStopEvent = new ManualResetEvent(false);
                bufferingCommandsReadyEvent = new ManualResetEvent(false);
                bufferingCommandsThread = new Thread(() => { bufferingCommandsThreadMain(); });
                bufferingCommandsThread.IsBackground = true;
                bufferingCommandsThread.Name = string.Format("{0}.BufferingCommandsThread", Device.Name);
                bufferingCommandsThread.Start();
            }
        }

        private void StopBufferingCommandsThread()
        {
            if (IsBufferingCommandsThreadRunning)
            {
                lock (bufferingCommandsQueueLock)
                {
                    bufferingCommandsQueue.Clear();
                }
                bufferingCommandsStopEvent.Set();
                bufferingCommandsThread.Join();
                bufferingCommandsStopEvent.Close();
                bufferingCommandsStopEvent.Dispose();
                bufferingCommandsStopEvent = null;
                bufferingCommandsReadyEvent.Close();
                bufferingCommandsReadyEvent.Dispose();
                bufferingCommandsReadyEvent = null;
            }
        }

        private void bufferingCommandsThreadMain()
        {
            var waitHandles = new WaitHandle[] { bufferingCommandsStopEvent, bufferingCommandsReadyEvent };
            while (!bufferingCommandsStopEvent.WaitOne(0))
            {
                if (WaitHandle.WaitAny(waitHandles) == 1)
                {
                    IBufferingCommand command = null;

                    lock (bufferingCommandsQueueLock)
                    {
                        if (bufferingCommandsQueue.Count > 0)
                        {
                            command = bufferingCommandsQueue.Dequeue();
                        }
                        if (bufferingCommandsQueue.Count == 0)
                        {
                            bufferingCommandsReadyEvent.Reset();
                        }
                    }

                    if (bufferingCommandsStopEvent.WaitOne(0))
                    {
                        break;
                    }

                    if (command != null)
                    {
                        try
                        {
                            log.DebugFormat("bufferingCommandsThreadMain - Camera {0} - Executing buffering command: {1}...", camera.ToString(), command.ToString());
                            command.Execute();
                            log.DebugFormat("bufferingCommandsThreadMain - Camera {0} - Executing buffering command: {1} successfully executed.", camera.ToString(), command.ToString());
                        }
                        catch (Exception ex2)
                        {
                            log.Error(string.Format("bufferingCommandsThreadMain - Camera {0} - Error while executing buffering command: {1}", camera.ToString(), command.ToString()), ex2);
                        }
                    }
                }
            }
        }

        private void InsertBufferingCommand(IBufferingCommand command)
        {
            if (!IsBufferingCommandsThreadRunning)
            {
                StartBufferingCommandsThread();
            }

            lock (bufferingCommandsQueueLock)
            {
                // If it's a StopBufferingStopBufferedPlaybackAndResetBufferingPropertiesCommand and/or
                // a AbortAndStartBufferingCommand command, immediatelly remove all previous commands in the queue, because
                // in the end the buffering must be stopped or
                // because in the end the buffering must be restarted on another recording and the previous commands are outdated.
                if (
                    command is StopBufferingStopBufferedPlaybackAndResetBufferingPropertiesCommand ||
                    command is AbortAndStartBufferingCommand
                )
                {
                    bufferingCommandsQueue.Clear();
                }
                bufferingCommandsQueue.Enqueue(command);
            }

            bufferingCommandsReadyEvent.Set();
        }
        #endregion


        #region StartBuffering command
        /// <summary>
        /// Gets a value indicating whether this instance can start buffering.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can start buffering; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>Public property read only.</remarks>
        public bool CanStartBuffering
        {
            get
            {
                return
                    IsBufferingEnabled &&
                    bufferedCamera != null;
            }
        }

        /// <summary>
        /// Starts the buffering.
        /// </summary>
        /// <param name="recordingVm">Current recorging viewmodel.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        /// <remarks>Public method.</remarks>
        public virtual void StartBuffering(RecordingViewModel recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            if (recordingVm == null)
            {
                log.ErrorFormat("StartBuffering - cannot insert start buffering command because recordingVm parameter is null.");
                return;
            }

            if (recordingVm.RecordingDto == null)
            {
                log.ErrorFormat("StartBuffering - cannot insert start buffering command because recordingVmRecordingDto is null.");
                return;
            }

            var command = new StartBufferingCommand(this)
            {
                RecordingViewModel = recordingVm,
                StartTime = startTime,
                StopTime = stopTime
            };

            InsertBufferingCommand(command);
        }

        /// <summary>
        /// Starts the buffering.
        /// </summary>
        /// <param name="encoderUid">Encoder Uid.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        /// <remarks>Public method.</remarks>
        public void StartBuffering(Guid encoderUid, DateTime startTime, DateTime? stopTime = null)
        {
            var command = new StartBufferingCommand(this)
            {
                EncoderUid = encoderUid,
                StartTime = startTime,
                StopTime = stopTime
            };

            InsertBufferingCommand(command);
        }

        /// <summary>
        /// Stops the buffering previously running and starts a new buffering with the specified buffering parameters.
        /// </summary>
        /// <param name="recordingVm">Current recorging viewmodel.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        /// <remarks>Public method.</remarks>
        public virtual void StopBufferingStopBufferingPlaybackAndStartBuffering(RecordingViewModel recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            StopBufferingStopBufferedPlaybackAndResetBufferingProperties();
            StartBuffering(recordingVm, startTime, stopTime);
        }

        /// <summary>
        /// Stops the buffering previously running and starts a new buffering with the specified buffering parameters.
        /// </summary>
        /// <param name="encoderUId">Encoder UId.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        public void StopBufferingStopBufferingPlaybackAndStartBuffering(Guid encoderUId, DateTime startTime, DateTime? stopTime = null)
        {
            StopBufferingStopBufferedPlaybackAndResetBufferingProperties();
            StartBuffering(encoderUId, startTime, stopTime);
        }

        public virtual void StopAndStartBuffering(RecordingViewModel recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            this.WaitForStopBuffering();
            StartBuffering(recordingVm, startTime, stopTime);
        }

        public void StopAndStartBuffering(Guid encoderUid, DateTime startTime, DateTime? stopTime = null)
        {
            this.WaitForStopBuffering();
            StartBuffering(encoderUid, startTime, stopTime);
        }

        #region PRIVATE OR PROTECTED


        /// <summary>
        /// Starts the buffering.
        /// </summary>
        /// <param name="recordingVm">Current recorging viewmodel.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        /// <remarks>Public method.</remarks>
        public virtual void InternalStartBuffering(RecordingViewModel recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            try
            {
                #region Check arguments

                if (recordingVm == null)
                {
                    throw new ArgumentNullException("recordingVm");
                }
                #endregion

                #region Switch playback source to buffered camera
                //If actually we are viewing an archive recording, we need to switch the playback recordings source from a ArchiveCamera to a BufferedRecordingCamera.
                SwitchPlaybackSourceToBufferedCamera();

                #endregion

                DownloadParameters bufferingDownloadParameters = this.CreateBufferingDownloadParameters(recordingVm);

                if (bufferingDownloadParameters != null)
                {
                    #region Start buffering from the archive camera
                    try
                    {

                        CurrentBufferedDownloadParameters = bufferingDownloadParameters;
                        CurrentCameraBufferingRecording = recordingVm;

                        #region Adjust start and stop time to UTC if necessary

                        if (startTime.Kind != DateTimeKind.Utc)
                        {
                            startTime = startTime.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                        }

                        if (stopTime.HasValue)
                        {
                            if (stopTime.Value.Kind != DateTimeKind.Utc)
                            {
                                stopTime = stopTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                            }
                        }
                        #endregion

                        if (!stopTime.HasValue)
                        {
                            stopTime = recordingVm.StopTimeUTC;
                        }
                    }
                    catch (Exception ex)
                    {
                        startBufferingAlreadySent = false;
                        log.Error(string.Format(Strings.ErrorWhileStartingBuffering, Device.Name, recordingVm.Encoder, "NA"), ex);
                        IsBuffering = false;

                        dispatcher.SafeAccessAsync(delegate
                        {
                            OnPropertyChanged(() => IsBuffering);
                            SetBufferingError(ReturnCodes.ERROR_UNKNOWN, ex.Message);
                        }, () => !disposed);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                startBufferingAlreadySent = false;
                if (recordingVm != null)
                {
                    log.Error(string.Format(Strings.ErrorWhileStartingBuffering, Device.Name, recordingVm.Encoder, recordingVm.Id), ex);
                }
                else
                {
                    log.Error(string.Format(Strings.ErrorWhileStartingBuffering, Device.Name, "NA", "NA"), ex);
                }

                IsBuffering = false;

                dispatcher.SafeAccessAsync(delegate
                {
                    OnPropertyChanged(() => IsBuffering);
                    SetBufferingError(ReturnCodes.ERROR_UNKNOWN, ex.Message);
                }, () => !disposed);

            }
        }

        /// <summary>
        /// Starts the buffering.
        /// </summary>
        /// <param name="encoderUid">Encoder Uid.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        /// <remarks>Public method.</remarks>
        public void InternalStartBuffering(Guid encoderUid, DateTime startTime, DateTime? stopTime = null)
        {
            #region Check arguments
            if (!IsEncoderSupported(encoderUid))
            {
                log.ErrorFormat(Strings.EncoderNotSupported, encoderUid, Device.Name);
                return;
            }

            //Gets the recording 
            RecordingViewModel rec = this.FindCameraRecordingViewModel(encoderUid, startTime);
            #endregion

            this.InternalStartBuffering(rec, startTime, stopTime);
        }
        #endregion
        #endregion StartBuffering

        #region StopBuffering command

        /// <summary>
        /// Gets a value indicating whether this instance can stop buffering.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can stop buffering; otherwise, <c>false</c>.
        /// </value>
        public virtual bool CanStopBuffering
        {
            get
            {
                return CanInternalStopBuffering || startBufferingAlreadySent;
            }
        }

        /// <summary>
        /// Stops the buffering.
        /// </summary>
        public virtual void StopBuffering()
        {
            var command = new StopBufferingCommand(this);
            InsertBufferingCommand(command);
        }

        #region PRIVATE OR PROTECTED
        /// <summary>
        /// Gets a value indicating whether the camera can send internal stop buffering.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can send internal stop buffering; otherwise, <c>false</c>.
        /// </value>
        public virtual bool CanInternalStopBuffering
        {
            get
            {
                return
                    IsBufferingEnabled &&
                    IsBuffering;
            }
        }

        /// <summary>
        /// Internal stops the buffering.
        /// </summary>
        public virtual void InternalStopBuffering()
        {
            if (archiveCamera == null) return;
        }
        #endregion

        #endregion StopBuffering

        #region StopBuffering wait for abort started command

        /// <summary>
        /// Waits the abort of the buffering previously started.
        /// </summary>
        public virtual void WaitForStopBuffering()
        {
            var command = new WaitForStopBufferingCommand(this);
            InsertBufferingCommand(command);
        }

        #region PRIVATE OR PROTECTED

        /// <summary>
        /// Waits the stop buffering internal.
        /// </summary>
        protected virtual void InternalWaitForStopBuffering()
        {
            if (archiveCamera == null) return;
        }
        #endregion

        #endregion StopBuffering wait for abort started command

        #region ContinueBuffering command
        /// <summary>
        /// Gets a value indicating whether this instance can continue buffering.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can continue buffering; otherwise, <c>false</c>.
        /// </value>
        public bool CanContinueBuffering
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Continue the buffering
        /// </summary>
        public void ContinueBuffering()
        {
            IsOpenPopupTileWarning = false;
            AreBufferingPerformancesCritical = false;
        }
        #endregion

        #region StopBufferingStopBufferedPlaybackAndResetBufferingProperties command
        /// <summary>
        /// Gets a value indicating whether this instance can stop buffering stop buffered playback and reset buffering properties.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can stop buffering stop buffered playback and reset buffering properties; otherwise, <c>false</c>.
        /// </value>
        public bool CanStopBufferingStopBufferedPlaybackAndResetBufferingProperties
        {
            get
            {
                return CanStopBuffering || CanStop;
            }

        }

        /// <summary>
        /// Stop the current buffering, stops the buffered playback and reset the buffering properties.
        /// </summary>
        public void StopBufferingStopBufferedPlaybackAndResetBufferingProperties(Action afterCommandAction = null, bool executeActionOnDispatcherThread = false)
        {
            var command = new StopBufferingStopBufferedPlaybackAndResetBufferingPropertiesCommand(this, afterCommandAction, executeActionOnDispatcherThread);
            InsertBufferingCommand(command);
        }

        /// <summary>
        /// Internals the stop buffering stop buffered playback and reset buffering properties.
        /// </summary>
        private void InternalStopBufferingStopBufferedPlaybackAndResetBufferingProperties()
        {
            try
            {
                IsBufferingAborting = true;
                // Before send the StopBuffered command it is necessary
                // to STOP THE MEDIASOURCE first
                if (CanStop)
                {
                    WaitForStop();
                }

                if (CanInternalStopBuffering)
                {
                    log.DebugFormat("CanStopBuffering = true for camera {0}.", Device.Name);

                    InternalWaitForStopBuffering();
                }
                else
                {
                    log.DebugFormat("CanStopBuffering = false for camera {0}.", Device.Name);
                }

                ResetBufferingProperties();
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.ErrorWhileAbortingBuffering, Device.Name, SelectedEncoder.Name, "unknown"), ex);
            }
            finally
            {
                IsBufferingAborting = false;
            }
        }
        #endregion

        #region methods
        protected void ResetBufferedRecordingCurrentTimeProperties()
        {
            isResetBufferedRecordingCurrentTimeProperties = true;
            IsLocallyDownloadedInCurrentTime = false;
        }

        /// <summary>
        /// Evaluates the IsCurrentRecordingTheBufferingRecording property value.
        /// </summary>
        protected void EvaluateIsPlayingRecordingTheBufferingRecording()
        {
            bool isPlayingRecordingTheBufferingRecording = false;
            currentRecordingsLock.EnterReadLock();
            try
            {
                if (IsBuffering && CurrentRecording != null && CurrentBufferedRecording != null)
                {
                    isPlayingRecordingTheBufferingRecording = CurrentRecording.IsTheSameRecording(CurrentBufferedRecording);
                }
            }
            finally
            {
                currentRecordingsLock.ExitReadLock();
            }

            dispatcher.SafeAccessAsync(() =>
            {
                IsPlayingRecordingTheBufferingRecording = isPlayingRecordingTheBufferingRecording;
            },
            () => !disposed);
        }

        /// <summary>
        /// Calculates if the buffering can start evaluating the actual PlayScale value and
        /// dissipates the aquivcalence problems between filters and devices.
        /// </summary>
        /// <returns>The result</returns>
        protected virtual bool CanStartBufferingBasedOnActualPlayScale()
        {
            bool canStartBuffering = true;
            if (this.PlayScale < 0.0f)
            {
                ShowMetroMessageBoxInsideWindow m = new ShowMetroMessageBoxInsideWindow(
                                                    Strings.ChangePlaybackScaleToPositiveToStartBuffering,
                                                    Strings.Question,
                                                    MessageBoxButton.YesNo,
                                                    MessageBoxImage.Question
                                                    );

                broker.Dispatch(this, m);
                if (m.Result == MessageBoxResult.Yes)
                {
                    this.PlayScale = 1.0f;
                    IsPauseForEndOfStream = true;
                }
                else
                {
                    canStartBuffering = false;
                }


            }
            return canStartBuffering;
        }

        /// <summary>
        /// Creates the buffering download parameters.
        /// </summary>
        /// <param name="recordingVm">The recording vm.</param>
        /// <returns></returns>
        protected virtual DownloadParameters CreateBufferingDownloadParameters(RecordingViewModel recordingVm)
        {
            try
            {
                DownloadParameters bufferingDownloadParameters = downloadParametersFactory.Create(FormatsType.CLIP, VideoCodecIds.DAVID2);
                bufferingDownloadParameters.FormatParameters.Filename = BufferingDownloadPath;

                bufferingDownloadParameters.FormatParameters.MinFreeBytesToLeaveOnDisk = parameters.BufferingMinFreeBytesToLeaveOnDisk;

                bufferingDownloadParameters.VideoEncoderParameters.VideoEncodersNumber = 1;
                if (SupportedCameras.GetCameraModelIdByVendorAndModel(archiveCamera.Camera.Vendor, archiveCamera.Camera.Model) == SupportedCameras.CameraModelIds.SPARK_ATOMIC)
                {
                    bufferingDownloadParameters.FormatParameters.FormatQueueSize = 40;
                }
                return bufferingDownloadParameters;
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.ErrorWhileCreatingBufferingDownloadParameters, Device.Name, recordingVm.Encoder), ex);
            }

            return null;

        }
        /// <summary>
        /// Creates a new buffered camera instance.
        /// </summary>
        /// <returns>The buffered camera instance.</returns>
        private IDevice CreateBufferedCamera()
        {
            return null;
        }

        /// <summary>
        /// Switches the playback recordings source from buffered camera to an archive camera.
        /// </summary>
        protected virtual void SwitchPlaybackSourceToArchiveCamera()
        {
            if (IsBufferedCameraThePlaybackSource)
            {
                IsBufferedCameraThePlaybackSource = false;
            }
        }

        /// <summary>
        /// Switches the playback recordings source from an archive camera to a buffered camera.
        /// </summary>
        protected virtual void SwitchPlaybackSourceToBufferedCamera()
        {
            if (!IsBufferedCameraThePlaybackSource)
            {
                IsBufferedCameraThePlaybackSource = true;
            }
        }

        /// <summary>
        /// Attachs the download event handlers to Archive camera.
        /// </summary>
        protected virtual void AttachDownloadEventHandlersToArchiveCamera()
        {
        }

        /// <summary>
        /// Detachs the download event handlers from the archive camera.
        /// </summary>
        protected virtual void DetachDownloadEventHandlersFromArchiveCamera()
        {
        }

        protected void ResetBufferingProperties()
        {
            IsBuffering = false;

            dispatcher.SafeAccessAsync(DispatcherPriority.Render, delegate ()
            {
                ResetBufferedRecordingCurrentTimeProperties();
                IsPauseForEndOfStream = this.PlayScale > 0.0f;
                ResetBufferingError();
                AreBufferingPerformancesCritical = false;
                OnPropertyChanged(() => IsBuffering);
            }, () => !disposed);
        }


        private void ClearAllBufferedRecordings()
        {
            if (disposed) return;
            ClearBufferedRecordings();
            dispatcher.SafeAccessAsync(DispatcherPriority.Render, delegate ()
            {
                OnPropertyChanged(() => BufferedRecordings);
            }, () => !disposed);
        }

        /// <summary>
        /// Sets buffering error.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="errorUnlocalizedMessage">Unlocalized error message.</param>
        protected virtual void SetBufferingError(uint errorCode, string errorUnlocalizedMessage = "")
        {
            if (ReturnCodes.Succeded(errorCode))
            {
                ResetBufferingError();
                return;
            }

            BufferingErrorUnlocalizedMessage = errorUnlocalizedMessage;
            BufferingErrorCode = errorCode;
            BufferingErrorMessage = Spark.Localization.StringsResource.GetErrorMessage(
                    BufferingErrorCode,
                    BufferingErrorUnlocalizedMessage
                    );
            IsBufferingInError = true;
        }

        /// <summary>
        /// Resets buffering error.
        /// </summary>
        protected virtual void ResetBufferingError()
        {
            IsBufferingInError = false;
            BufferingErrorUnlocalizedMessage = string.Empty;
            BufferingErrorCode = 0;
            BufferingErrorMessage = string.Empty;
        }
        #endregion methods

        #region ArchiveCamera event handlers
        /// <summary>
        /// Invoked by the archive camera the a new download has started
        /// </summary>
        protected virtual void archiveCamera_OnBufferingStart(object sender, EventArgs e)
        {
            if (disposed) return;

            isResetBufferedRecordingCurrentTimeProperties = false;
            isResumingBufferingOfAnOlderBufferedRecording = false;
            lastBufferingStatisticsArgs = null;
            isBufferingStreamsJoined = false;

            currentRecordingsLock.EnterWriteLock();
            try
            {
                CurrentBufferedRecording = null;
            }
            finally
            {
                currentRecordingsLock.ExitWriteLock();
            }

            dispatcher.SafeAccessAsync(DispatcherPriority.Render, delegate ()
            {
                ResetMediaSourceError();
                ResetSdkError();
                ResetBufferingError();
                AreBufferingPerformancesCritical = false;
                IsBufferingAutoStartFreezedBecauseOfAnExportProcess = false;
                OnPropertyChanged(() => CanStopBuffering);
                OnPropertyChanged(() => CanContinueBuffering);
            }, () => !disposed);

        }

        /// <summary>
        /// Invoked by the archive camera when the archive camera has updated the statistics
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The download statistics arguments.</param>
        protected virtual void archiveCamera_OnBufferingStatisticsUpdated(object sender, DownloadStatisticsArgs e)
        {
            lastBufferingStatisticsArgs = e;
        }

        /// <summary>
        /// Invoked by the archive camera when the download has stopped
        /// </summary>
        protected virtual void archiveCamera_OnBufferingStop(object sender, EventArgs e)
        {
            isResetBufferedRecordingCurrentTimeProperties = false;

            bool isBuffering;

            try
            {
                this.bufferingMonitor.NotifyBufferingForCameraEncoderEnded(this.SelectedEncoder.Uid, this);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Cannot notify buffering started to the buffering monitor. Details: {0}", ex.Message), ex);
            }

            #region start buffering next recording
            isBuffering = CheckIfWeBufferedAllTheRecordingFindTheNextOneToBufferAndStartBuffering();
            if (!isBuffering)
            {
                //We not have a next buffered recording: so, try to play the next stopped recording or switch to the archive camera
                CheckAndStartAutoPlayOfBufferedRecordingOnBufferingStop();
                currentRecordingsLock.EnterWriteLock();
                try
                {
                    CurrentBufferedRecording = null;
                }
                finally
                {
                    currentRecordingsLock.ExitWriteLock();
                }
            }
            else
            {
                suspendBufferedRecordingsQueryUntilTheBufferingStarts = true;
                //The query is suspended until the a new buffering session starts: in this way the next buffered recording is not shown in the CreativeTimeline view until we don't start the buffering ...
            }
            #endregion


            lastBufferingStatisticsArgs = null;
            IsBuffering = isBuffering;


            dispatcher.SafeAccessAsync(delegate
            {
                OnPropertyChanged(() => IsBuffering);
                AreBufferingPerformancesCritical = false;
            }, () => !disposed);

        }
        #endregion ArchiveCamera event handlers
    }
}
