/*
 * Implements the recordings side of single-device playback: frame-by-frame stepping, jumping
 * between alarms, finding the recording range that covers a timestamp, and handing recordings
 * queries to a background thread. The frame commands clear the end-of-stream pause through the
 * dispatcher and then call the playback player; any exception is logged rather than rethrown.
 * Alarm lookups try the local alarmsTimes collection first and fall back to an asynchronous call
 * to the event manager module. GetRecordingsAndAlarms starts the query thread if needed, replaces
 * whatever is waiting in recordingsQueryQueue under recordingsQueryQueueLock, and then sets
 * recordingsQueryReadyEvent. StopRecordingsQueryThread signals the stop event, can join the
 * thread, and then resets both events and empties the queue.
 */
namespace Spark.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Spark.Client.Sdk;
    using Spark.Client.Sdk.Players;
    using Spark.Localization;
    using Spark.UserControls.Presentation.ComponentModel;
    using Spark.Utils.Extensions;

    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel
        : AbstractSingleVideoInputDeviceViewModel
    {
        #region Methods

        /// <summary>
        /// Runs on a thread-pool thread and moves PlayScale one index in PlayScaleValues. It keeps
        /// the same playback direction if it can; otherwise it stops playback and reports the
        /// critical-performance error through the dispatcher.
        /// </summary>
        protected virtual void RestartPlaybackWithALowerScaleIfPossible()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                int currentScaleIndex = Array.IndexOf(this.PlayScaleValues, this.PlayScale);
                // The step direction follows the sign of the scale. A positive scale steps to the
                // lower index, and a zero or negative scale steps to the higher one. If the values
                // run from most negative to most positive, both directions move toward zero.
                int newScaleIndex = this.PlayScale > 0 ? currentScaleIndex - 1 : currentScaleIndex + 1;

                // A positive product means both scales have the same sign, so the direction is
                // kept. For example, with values {-2, -1, 1, 2}, a scale of 2 steps to 1 (product
                // 2) and playback restarts. A scale of 1 steps to -1 (product -1) and playback
                // stops. A scale of 0 always gives a product of 0, so it takes the stop branch.
                if (this.PlayScaleValues[currentScaleIndex] * this.PlayScaleValues[newScaleIndex] > 0)
                {
                    // Property changes and the restart are marshalled to the dispatcher, guarded
                    // by the not-disposed predicate.
                    this.dispatcher.SafeAccessAsync(() =>
                    {
                        this.PlayScale = this.PlayScaleValues[newScaleIndex];
                        this.Playback(this.PlayScale);
                        // The critical-performance state is reset only after playback has
                        // restarted at the new scale.
                        this.ResetPlaybackCriticalPerformances();
                    },
                    () => !this.disposed);
                }
                else
                {
                    // Stop is called on the thread-pool thread before the error text is set on the
                    // dispatcher.
                    this.Stop();

                    this.dispatcher.SafeAccessAsync(() =>
                    {
                        string message = Strings.PlaybackStopForCriticalPerformances;

                        // In a 32-bit process, the extra streams-performance warning is appended
                        // on a second line.
                        if (!Environment.Is64BitProcess)
                        {
                            this.PlayerErrorMessage = string.Format("{0}\n{1}", message, Strings.X86StreamsPerformancesWarningMessage);
                        }
                        else
                        {
                            this.PlayerErrorMessage = message;
                        }

                        this.IsPlayerInError = true;
                    }, () => !this.disposed);
                }
            });
        }

        /// <summary>
        /// Preleva un singolo frame arrivato dallo storico
        /// </summary>
        /// <param name="timestamp">
        /// The time Stamp.
        /// </param>
        protected virtual void GetFrame(DateTime timestamp)
        {
            // Does nothing when no playback player exists. Local and Unspecified timestamps are
            // both converted using this view model's TimeZoneInfo.
            if (this.playbackPlayer != null)
            {
                if (timestamp.Kind != DateTimeKind.Utc)
                {
                    timestamp = timestamp.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
                }

                try
                {
                    // The flag is set before the request. isNextPreviousFrameCommand is left as it
                    // is, whereas the step commands below clear isGetFrameCommand.
                    this.isGetFrameCommand = true;
                    // The end-of-stream pause is cleared before asking for the frame, so a stream
                    // that had paused at its end can show the requested frame.
                    this.dispatcher.SafeAccess(
                        () => this.IsPauseForEndOfStream = false,
                        () => !this.disposed);
                    this.playbackPlayer.GetFrame(timestamp);
                }
                catch (Exception exc)
                {
                    // The failure is only logged. isGetFrameCommand stays true and
                    // IsPauseForEndOfStream stays false.
                    log.Error("GetFrame command " + 
                        Strings.ErrorForCamera + this.DeviceName + ". " + Strings.Details + exc.Message,
                        exc);
                }
            }
        }

        /// <summary>
        /// Riceve il frame precedente
        /// </summary>
        public virtual Boolean CanGetPreviousFrame
        {
            get
            {
                // Se il buffering è abilitato non è possibile muoversi step per step nelle registrazioni
                if (this.IsBufferingEnabled)
                {
                    return false;
                }
                else
                {
                    // The strict comparison means that exactly at ArchiveBeginTimeUTC no earlier
                    // frame is offered. Stepping also requires a paused player and an available
                    // recording.
                    return this.IsRecordingAvailable && this.IsPaused && this.CurrentTimeUTC > this.ArchiveBeginTimeUTC;
                }
            }
        }

        /// <summary>
        /// Prende il frame precedente
        /// </summary>
        public virtual void GetPreviousFrame()
        {
            // Both flags are updated before the null check, so they change even when no player
            // exists.
            this.isGetFrameCommand = false;
            this.isNextPreviousFrameCommand = true;
            
            if (this.playbackPlayer != null)
            {
                try
                {
                    // As in GetFrame, the end-of-stream pause is cleared before the player is
                    // asked to step back. Errors are logged and swallowed.
                    this.dispatcher.SafeAccess(
                        () => this.IsPauseForEndOfStream = false,
                        () => !this.disposed);
                    this.playbackPlayer.GetPreviousFrame();
                }
                catch (Exception exc)
                {
                    log.Error("GetPreviousFrame command " + 
                        Strings.ErrorForCamera + this.DeviceName + ". " + Strings.Details + exc.Message, 
                        exc);
                }
            }
        }

        /// <summary>
        /// Riceve il frame successivo
        /// </summary>
        public virtual Boolean CanGetNextFrame
        {
            get
            {
                // Se il buffering è abilitato non è possibile muoversi step per step nelle registrazioni
                if (this.IsBufferingEnabled)
                {
                    return false;
                }
                else
                {
                    // This mirrors CanGetPreviousFrame. Exactly at ArchiveEndTimeUTC, no further
                    // frame is offered.
                    return this.IsRecordingAvailable && this.IsPaused && this.CurrentTimeUTC < this.ArchiveEndTimeUTC;
                }
            }
        }

        /// <summary>
        /// Prende il frame successivo
        /// </summary>
        public virtual void GetNextFrame()
        {
            // Flags are set as in GetPreviousFrame, marking the next frame event as a step command
            // rather than a single GetFrame request.
            this.isGetFrameCommand = false;
            this.isNextPreviousFrameCommand = true;

            if (this.playbackPlayer != null)
            {
                try
                {
                    this.dispatcher.SafeAccess(
                        () => this.IsPauseForEndOfStream = false,
                        () => !this.disposed);
                    this.playbackPlayer.GetNextFrame();
                }
                catch (Exception exc)
                {
                    log.Error("GetNextFrame command " + 
                        Strings.ErrorForCamera + this.DeviceName + ". " + Strings.Details + exc.Message, 
                        exc);
                }
            }
        }

        /// <summary>
        /// CanMoveToPreviousAlarm
        /// </summary>
        public virtual Boolean CanMoveToPreviousAlarm
        {
            get
            {
                // Depends only on PreviousAlarm having been filled in. It does not look anything
                // up.
                return this.PreviousAlarm != null;
            }
        }

        /// <summary>
        /// MoveToPreviousAlarm
        /// </summary>
        /// <param name="onTerminated"></param>
        public virtual void MoveToPreviousAlarm(Action<IAlarm> onTerminated)
        {
            if (this.PreviousAlarm != null)
            {
                // PreviousAlarm is read once into a local, so the move and the callback use the
                // same alarm even if the property changes in between.
                var previousAlarm = this.PreviousAlarm;
                // No completion callback is passed to MoveCurrentTimeTo. onTerminated runs as soon
                // as that call returns.
                this.MoveCurrentTimeTo(previousAlarm.SignaledTime, null);
                onTerminated?.Invoke(previousAlarm);
            }
        }

        /// <summary>
        /// Recupera l'allarme precedente a currentTime
        /// </summary>
        public virtual void GetPreviousAlarm(DateTime currentTimeUTC, Action<IAlarm> onTerminated)
        {
            // Takes the last entry whose key is strictly earlier than the given time. This is the
            // closest earlier alarm when alarmsTimes is ordered by key. For example, with keys
            // 10:00, 10:05 and 10:10 and a time of 10:07, the 10:05 alarm is chosen. With no
            // match, the default pair gives a null Value.
            var previousAlarm = alarmsTimes.Where(it => it.Key < currentTimeUTC).LastOrDefault().Value;

            if (previousAlarm == null)
            {
                // Falls back to asking the server for the nearest earlier alarm (false selects the
                // backward direction). The callback runs on a task continuation, not on the
                // dispatcher. If EventManagerModule is null, onTerminated is never called.
                EventManagerModule?.GetNearbyAlarmForResource(false, currentTimeUTC, this.Device.Uid, GetFilteredAlarms())
                    .ContinueWith(response => onTerminated?.Invoke(response.Result.Alarm));
            }
            else
            {
                onTerminated?.Invoke(previousAlarm);
            }
        }

        /// <summary>
        /// CanMoveToNextAlarm
        /// </summary>
        public virtual Boolean CanMoveToNextAlarm
        {
            get
            {
                // As with the previous-alarm check, this only tests whether NextAlarm is set.
                return this.NextAlarm != null;
            }
        }

        /// <summary>
        /// MoveToNextAlarm
        /// </summary>
        /// <param name="onTerminated"></param>
        public virtual void MoveToNextAlarm(Action<IAlarm> onTerminated)
        {
            if (this.NextAlarm != null)
            {
                // Captured once for the same reason as in MoveToPreviousAlarm.
                var nextAlarm = this.NextAlarm;
                this.MoveCurrentTimeTo(nextAlarm.SignaledTime, null);
                onTerminated?.Invoke(nextAlarm);
            }
        }

        /// <summary>
        /// Recupera l'allarme successivo a currentTime
        /// </summary>
        public virtual void GetNextAlarm(DateTime currentTimeUTC, Action<IAlarm> onTerminated)
        {
            // Takes the first key strictly after the time. At 10:07 with keys 10:00, 10:05 and
            // 10:10, this gives 10:10. A key equal to the time is skipped here, as it is in
            // GetPreviousAlarm.
            var nextAlarm = alarmsTimes.Where(it => it.Key > currentTimeUTC).FirstOrDefault().Value;

            if (nextAlarm == null)
            {
                // true asks for the nearest later alarm. Unlike GetPreviousAlarm, onTerminated is
                // invoked directly, so callers must pass a non-null callback.
                EventManagerModule?.GetNearbyAlarmForResource(true, currentTimeUTC, this.Device.Uid, GetFilteredAlarms())
                                    .ContinueWith(response => onTerminated((response.Result).Alarm));
            }
            else
            {
                onTerminated(nextAlarm);
            }
        }

        /// <summary>
        /// Gets recordings and alarms asynchronously.
        /// </summary>
        protected virtual void GetRecordingsAndAlarms(RecordingsQueryType queryType, DateTime? startTime = null, DateTime? stopTime = null, Boolean deleteThumnails = true)
        {
            // Runs when the Alarms bit is set, whether alone or combined, for example in
            // RecordingsAndAlarms or AllRecordingsAndAlarms.
            if ((queryType & RecordingsQueryType.Alarms) == RecordingsQueryType.Alarms)
            {
                this.StartAlarmPrevNextSearchingThread();
                this.UpdateAlarmsHistoryList(startTime, stopTime);
            }

            // Any value other than exactly Alarms queues a recordings query, including
            // combinations that also contain Alarms.
            if (queryType != RecordingsQueryType.Alarms)
            {
                // invia la richiesta di recupero delle info sulle registrazioni al thread di query
                // effettuando un refining dei parametri rispetto alla richiesta attualmente in corso.
                // Per fare questo :
                // 1. Preleva gli ultimi parametri di recupero in esecuzione
                // 2. Se startTime e stopTime non corrispondono ed il tipo di query non cambia continua altrimenti termina
                // 3. Se non c'è pià una query di recupero in corso la fa partire
                // 4. Prende il lock sulla queue di query e la svuota enqueuando la nuova richiesta
                // 5. Signal dell'evento in quanto sono presenti parametri nella queue di query

                // Se non è stato selezionato nessun encoder, non faccio la richiesta di query anche perchè la non viene
                // restituita se non c'è un encoder attivo
                if (!this.IsSelectedRecordedStreamNodeConnected || this.IsSelectedRecordedStreamExpired)
                {
                    return;
                }

                // While the download is running, a request with the same times and type as the
                // current queryParameters is dropped. The comparison uses the times as passed in,
                // before the UTC conversion below.
                if (this.isDownloadingThreadRunning 
                    && queryParameters.StartTime == startTime 
                    && queryParameters.StopTime == stopTime
                    && queryParameters.QueryType == queryType)
                {
                    log.DebugFormat("GetRecordings not runned because StartTime parameter and StopTime parameter are equal to the previous");
                    return;
                }

                // Both bounds are normalised to UTC when present. A null bound stays null in the
                // queued parameters.
                if (startTime.HasValue && startTime.Value.Kind != DateTimeKind.Utc) 
                {
                    startTime = startTime.Value.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
                }
                if (stopTime.HasValue && stopTime.Value.Kind != DateTimeKind.Utc)
                {
                    stopTime = stopTime.Value.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
                }

                var queryParam = new RecordingQueryParameters() { 
                    QueryType = queryType, 
                    StartTime = startTime, 
                    StopTime = stopTime, 
                    DeleteThumbnailsList = deleteThumnails
                };

                // The thread is started before the request is enqueued. Start resets the ready
                // event, so starting afterwards would discard the signal set below.
                if (!this.IsRecordingsQueryThreadRunning)
                {
                    this.StartRecordingsQueryThread();
                }

                lock (this.recordingsQueryQueueLock)
                {
                    // Clearing before enqueueing keeps at most one pending request. An older
                    // request the thread has not taken yet is replaced by the newest one.
                    this.recordingsQueryQueue.Clear();
                    this.recordingsQueryQueue.Enqueue(queryParam);
                }
                // The event is set after the lock is released, which wakes the query thread to
                // take the request.
                this.recordingsQueryReadyEvent.Set();
            }
        }

        protected virtual Boolean IsCameraRecordingViewModelPresent(DateTime timestamp)
        {
            // True only when a camera recording range covers the timestamp. Lookup errors count as
            // not present.
            var viewModel = this.FindCameraRecordingViewModel(timestamp);
            return viewModel != null;
        }

        protected virtual RecordingTimeRange FindCameraRecordingViewModel(DateTime timestamp)
        {
            try
            {
                // A null CameraRecordings list, or any exception thrown during the search, results
                // in null.
                if (this.CameraRecordings != null)
                {
                    return this.FindCameraRecordingViewModel(this.CameraRecordings, timestamp);
                }
            }
            catch (Exception)
            {
                //Do nothing. Because no yet initialized. System.ArgumentNullException
            }

            return null;
        }

        protected virtual RecordingTimeRange FindBufferedRecordingViewModel(DateTime timestamp)
        {
            try
            {
                // Same pattern as the camera lookup, using the buffered list.
                if (this.BufferedRecordings != null)
                {
                    return this.FindBufferedRecordingViewModel(this.BufferedRecordings, timestamp);
                }
            }
            catch (Exception)
            {
                //Do nothing. Because no yet initialized. System.ArgumentNullException
            }

            return null;
        }

        protected virtual RecordingTimeRange FindCameraRecordingViewModel(IEnumerable<RecordingTimeRange> recordings, DateTime timestamp)
        {
            // An empty sequence returns null before any time-zone conversion. Otherwise, the first
            // range in list order that contains the time is returned, not necessarily the
            // latest-starting one.
            if (recordings.Any())
            {
                if (timestamp.Kind != DateTimeKind.Utc)
                {
                    timestamp = timestamp.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
                }

                return recordings.FirstOrDefault(rec => rec.IsDateTimeInRange(timestamp));
            }

            return null;
        }

        protected virtual BufferedRecordingTimeRange FindBufferedRecordingViewModel(IEnumerable<BufferedRecordingTimeRange> recordings, DateTime timestamp)
        {
            // This is the buffered counterpart of the lookup above, with the same empty-sequence
            // and UTC-conversion rules.
            if (recordings.Any())
            {
                if (timestamp.Kind != DateTimeKind.Utc)
                {
                    timestamp = timestamp.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
                }

                return recordings.FirstOrDefault(rec => rec.IsDateTimeInRange(timestamp));
            }

            return null;
        }

        protected virtual RecordingTimeRange FindRecordingViewModel(DateTime timestamp)
        {
            // Lo cerco prima nel buffer
            RecordingTimeRange recordingViewModel = null;

            // When buffering is enabled, the buffer is checked first and the archive is only used
            // if nothing in the buffer matches. When buffering is disabled, only the archive is
            // searched.
            if (this.IsBufferingEnabled)
            {
                recordingViewModel = this.FindBufferedRecordingViewModel(timestamp);
            }

            // Se non lo trovo nel buffer lo cerco nello storico
            if (recordingViewModel == null)
            {
                recordingViewModel = this.FindCameraRecordingViewModel(timestamp);
            }

            return recordingViewModel;
        }

        /// <summary>
        /// GetSelectedEncoderRecordingInCurrentUtcTime
        /// </summary>
        /// <param name="timestampUtc"></param>
        /// <returns></returns>
        protected virtual RecordingTimeRange GetSelectedEncoderRecordingInCurrentUtcTime(DateTime timestampUtc)
        {
            // Expects a UTC time and does no conversion. The buffered list is checked first and
            // the camera list second, and null lists are skipped.
            RecordingTimeRange recordingViewModel = null;

            // Se il buffering è abilitato
            if (this.IsBufferingEnabled && this.BufferedRecordings != null)
            {
                // leggo prima dalla lista delle registrazioni del buffer
                recordingViewModel = this.BufferedRecordings.FirstOrDefault(rec => rec.IsDateTimeInRange(timestampUtc));
            }

            // Dallo storico (o dalla lista principale delle registrazioni)
            if (recordingViewModel == null && this.CameraRecordings != null)
            {
                // cerco nello storico l'encoder che mi serve
                recordingViewModel = this.CameraRecordings.FirstOrDefault(rec => rec.IsDateTimeInRange(timestampUtc));
            }

            return recordingViewModel;
        }

        protected virtual RecordingTimeRange GetRecordingViewModelInSpecifiedTime(DateTime time)
        {
            RecordingTimeRange bufferedRec = null;
            RecordingTimeRange cameraRec = null;

            // Among all ranges covering the time, this picks the one with the latest StartTimeUTC.
            // For example, for ranges 10:00–11:00 and 10:30–10:45 at 10:40, it returns the 10:30
            // range.
            Func<IEnumerable<RecordingTimeRange>, DateTime, RecordingTimeRange> func = (recs, t) => 
                recs.Where(rec => rec.IsDateTimeInRange(t)).OrderBy(rec => rec.StartTimeUTC).LastOrDefault();

            // Besides returning a range, this updates ActualBufferedRecording and
            // CurrentRecording. ActualBufferedRecording is set to null when no buffered range
            // matches.
            if (this.IsBufferingEnabled && this.BufferedRecordings != null && this.BufferedRecordings.Count > 0)
            {
                try
                {
                    bufferedRec = func(this.BufferedRecordings, time);

                    if (bufferedRec != null)
                    {
                        // If the match is not a BufferedRecordingTimeRange, the cast yields null
                        // and both properties are set to null.
                        var bufferedRecording = bufferedRec as BufferedRecordingTimeRange;
                        this.ActualBufferedRecording = bufferedRecording;
                        this.CurrentRecording = bufferedRecording;
                    }
                    else
                    {
                        this.ActualBufferedRecording = null;
                    }

                }
                catch (Exception)
                {
                    // No data in IEnumerable
                }
            }

            if (this.CameraRecordings != null && this.CameraRecordings.Count > 0)
            {
                try
                {
                    cameraRec = func(this.CameraRecordings, time);

                    // A camera match becomes CurrentRecording only when buffering is disabled.
                    // With buffering on, CurrentRecording is left to the buffered branch.
                    if (cameraRec != null && !this.IsBufferingEnabled)
                    {
                    	this.CurrentRecording = cameraRec;
                    }
                }
                catch (Exception)
                {
                    // No data in IEnumerable
                }
            }

            // A buffered match always takes precedence over a camera match in the return value.
            if (bufferedRec != null)
            {
                return bufferedRec;
            }

            return cameraRec;
        }

        /// <summary>
        /// Elimina tutte le registrazioni dalla lista
        /// </summary>
        protected void ClearCameraRecordings()
        {
            // Empties the list in place and keeps the same instance. A null list is ignored.
            this.InternalClearRecordings<RecordingTimeRange>(this.CameraRecordings);
        }

        /// <summary>
        /// Elimina tutte le registrazioni dalla lista
        /// </summary>
        protected void ClearBufferedRecordings()
        {
            this.InternalClearRecordings<BufferedRecordingTimeRange>(this.BufferedRecordings);
        }

        /// <summary>
        /// Shared helper for both recording lists. Clearing is skipped when the list is null.
        /// </summary>
        protected void InternalClearRecordings<TRecordingTimeRange>(List<TRecordingTimeRange> recordings)
        {
            if (recordings != null) 
            {
                recordings.Clear();
            }
        }

        #region Recordings query al server thread

        private Boolean IsRecordingsQueryThreadRunning
        {
            get
            {
                // A thread that has finished counts as not running, so StartRecordingsQueryThread
                // can create a new one.
                return this.recordingsQueryThread != null && this.recordingsQueryThread.IsAlive;
            }
        }

        private void StartRecordingsQueryThread()
        {
            // No thread is started after disposal. Both events are reset first, so a stale stop or
            // ready signal does not end or wake the new thread right away.
            if (!this.IsRecordingsQueryThreadRunning && !this.disposed)
            {
                this.stopRecordingsQueryThreadEvent.Reset();
                this.recordingsQueryReadyEvent.Reset();

                this.recordingsQueryThread = new Thread(() => this.recordingsQueryThreadMain());
                // As a background thread, it does not keep the process alive.
                this.recordingsQueryThread.IsBackground = true;
                this.recordingsQueryThread.Name = string.Format("{0}.RecordingsQueryThread", this.DeviceName);
                this.recordingsQueryThread.Start();
            }
        }

        /// <summary>
        /// Does nothing unless the thread is alive. With join set to false, it returns without
        /// waiting for the thread to see the stop signal.
        /// </summary>
        private void StopRecordingsQueryThread(Boolean join = true)
        {
            if (this.IsRecordingsQueryThreadRunning)
            {
                this.stopRecordingsQueryThreadEvent.Set();

                if (join)
                {
                    this.recordingsQueryThread.Join();
                }

                // The events are reset and the queue is emptied only after the stop signal (and
                // the optional join), so a later start begins with no pending request.
                this.stopRecordingsQueryThreadEvent.Reset();
                this.recordingsQueryReadyEvent.Reset();

                lock (this.recordingsQueryQueueLock)
                {
                    this.recordingsQueryQueue.Clear();
                }

                // The first-update flag is cleared only when a running thread was actually
                // stopped.
                this.firstRecordingsUpdateAfterCameraReady = false;
            }
        }

        #region Recordings Query Types

        /// <summary>
        /// These are bit flags that callers combine. CameraRecordings is another name for
        /// Recordings (1). AllRecordingsAndAlarms is 1 | 4 | 2 = 7, and adding
        /// DesiredUsableRangeBorders gives 0x27.
        /// </summary>
        [Flags]
        protected enum RecordingsQueryType
        {
            /// <summary>
            /// Nessun tipo di query
            /// </summary>
            None = 0x00000000,

            /// <summary>
            /// Query delle registrazioni
            /// </summary>
            Recordings = 0x00000001,

            /// <summary>
            /// Query degli allarmi
            /// </summary>
            Alarms = 0x00000002,

            /// <summary>
            /// Query sia di registrazioni che di allarmi
            /// </summary>
            RecordingsAndAlarms = Recordings | Alarms,

            CameraRecordings = Recordings,

            BufferedRecordings = 0x00000004,

            AllRecordings = CameraRecordings | BufferedRecordings,

            AllRecordingsAndAlarms = AllRecordings | Alarms,

            Thumbnails = 0x00000008,

            LastRecording = 0x00000010,

            DesiredUsableRangeBorders = 0x00000020,

            AllRecordingsAndAlarmsWithDesiredUsableRangeBorders = AllRecordingsAndAlarms | DesiredUsableRangeBorders
        }

        /// <summary>
        /// Holds one queued request: the combined query flags, optional UTC bounds, and whether the
        /// thumbnail list should be deleted.
        /// </summary>
        protected class RecordingQueryParameters
        {
            public RecordingsQueryType QueryType { get; set; }

            public DateTime? StartTime { get; set; }

            public DateTime? StopTime { get; set; }

            public Boolean DeleteThumbnailsList { get; set; }

            /// <summary>
            /// True only when every bit of the argument is present, so None always matches. For
            /// example, with QueryType AllRecordings (5), Recordings (1) gives true, but
            /// RecordingsAndAlarms (3) gives 5 &amp; 3 = 1, which is not 3, so the result is false.
            /// </summary>
            public Boolean ContainsQueryType(RecordingsQueryType queryType)
            {
                return (QueryType & queryType) == queryType;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
