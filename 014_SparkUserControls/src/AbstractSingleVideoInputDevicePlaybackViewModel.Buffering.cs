/*
 * Keeps the analytics stream list in step with the recorded streams whose playback privilege is
 * held, and reacts to playback player events by refreshing command availability, handling end of
 * stream and responding to critical performance. Buffering start, stop, wait-for-stop and
 * stop-and-reset requests are wrapped in command objects and queued. A single background thread
 * executes them one at a time, in the order they were queued. Buffering error state and UI
 * property notifications are posted to the dispatcher with a !disposed check.
 * currentRecordingsLock guards CurrentBufferedRecording between the buffering-start handler and
 * the code that compares recordings.
 */
namespace Spark.UserControls
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Timers;
    using System.Windows;
    using System.Windows.Interactivity;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;


    using Topics.Radical.Model;
    using Topics.Radical.Windows.Input;
    using Topics.Radical.Windows.Presentation;
    using Topics.Radical.Validation;


    using Spark.Cameras;
    using Spark.Client.Sdk;
    using Spark.Client.Sdk.Players;
    using Spark.DAL.Properties;
    using Spark.Interop.MediaData;
    using Spark.Localization;
    using Spark.Media;
    using Spark.Sdk;
    using Spark.UserControls.Messaging;
    using Spark.UserControls.Presentation.ComponentModel;
    using Spark.Utils.Extensions;

    using log4net;

    #endregion Usings

    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel
        : AbstractSingleVideoInputDeviceViewModel
    {
        /// <summary>
        /// Makes AnalyticsStreams match the RecordedStreamViewModel entries of
        /// AvailableAnalyticsStreams whose stream has playback privilege. It works from set
        /// differences instead of rebuilding the list, so entries present on both sides stay where
        /// they are. When no stream qualifies, Clear also removes entries of any other type, while
        /// the else branch only touches RecordedStreamViewModel entries.
        /// </summary>
        protected override void SynchronizeAnalyticsStreamsWithAvailableAnalyticsStreams()
        {
            var recordedStreams = AvailableAnalyticsStreams.OfType<RecordedStreamViewModel>()
                              .Where<RecordedStreamViewModel>(vm => vm.RecordedStream.IsPlaybackPrivilegeAcquired)
                              .ToList();

            if (recordedStreams.Count == 0)
            {
                AnalyticsStreams.Clear();
            }
            else
            {
                // Both differences are copied into lists before AnalyticsStreams is changed, so no
                // query enumerates the collection while it is being modified. For example, with
                // AnalyticsStreams {A,B} and qualifying {B,C}, A is removed, C is added and B is
                // left alone.
                var analyticsToRemove = AnalyticsStreams.OfType<RecordedStreamViewModel>().Except(recordedStreams).ToList();
                var analyticsToAdd = recordedStreams.Except(AnalyticsStreams.OfType<RecordedStreamViewModel>()).ToList();

                analyticsToRemove.ForEach(vm => AnalyticsStreams.Remove(vm));
                analyticsToAdd.ForEach(vm => AnalyticsStreams.Add(vm));
            }
        }

        /// <summary>
        /// A null stream is ignored, and so is a stream whose Uid is already in
        /// AvailableAnalyticsStreams, which prevents duplicate view models and duplicate handler
        /// subscriptions. Handlers are attached only when the resolver returns a view model. They
        /// are attached before Initialize and before the view model is published in the collection.
        /// </summary>
        protected virtual void AddRecordedStreamToAvailableAnalyticsStreams(IRecordedStream recordedStream)
        {
            if ((recordedStream != null) && !AvailableAnalyticsStreams.Any(vm => vm.Uid == recordedStream.Uid))
            {

                var vm = viewModelResolver.GetViewModel<RecordedStreamViewModel>();
                if (vm != null)
                {
                    AttachRecordedStreamEventHandlers(recordedStream);
                    AttachAnaliticsStreamsRelatedToRecordedStreamEventHandlers(recordedStream);
                    vm.Initialize(recordedStream, Player);

                    AvailableAnalyticsStreams.Add(vm);
                }
            }
        }

        /// <summary>
        /// Finds the view model by Uid and detaches handlers from the stream it holds, not from the
        /// argument, so the same instance that was subscribed is unsubscribed. The view model is
        /// disposed and true is returned only if Remove succeeds. A null argument or an unknown Uid
        /// returns false.
        /// </summary>
        protected virtual bool RemoveRecordedStreamFromAvailableAnalyticsStreams(IRecordedStream recordedStream)
        {
            if (recordedStream != null)
            {
                var vm = AvailableAnalyticsStreams.OfType<RecordedStreamViewModel>().FirstOrDefault(vm2 => vm2.Uid == recordedStream.Uid);

                if (vm != null)
                {
                    DetachRecordedStreamEventHandlers(vm.RecordedStream);
                    DetachAnaliticsStreamsRelatedToRecordedStreamEventHandlers(vm.RecordedStream);

                    if (AvailableAnalyticsStreams.Remove(vm))
                    {
                        vm.Dispose();
                        return true;
                    }

                }

            }
            return false;
        }

        /// <summary>
        /// Forwards to playbackPlayer only when it is set. When there is no playback player, the
        /// call does nothing.
        /// </summary>
        protected override void ResetPlaybackCriticalPerformances()
        {
            if (playbackPlayer != null)
            {
                playbackPlayer.ResetPlaybackCriticalPerformances();
            }
        }

        /// <summary>
        /// Returns the backing field directly. This getter raises no change notification.
        /// </summary>
        public virtual bool CanSwitchToLiveView
        {
            get
            {
                return canSwitchToLiveView;
            }
        }

        /// <summary>
        /// With no Device the request is only logged as a warning. The buffering properties are
        /// reset in either case.
        /// </summary>
        public void SwitchToLiveView()
        {
            if (Device != null)
                broker.Broadcast(this, new SwitchToLiveRequested(Device.Uid));
            else
                log.Warn("Device arg used to switch to live is null.");
            ResetBufferingProperties();
        }

        #region Private Methods

        /// <summary>
        /// The base subscriptions are made first. The playback-only events are added only when the
        /// player also implements IPlaybackPlayer. This method must stay symmetric with
        /// DetachPlayerEventHandlers so each subscription is removed again.
        /// </summary>
        protected override void AttachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            base.AttachPlayerEventHandlers(player);

            var playbackPlayer = player as IPlaybackPlayer;
            if (playbackPlayer != null)
            {
                playbackPlayer.OnCanPauseChanged += PlaybackPlayer_OnCanPauseChanged;
                playbackPlayer.OnCanResumeChanged += PlaybackPlayer_OnCanResumeChanged;
                playbackPlayer.OnPlaybackCriticalPerformances += PlaybackPlayer_OnPlaybackCriticalPerformances;
            }
        }

        protected override void DetachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            base.DetachPlayerEventHandlers(player);

            var playbackPlayer = player as IPlaybackPlayer;
            if (playbackPlayer != null)
            {
                playbackPlayer.OnCanPauseChanged -= PlaybackPlayer_OnCanPauseChanged;
                playbackPlayer.OnCanResumeChanged -= PlaybackPlayer_OnCanResumeChanged;
                playbackPlayer.OnPlaybackCriticalPerformances -= PlaybackPlayer_OnPlaybackCriticalPerformances;
            }
        }

        /// <summary>
        /// Clears any previous buffering error at Render priority once the player starts. The call
        /// carries the !disposed check so it is skipped after disposal.
        /// </summary>
        protected override void Player_OnStart(object sender, EventArgs e)
        {
            base.Player_OnStart(sender, e);

            dispatcher.SafeAccessAsync(DispatcherPriority.Render, () => { ResetBufferingError(); }, () => !disposed);
        }

        /// <summary>
        /// Every status change re-raises the play, pause and frame-step capability properties,
        /// because each of them depends on player status. The switch then handles the specific
        /// transitions.
        /// </summary>
        protected override void Player_OnStatusChanged(object sender, StatusArgs e)
        {
            base.Player_OnStatusChanged(sender, e);

            dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
                {
                    OnPropertyChanged(() => this.CanPlayPause);
                    OnPropertyChanged(() => this.CanPause);
                    OnPropertyChanged(() => this.CanResume);

                    OnPropertyChanged(() => this.CanGetPreviousFrame);
                    OnPropertyChanged(() => this.CanGetNextFrame);
                }, () => !disposed);

            switch (e.NewStatus)
            {
                case MediaSourceStatus.Paused:
                    // Signals waitForPauseEvent so that anything blocked on it can continue once
                    // the player reports Paused.
                    waitForPauseEvent.Set();
                    break;

                case MediaSourceStatus.StoppedAtEndOfStream:
                    // An end of stream caused by a get-frame command does not reset the auto-play
                    // countdown. Otherwise the buffering countdown is zeroed when buffering is
                    // enabled, followed by the auto-start check, and the plain countdown is zeroed
                    // when it is not.
                    if (!isGetFrameCommand)
                    {
                        if (IsBufferingEnabled)
                        {
                            BufferingPercentageBeforeAutoPlayStarting = 0;

                            CheckAndAutoStartBufferingOnPlaybackReachingBufferedRecordingEnd();
                        }
                        else
                        {
                            PercentageBeforeAutoPlayStarting = 0;
                        }
                    }

                    dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
                        {
                            // The transition from Uninitialized is excluded. Otherwise the flag
                            // follows the direction of play: a PlayScale of 2.0 sets it true,
                            // while -1.0 (reverse) or 0 sets it false.
                            if (e.OldStatus != MediaSourceStatus.Uninitialized)
                            {
                                IsPauseForEndOfStream = PlayScale > 0.0f;
                            }
                        }, () => !disposed);
                    break;

                case MediaSourceStatus.Stopped:

                    break;
            }
        }

        /// <summary>
        /// Acts only when not disposed, the player is in error and scale reduction is enabled in
        /// settings. Only the three memory or buffer-pool error codes trigger a restart at a lower
        /// scale. Any other error code leaves playback stopped.
        /// </summary>
        protected override void Player_OnStop(object sender, EventArgs e)
        {
            base.Player_OnStop(sender, e);

            if (!disposed)
            {
                if (IsPlayerInError)
                {
                    if (Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled)
                    {
                        switch (PlayerErrorCode)
                        {
                            case ReturnCodes.ERROR_BAD_ALLOC:
                            case ReturnCodes.ERROR_OUT_OF_MEMORY:
                            case ReturnCodes.ERROR_NO_AVAILABLE_BUFFERS_ON_THE_POOL:
                                RestartPlaybackWithALowerScaleIfPossible();
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When scale reduction is disabled, the only effect is raising
        /// ArePlaybackPerformancesCritical on the dispatcher. The player is not touched in that
        /// case.
        /// </summary>
        protected virtual void PlaybackPlayer_OnPlaybackCriticalPerformances(object sender, PlaybackCriticalPerformancesArgs e)
        {
            if (Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled)
            {
                // Se lo scale supera lo scale gestito dal server, riavvio il playback con Scale minore se possibile
                RestartPlaybackWithALowerScaleIfPossible();
            }
            else
            {
                dispatcher.SafeAccessAsync(
                   () =>
                   {
                       ArePlaybackPerformancesCritical = true;
                   }, () => !disposed);
            }
        }

        /// <summary>
        /// Only re-raises CanResume on the dispatcher, so bindings receive the notification there
        /// whatever thread the player raised the event on.
        /// </summary>
        protected virtual void PlaybackPlayer_OnCanResumeChanged(object sender, CanExecutePlayerOperationsChangedEventArgs e)
        {
            dispatcher.SafeAccessAsync(
                   () =>
                   {
                       OnPropertyChanged(() => this.CanResume);

                   }, () => !disposed);
        }

        /// <summary>
        /// Only re-raises CanPause on the dispatcher, the same way as the resume handler.
        /// </summary>
        protected virtual void PlaybackPlayer_OnCanPauseChanged(object sender, CanExecutePlayerOperationsChangedEventArgs e)
        {
            dispatcher.SafeAccessAsync(
                   () =>
                   {
                       OnPropertyChanged(() => this.CanPause);

                   }, () => !disposed);
        }

        #endregion Private Methods

        #region Thread That Executes startBuffering, stopBufferedPlaybackAndResetBufferingProperties And waitForStopBuffering Must Have Them Executed In The Same Order Of Invokation

        // Dato che andremo a cambiare lo stato della telecamera con i metodi startBuffering, stopBufferedPlaybackAndResetBufferingProperties, waitForStopBuffering
        // Questi metodi devono essere eseguiti nella get dello stesso ordine di invocazione.

        private Boolean IsBufferingCommandsThreadRunning
        {
            // A thread that has finished counts as not running, so the next
            // StartBufferingCommandsThread call creates a new one.
            get { return bufferingCommandsThread != null && bufferingCommandsThread.IsAlive; }
        }

        /// <summary>
        /// Fresh stop and ready events are created for each new thread, because
        /// StopBufferingCommandsThread disposes them and sets them to null. Nothing is started once
        /// disposed. The thread runs in the background, and its name includes DeviceName so log
        /// lines can be told apart.
        /// </summary>
        private void StartBufferingCommandsThread()
        {
            if (!IsBufferingCommandsThreadRunning && !disposed)
            {
                bufferingCommandsStopEvent = new ManualResetEvent(false);
                bufferingCommandsReadyEvent = new ManualResetEvent(false);

                bufferingCommandsThread = new Thread(() => { bufferingCommandsThreadMain(); });
                bufferingCommandsThread.IsBackground = true;
                bufferingCommandsThread.Name = string.Format("{0}.BufferingCommandsThread", DeviceName);
                bufferingCommandsThread.Start();
            }
        }

        /// <summary>
        /// Pending commands are cleared under the lock before stopping, so they are discarded
        /// rather than executed. Join then blocks until the loop exits. That happens only between
        /// commands, so a command already executing is finished first. For the same reason, this
        /// must not be called from the buffering thread itself, because Join would wait on its own
        /// thread.
        /// </summary>
        private void StopBufferingCommandsThread()
        {
            if (IsBufferingCommandsThreadRunning)
            {
                lock (bufferingCommandsQueueLock)
                {
                    bufferingCommandsQueue.Clear();
                }

                // Signal the thread to stop and wait for it.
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

        /// <summary>
        /// Handle index 0 is stop and index 1 is ready. WaitAny reports the lowest signalled index,
        /// so stop wins when both are set. Each pass takes exactly one command, which makes
        /// execution strictly FIFO and one at a time.
        /// </summary>
        private void bufferingCommandsThreadMain()
        {
            WaitHandle[] handles = { bufferingCommandsStopEvent, bufferingCommandsReadyEvent };

            while (!bufferingCommandsStopEvent.WaitOne(0))
            {
                if (WaitHandle.WaitAny(handles) == 1)
                {
                    IBufferingCommand command = null;

                    lock (bufferingCommandsQueueLock)
                    {
                        if (bufferingCommandsQueue.Count > 0)
                        {
                            command = bufferingCommandsQueue.Dequeue();
                        }

                        // Ready is reset only when the queue is empty, so the loop keeps going
                        // without blocking while commands remain. The reset happens under the same
                        // lock that InsertBufferingCommand enqueues under, and Insert sets the
                        // event after enqueueing. A command added just after the queue empties
                        // therefore still wakes the thread.
                        if (bufferingCommandsQueue.Count == 0)
                        {
                            bufferingCommandsReadyEvent.Reset();
                        }
                    }

                    // A stop that arrives between dequeuing and execution wins, and the dequeued
                    // command is dropped.
                    if (bufferingCommandsStopEvent.WaitOne(0))
                    {
                        // Stop event has been fired and I quit.
                        break;
                    }

                    if (command != null)
                    {
                        // A failing command is logged and the loop moves on, so one error does not
                        // end the thread or block later commands.
                        try
                        {
                            log.DebugFormat("bufferingCommandsThreadMain - Camera {0} - Executing buffering command: {1}...", DeviceName, command.ToString());

                            command.Execute();

                            log.DebugFormat("bufferingCommandsThreadMain - Camera {0} - Executing buffering command: {1} successfully executed.", DeviceName, command.ToString());
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format("bufferingCommandsThreadMain - Camera {0} - Error while executing buffering command: {1}", DeviceName, command.ToString()), ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the worker thread lazily on first use. The ready event is set after the lock is
        /// released, once the command is already visible in the queue.
        /// </summary>
        private void InsertBufferingCommand(IBufferingCommand command)
        {
            if (!IsBufferingCommandsThreadRunning)
            {
                StartBufferingCommandsThread();
            }

            lock (bufferingCommandsQueueLock)
            {
                // Aborting the current comand
                if ((command is StopBufferingStopBufferedPlaybackAndResetBufferingPropertiesCommand) ||
                    (command is AbortAndStartBufferingCommand))
                {
                    // Clear previuos commands queue.
                    bufferingCommandsQueue.Clear();
                }

                bufferingCommandsQueue.Enqueue(command);
            }
            bufferingCommandsReadyEvent.Set();
        }

        #endregion

        #region Command / Behaviour: StartBuffering (internally saves recInfos.RecordingID, recInfos.StartTime, recInfos.StopTime: in userSelectedRec*)
        /// <summary>
        /// Buffering can start only when it is enabled and bufferedCamera is set.
        /// </summary>
        public Boolean CanStartBuffering
        {
            get
            {
                return IsBufferingEnabled && bufferedCamera != null;
            }
        }

        /// <summary>
        /// Only queues the request. A null recordingVm is logged and nothing is queued. The real
        /// work happens later, when the buffering thread executes the command.
        /// </summary>
        public virtual void StartBuffering(RecordingTimeRange recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            if (recordingVm == null)
            {
                log.ErrorFormat("StartBuffering - cannot insert start buffering command because recordingVm parameter is null.");
                return;
            }

            var command = new StartBufferingCommand(this) { RecordingTimeRange = recordingVm, StartTime = startTime, StopTime = stopTime };

            InsertBufferingCommand(command);

        }

        /// <summary>
        /// Same as the overload above, but it carries an encoder id instead of a recording range.
        /// There is no null check because Guid is a value type.
        /// </summary>
        public void StartBuffering(Guid encoderUid, DateTime startTime, DateTime? stopTime = null)
        {
            var command = new StartBufferingCommand(this) { EncoderUid = encoderUid, StartTime = startTime, StopTime = stopTime };

            InsertBufferingCommand(command);
        }

        /// <summary>
        /// Queues two commands in order. The stop-and-reset command clears anything pending, and
        /// the start that follows runs only after it has finished on the buffering thread.
        /// </summary>
        public virtual void StopBufferingStopBufferingPlaybackAndStartBuffering(RecordingTimeRange recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            StopBufferingStopBufferedPlaybackAndResetBufferingProperties();
            StartBuffering(recordingVm, startTime, stopTime);
        }

        public void StopBufferingStopBufferingPlaybackAndStartBuffering(Guid encoderUId, DateTime startTime, DateTime? stopTime = null)
        {
            StopBufferingStopBufferedPlaybackAndResetBufferingProperties();
            StartBuffering(encoderUId, startTime, stopTime);
        }

        /// <summary>
        /// Unlike the stop-and-reset variant, the queued wait-for-stop command does not clear
        /// pending commands, so anything already queued runs before it.
        /// </summary>
        public virtual void StopAndStartBuffering(RecordingTimeRange recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            WaitForStopBuffering();
            StartBuffering(recordingVm, startTime, stopTime);
        }

        public void StopAndStartBuffering(Guid encoderUid, DateTime startTime, DateTime? stopTime = null)
        {
            WaitForStopBuffering();
            StartBuffering(encoderUid, startTime, stopTime);
        }


        /// <summary>
        /// Switches the playback source to the buffered camera before building download parameters.
        /// A null parameter set means creation already failed and was logged, so nothing more is
        /// done. Non-UTC times are converted with ToUtcFromSpecifiedTimeZone using TimeZoneInfo,
        /// and a missing stop time falls back to recordingVm.StopTimeUTC.
        /// </summary>
        public virtual void InternalStartBuffering(RecordingTimeRange recordingVm, DateTime startTime, DateTime? stopTime = null)
        {
            try
            {
                // A null recording is thrown here so the outer catch handles it: it logs with "NA"
                // for both names and reports the error instead of letting the exception escape.
                if (recordingVm == null) {
                    throw new ArgumentNullException("recordingVm");
                }

                // Passage from recorded stream to buffering stream will reset buffering performances for camera
                SwitchPlaybackSourceToBufferedCamera();

                var downloadParameters = CreateBufferingDownloadParameters();
                if (downloadParameters != null)
                {
                    try
                    {
                        CurrentBufferedDownloadParameters = downloadParameters;

                        CurrentCameraBufferingRecording = recordingVm;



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
                        if (!stopTime.HasValue)
                        {
                            stopTime = recordingVm.StopTimeUTC;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Both catch blocks undo the start the same way. They clear
                        // startBufferingAlreadySent, set IsBuffering false on the calling thread,
                        // then raise the notification and set ERROR_UNKNOWN with the exception
                        // message on the dispatcher.
                        startBufferingAlreadySent = false;
                        log.Error(string.Format(Strings.ErrorWhileStartingBuffering, DeviceName, selectedRecordedStream?.Name, "NA"), ex);

                        IsBuffering = false;

                        dispatcher.SafeAccessAsync(
                            () =>
                            {
                                OnPropertyChanged(() => this.IsBuffering);
                                SetBufferingError(ReturnCodes.ERROR_UNKNOWN, ex.Message);

                            }, () => !disposed);
                    }
                }
            }
            catch (Exception ex)
            {
                startBufferingAlreadySent = false;
                if (recordingVm != null)
                {
                    log.Error(string.Format(Strings.ErrorWhileStartingBuffering, DeviceName, selectedRecordedStream?.Name, recordingVm.Id), ex);
                }
                else
                {
                    log.Error(string.Format(Strings.ErrorWhileStartingBuffering, DeviceName, "NA", "NA"), ex);
                }

                IsBuffering = false;

                dispatcher.SafeAccessAsync(
                    () =>
                    {
                        OnPropertyChanged(() => this.IsBuffering);
                        SetBufferingError(ReturnCodes.ERROR_UNKNOWN, ex.Message);

                    }, () => !disposed);
            }
        }

        public void InternalStartBuffering(Guid encoderUid, DateTime startTime, DateTime? stopTime = null)
        {
            // The recording is looked up from startTime alone. If FindCameraRecordingViewModel
            // returns null, the overload above reports that as a buffering error.
            InternalStartBuffering(FindCameraRecordingViewModel(startTime), startTime, stopTime);
        }


        #endregion Command / Behaviour: StartBuffering (internally saves recInfos.RecordingID, recInfos.StartTime, recInfos.StopTime: in userSelectedRec*)

        #region Command / Behaviour: StopBuffering

        /// <summary>
        /// Stopping is also allowed while startBufferingAlreadySent is true, and the start error
        /// paths reset that flag.
        /// </summary>
        public virtual Boolean CanStopBuffering
        {
            get
            {
                return CanInternalStopBuffering || startBufferingAlreadySent;
            }
        }

        /// <summary>
        /// A plain stop is appended behind pending commands. It does not clear the queue, unlike
        /// stop-and-reset.
        /// </summary>
        public virtual void StopBuffering()
        {
            var command = new StopBufferingCommand(this);

            InsertBufferingCommand(command);
        }

        public virtual Boolean CanInternalStopBuffering
        {
            get
            {
                return IsBufferingEnabled && this.IsBuffering;
            }
        }

        /// <summary>
        /// A no-op in this class, so it does nothing unless a derived class overrides it.
        /// </summary>
        public virtual void InternalStopBuffering()
        {
        }

        /// <summary>
        /// Only queues the wait. The waiting itself happens on the buffering thread, so the caller
        /// returns at once.
        /// </summary>
        public virtual void WaitForStopBuffering()
        {
            var command = new WaitForStopBufferingCommand(this);

            InsertBufferingCommand(command);
        }

        /// <summary>
        /// A no-op hook here. It is called by the stop-and-reset sequence only while
        /// CanInternalStopBuffering is true.
        /// </summary>
        protected virtual void InternalWaitForStopBuffering()
        {
        }
        #endregion Command / Behaviour: StopBuffering

        #region Command / Behaviour: ContinueBuffering
        /// <summary>
        /// Always true, so ContinueBuffering is always allowed.
        /// </summary>
        public Boolean CanContinueBuffering
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only dismisses the tile warning and clears the critical-performance flag. Buffering
        /// itself is not changed.
        /// </summary>
        public void ContinueBuffering()
        {
            IsOpenPopupTileWarning = false;
            AreBufferingPerformancesCritical = false;
        }
        #endregion Command / Behaviour: ContinueBuffering

        #region Command / Behaviour: StopBufferedPlaybackAndResetBufferingProperties

        public Boolean CanStopBufferingStopBufferedPlaybackAndResetBufferingProperties
        {
            get
            {
                return CanStopBuffering;
            }
        }

        /// <summary>
        /// The optional action and the dispatcher-thread choice are passed on to the command.
        /// Queueing this command discards all pending buffering commands.
        /// </summary>
        public void StopBufferingStopBufferedPlaybackAndResetBufferingProperties(Action afterCommandAction = null, Boolean executeActionOnDispatcherThread = false)
        {
            var command = new StopBufferingStopBufferedPlaybackAndResetBufferingPropertiesCommand(this, afterCommandAction, executeActionOnDispatcherThread);

            InsertBufferingCommand(command);
        }

        /// <summary>
        /// Playback is stopped and waited for first, then buffering is waited for if it is active,
        /// and finally the properties are reset. IsBufferingAborting is set true for the whole
        /// sequence and cleared in finally, even when a step throws. An exception is logged rather
        /// than rethrown.
        /// </summary>
        private void InternalStopBufferingStopBufferedPlaybackAndResetBufferingProperties()
        {
            try
            {
                IsBufferingAborting = true;

                if (CanStop)
                {
                    WaitForStop();
                }

                if (CanInternalStopBuffering)
                {
                    log.DebugFormat("CanStopBuffering = true for camera {0}.", DeviceName);
                    InternalWaitForStopBuffering();
                }
                else
                {
                    log.DebugFormat("CanStopBuffering = false for camera {0}.", DeviceName);
                }

                ResetBufferingProperties();
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.ErrorWhileAbortingBuffering, DeviceName, SelectedStream?.Name, "unknown"), ex);
            }
            finally
            {
                IsBufferingAborting = false;
            }
        }

        #endregion Command / Behaviour: StopBufferedPlaybackAndResetBufferingProperties

        /// <summary>
        /// Sets isResetBufferedRecordingCurrentTimeProperties, which archiveCamera_OnBufferingStart
        /// clears again when a new buffering session begins.
        /// </summary>
        protected void ResetBufferedRecordingCurrentTimeProperties()
        {
            isResetBufferedRecordingCurrentTimeProperties = true;

            IsLocallyDownloadedInCurrentTime = false;
        }

        /// <summary>
        /// The comparison runs under the read lock, which pairs with the write lock in
        /// archiveCamera_OnBufferingStart, and the result is published on the dispatcher. The
        /// result is false unless buffering is active, both recordings are set and
        /// IsTheSameRecording matches.
        /// </summary>
        protected void EvaluateIsPlayingRecordingTheBufferingRecording()
        {
            Boolean isPlayingRecordingTheBufferingRecording = false;
            currentRecordingsLock.EnterReadLock();
            try {
                    if (this.IsBuffering && CurrentRecording != null && CurrentBufferedRecording != null)
                    {
                        isPlayingRecordingTheBufferingRecording = CurrentRecording.IsTheSameRecording(CurrentBufferedRecording);
                    }
            } finally {
                currentRecordingsLock.ExitReadLock();
            }

            dispatcher.SafeAccessAsync(
                () =>
                {
                    IsPlayingRecordingTheBufferingRecording = isPlayingRecordingTheBufferingRecording;

                }, () => !disposed);
        }

        /// <summary>
        /// A zero or positive PlayScale returns true without asking. A negative scale (reverse
        /// play) asks the user through the broker. Result is read right after Dispatch, so it must
        /// already be filled in when Dispatch returns. For example, -2.0 followed by Yes sets the
        /// scale to 1.0 and returns true, while No returns false.
        /// </summary>
        protected virtual Boolean CanStartBufferingBasedOnActualPlayScale()
        {
            Boolean canStartBuffering = true;
            if (PlayScale < 0.0f)
            {
                var vm = new ShowMetroMessageBoxInsideWindow(Strings.ChangePlaybackScaleToPositiveToStartBuffering, Strings.Question,
                    MessageBoxButton.YesNo, MessageBoxImage.Question);

                broker.Dispatch(this, vm);

                if (vm.Result == MessageBoxResult.Yes)
                {
                    PlayScale = 1.0f;
                    IsPauseForEndOfStream = true;
                }
                else
                {
                    canStartBuffering = false;
                }
            }

            return canStartBuffering;
        }

        #region Buffering Download Handling

        /// <summary>
        /// Builds MP4/H.264 parameters for BufferingDownloadPath with the configured minimum free
        /// disk space and a single video encoder. Any exception is logged and null is returned,
        /// which InternalStartBuffering treats as "do not start".
        /// </summary>
        protected virtual DownloadParameters CreateBufferingDownloadParameters()
        {
            try
            {
                // Download all stream ( Audio/Video), MP4 format
                var downloadParameters = downloadParametersFactory.Create(FormatsType.FT_MP4, VideoCodecIds.VCI_H264);

                downloadParameters.FormatParameters.Filename = BufferingDownloadPath;
                downloadParameters.FormatParameters.MinFreeBytesToLeaveOnDisk = parameters.BufferingMinFreeBytesToLeaveOnDisk;

                downloadParameters.VideoEncoderParameters.VideoEncodersNumber = 1;

                return downloadParameters;
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.ErrorWhileCreatingBufferingDownloadParameters, DeviceName, SelectedStream?.Name), ex);
            }

            return null;
        }

        #endregion

        #region Playback vs. Buffering Cameras Handling
        private IDevice CreateBufferedCamera()
        {
            return null;
        }
        #endregion Playback vs. Buffering Cameras Handling


        #region Playback/Buffering Camera Actions

        /// <summary>
        /// Assigns only when the value differs, so the property setter runs only on a real change.
        /// </summary>
        protected virtual void SwitchPlaybackSourceToArchiveCamera()
        {
            if (IsBufferedCameraThePlaybackSource)
            {
                IsBufferedCameraThePlaybackSource = false;
            }
        }

        /// <summary>
        /// Assigns only when the value differs, so the property setter runs only on a real change.
        /// </summary>
        protected virtual void SwitchPlaybackSourceToBufferedCamera()
        {
            if (!IsBufferedCameraThePlaybackSource)
            {
                IsBufferedCameraThePlaybackSource = true;
            }
        }

        protected virtual void AttachDownloadEventHandlersToArchiveCamera()
        {
        }

        protected virtual void DetachDownloadEventHandlersFromArchiveCamera()
        {
        }

        #endregion

        /// <summary>
        /// IsBuffering is cleared at once on the calling thread. The remaining resets run on the
        /// dispatcher at Render priority. The IsBuffering notification is raised there explicitly,
        /// after the current-time reset, the pause-for-end-of-stream flag based on scale, and the
        /// error and critical-flag resets.
        /// </summary>
        protected void ResetBufferingProperties()
        {
            IsBuffering = false;

            dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                () =>
                {
                    ResetBufferedRecordingCurrentTimeProperties();

                    IsPauseForEndOfStream = PlayScale > 0.0f;

                    ResetBufferingError();
                    AreBufferingPerformancesCritical = false;

                    OnPropertyChanged(() => this.IsBuffering);

                }, () => !disposed);
        }

        /// <summary>
        /// Does nothing after disposal. Otherwise it clears the recordings and then notifies
        /// BufferedRecordings on the dispatcher.
        /// </summary>
        private void ClearAllBufferedRecordings()
        {
            if (disposed) return;

            ClearBufferedRecordings();

            dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                () => this.OnPropertyChanged(() => this.BufferedRecordings), () => !disposed);
        }

        /// <summary>
        /// A success code simply clears the error. Otherwise the raw message and code are stored
        /// first, because the localized message is built from both, and IsBufferingInError is set
        /// last. For example, the start paths pass ERROR_UNKNOWN with the exception text.
        /// </summary>
        protected virtual void SetBufferingError(uint errorCode, string errorUnlocalizedMessage = "")
        {
            if (ReturnCodes.Succeded(errorCode))
            {
                ResetBufferingError();
            }
            else
            {
                BufferingErrorUnlocalizedMessage = errorUnlocalizedMessage;
                BufferingErrorCode = errorCode;
                BufferingErrorMessage = StringsResource.GetErrorMessage(BufferingErrorCode, BufferingErrorUnlocalizedMessage);
                IsBufferingInError = true;
            }
        }

        /// <summary>
        /// Restores the no-error state: the flag is false, both messages are empty and the code is
        /// 0.
        /// </summary>
        protected virtual void ResetBufferingError()
        {
            IsBufferingInError = false;
            BufferingErrorUnlocalizedMessage = string.Empty;
            BufferingErrorCode = 0;
            BufferingErrorMessage = string.Empty;
        }

        /// <summary>
        /// Starts a new buffering session from a clean state. Per-session flags and the last
        /// statistics are cleared. CurrentBufferedRecording is cleared under the write lock so a
        /// concurrent comparison never sees it mid-change. The UI-facing error and flag resets,
        /// plus the CanStopBuffering and CanContinueBuffering notifications, run on the dispatcher.
        /// </summary>
        protected virtual void archiveCamera_OnBufferingStart(object sender, EventArgs e)
        {
            if (disposed)
                return;

            isResetBufferedRecordingCurrentTimeProperties = false;
            isResumingBufferingOfAnOlderBufferedRecording = false;
            lastBufferingStatisticsArgs = null;
            isBufferingStreamsJoined = false;

            currentRecordingsLock.EnterWriteLock();
            try {
                CurrentBufferedRecording = null;
            } finally {
                currentRecordingsLock.ExitWriteLock();
            }

            dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                () =>
                {
                    ResetPlayerError();
                    ResetBufferingError();
                    AreBufferingPerformancesCritical = false;
                    IsBufferingAutoStartFreezedBecauseOfAnExportProcess = false;

                    OnPropertyChanged(() => this.CanStopBuffering);
                    OnPropertyChanged(() => this.CanContinueBuffering);

                }, () => !disposed);
        }

        /// <summary>
        /// Keeps only the latest statistics. The buffering-start handler sets this back to null so
        /// figures from an earlier session are not reused.
        /// </summary>
        protected virtual void archiveCamera_OnBufferingStatisticsUpdated(object sender, DownloadStatisticsArgs e)
        {
            lastBufferingStatisticsArgs = e;
        }
    }
}
