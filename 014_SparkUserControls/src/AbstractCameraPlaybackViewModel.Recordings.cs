/*
 * Works out which recording navigation targets exist for camera playback, and finds recordings for
 * a timestamp. The Search methods run on thread-pool threads and read ActualRecording and
 * CameraRecordings under read locks, taking actualRecordingObjectLock first and then
 * recordingsObjectLock. They store a target time in a field and then set a CanGoTo flag through
 * the dispatcher. GetRecordings converts the query times to UTC and hands one pending query to a
 * dedicated background thread through a locked queue and a ready event. The lookup helpers match a
 * timestamp against buffered and camera recordings, and buffered ones take priority when buffering
 * is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows;
using log4net;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.Localization;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils.Extensions;
using Spark.Sdk;

namespace Spark.UserControls
{
    public abstract partial class AbstractCameraPlaybackViewModel : AbstractCameraViewModel
    {
        #region Public methods

        /// <summary>
        /// A method that searches the previous recording according to the actually saved ones.
        /// </summary>
        protected virtual void SearchPreviousRecording()
        {
            // The work runs on a thread-pool thread so that locking and filtering never block the
            // caller. Flag changes reach the UI only through dispatcher.SafeAccessAsync, which is
            // given a !disposed condition.
            ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
            {
                try
                {
                    // The lock is entered inside the try so that the finally can release it on
                    // every exit path, including the fast-path return below, which leaves while
                    // still holding it.
                    actualRecordingObjectLock.EnterReadLock();
                    // A linked previous recording counts only if it starts strictly earlier than
                    // the current one. A link with an equal or later start falls through to the
                    // list scan.
                    if (ActualRecording != null && ActualRecording.PreviousRecordingViewModel != null && ActualRecording.PreviousRecordingViewModel.StartTimeUTC < ActualRecording.StartTimeUTC)
                    {
                        // The target time is written before the flag is queued on the dispatcher,
                        // so it is already set when the UI enables navigation.
                        previousRecordingStartTime = ActualRecording.PreviousRecordingViewModel.StartTimeUTC;
                        dispatcher.SafeAccessAsync(() => CanGoToPreviousRecording = true, () => !disposed);
                        return;
                    }

                    // The second lock is taken after actualRecordingObjectLock, the same order
                    // used by SearchRecordingEndTime and SearchNextRecording.
                    recordingsObjectLock.EnterReadLock();
                    // Candidates start before CurrentTimeUTC, have a stop time, and differ from
                    // ActualRecording in both Id and start time. Example: current 10:30, actual
                    // 10:00, others 09:00 (closed) and 10:20 (no stop) leaves only 09:00. ToList
                    // materialises the result so the locks can be released before recs is used.
                    IEnumerable<RecordingViewModel> recs = CameraRecordings.Where(rec => rec.StartTimeUTC < CurrentTimeUTC && (ActualRecording != null ? (rec.Id != ActualRecording.Id && rec.StartTimeUTC != ActualRecording.StartTimeUTC) : true) && rec.StopTimeUTC.HasValue).ToList();
                    // On the normal path the locks are released here in reverse order. The finally
                    // checks IsReadLockHeld, so neither lock is exited twice.
                    recordingsObjectLock.ExitReadLock();
                    actualRecordingObjectLock.ExitReadLock();
                    // An empty result falls through to clearing CanGoToPreviousRecording.
                    if (recs != null && recs.Any())
                    {
                        // The latest start among the earlier recordings is the nearest previous
                        // one. In the example above this gives 09:00.
                        previousRecordingStartTime = recs.Max((re) => re.StartTimeUTC);
                        dispatcher.SafeAccessAsync(() => CanGoToPreviousRecording = true, () => !disposed);
                        return;
                    }
                }
                catch (SparkSdkException sparkSdkException)
                {
                    // SDK failures are logged with the camera name and the "GetArchiveLast" label,
                    // then passed on with false. The return leaves CanGoToPreviousRecording
                    // unchanged.
                    string errorMessage = string.Format(Strings.SdkCommandSparkSdkException, (this.camera as IDevice).Name, "GetArchiveLast", sparkSdkException.NativeErrorCode, sparkSdkException.ErrorCode, sparkSdkException.Message);
                    log.Error(errorMessage, sparkSdkException);
                    ManageSdkSparkSdkException(sparkSdkException, false);
                    return;
                }
                catch (WebException webException)
                {
                    // Network failures follow the same pattern: log, hand to ManageSdkWebException
                    // with false, and leave the flag as it was.
                    string error_message = string.Format(Strings.SdkCommandWebException, (this.camera as IDevice).Name, "GetArchiveLast", webException.Status, webException.Message);
                    log.Error(error_message, webException);
                    ManageSdkWebException(webException, false);
                    return;
                }
                catch (Exception exception)
                {
                    // Any other exception is only logged, and the flag keeps its previous value.
                    string error_message = string.Format(Strings.SdkCommandException, (this.camera as IDevice).Name, "GetArchiveLast", exception.Message);
                    log.Error(error_message, exception);
                    return;
                }
                finally
                {
                    // This releases whatever a thrown exception or the fast-path return left held.
                    if (actualRecordingObjectLock.IsReadLockHeld)
                        actualRecordingObjectLock.ExitReadLock();

                    if (recordingsObjectLock.IsReadLockHeld)
                        recordingsObjectLock.ExitReadLock();
                }

                // Reached only when neither the linked recording nor the list scan gave a target.
                dispatcher.SafeAccessAsync(() => CanGoToPreviousRecording = false, () => !disposed);
            }));
        }

        /// <summary>
        /// A method that searches the end stop time of the current recording. 
        /// </summary>
        protected virtual void SearchRecordingEndTime()
        {
            // Here both read locks are entered before the try, and the finally exits both
            // unconditionally, including on the early return.
            ThreadPool.QueueUserWorkItem(new WaitCallback((state) => 
            {
                actualRecordingObjectLock.EnterReadLock();
                recordingsObjectLock.EnterReadLock();
                try
                {
                    // A stop time of DateTime.MinValue is treated like a missing one, meaning the
                    // recording is still open, so such a recording falls through to the false
                    // flag.
                    if (ActualRecording != null && ActualRecording.StopTimeUTC.HasValue && ActualRecording.StopTimeUTC.Value != DateTime.MinValue)
                    {
                        // The flag is raised only when the stop time differs from the current
                        // position. If playback already sits exactly at the stop time, the return
                        // below leaves the flag untouched rather than clearing it.
                        goToRecordingStopTime = ActualRecording.StopTimeUTC;
                        if (goToRecordingStopTime.HasValue && goToRecordingStopTime != CurrentTimeUTC)
                        {
                            dispatcher.SafeAccessAsync(() => CanGoToRecordingStopTime = true, () => !disposed);
                        }
                        return;
                    }
                }
                finally
                {
                    actualRecordingObjectLock.ExitReadLock();
                    recordingsObjectLock.ExitReadLock();
                }

                // Reached when there is no actual recording, or it has no usable stop time.
                dispatcher.SafeAccessAsync(() => CanGoToRecordingStopTime = false, () => !disposed);
            }));
        }
        

        /// <summary>
        /// A method that searches the next recording according to the actually saved ones.
        /// </summary>
        protected virtual void SearchNextRecording()
        {
            // Mirrors SearchPreviousRecording, looking forward in time, with the same lock order
            // and error handling.
            ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
            {
                try
                {
                    actualRecordingObjectLock.EnterReadLock();
                    // A linked next recording counts only if it starts strictly later than the
                    // current one.
                    if (ActualRecording != null && ActualRecording.NextRecordingViewModel != null && ActualRecording.NextRecordingViewModel.StartTimeUTC > ActualRecording.StartTimeUTC)
                    {
                        nextRecordingStartTime = ActualRecording.NextRecordingViewModel.StartTimeUTC;
                        dispatcher.SafeAccessAsync(() => CanGoToNextRecording = true, () => !disposed);
                        return;
                    }

                    recordingsObjectLock.EnterReadLock();
                    // Candidates start after CurrentTimeUTC, have a stop time, and are not the
                    // actual recording. Example: current 10:30 with closed recordings at 11:00 and
                    // 12:00 keeps both.
                    IEnumerable<RecordingViewModel> recs = CameraRecordings.Where(rec => rec.StartTimeUTC > CurrentTimeUTC && (ActualRecording != null ? (rec.Id != ActualRecording.Id && rec.StartTimeUTC != ActualRecording.StartTimeUTC) : true) && rec.StopTimeUTC.HasValue).ToList();
                    recordingsObjectLock.ExitReadLock();
                    actualRecordingObjectLock.ExitReadLock();
                    if (recs != null && recs.Any())
                    {
                        // The earliest later start is the nearest next recording. In the example
                        // this gives 11:00.
                        nextRecordingStartTime = recs.Min((re) => re.StartTimeUTC);
                        dispatcher.SafeAccessAsync(() => CanGoToNextRecording = true, () => !disposed);
                        return;
                    }
                }
                catch (SparkSdkException sparkSdkException)
                {
                    // The error handling matches the previous search, except that the label is
                    // "GetArchiveFirst".
                    string errorMessage = string.Format(Strings.SdkCommandSparkSdkException, (this.camera as IDevice).Name, "GetArchiveFirst", sparkSdkException.NativeErrorCode, sparkSdkException.ErrorCode, sparkSdkException.Message);
                    log.Error(errorMessage, sparkSdkException);
                    ManageSdkSparkSdkException(sparkSdkException, false);
                    return;
                }
                catch (WebException webException)
                {
                    string error_message = string.Format(Strings.SdkCommandWebException, (this.camera as IDevice).Name, "GetArchiveFirst", webException.Status, webException.Message);
                    log.Error(error_message, webException);
                    ManageSdkWebException(webException, false);
                    return;
                }
                catch (Exception exception)
                {
                    string error_message = string.Format(Strings.SdkCommandException, (this.camera as IDevice).Name, "GetArchiveFirst", exception.Message);
                    log.Error(error_message, exception);
                    return;
                }
                finally
                {
                    // This releases any lock left held by an exception or by the fast-path return.
                    if (actualRecordingObjectLock.IsReadLockHeld)
                        actualRecordingObjectLock.ExitReadLock();

                    if (recordingsObjectLock.IsReadLockHeld)
                        recordingsObjectLock.ExitReadLock();
                }

                // Reached only when no later recording qualifies.
                dispatcher.SafeAccessAsync(() => CanGoToNextRecording = false, () => !disposed);
            }));
        }

        /// <summary>
        /// Queues four independent searches. Each updates only its own flag and target field, so
        /// they may complete in any order.
        /// </summary>
        protected void SearchAllRecordings()
        {
            SearchRecordingStartTime();
            SearchRecordingEndTime();
            SearchNextRecording();
            SearchPreviousRecording();
        }


        /// <summary>
        /// The method called to obtain the recordings, published in async
        /// on an event.
        /// </summary>
        protected virtual void GetRecordings(RecordingsQueryType queryType, DateTime? startTime = null, DateTime? stopTime = null, bool deleteThumbnailsList = true, Action<Recording[], RecordingQueryParameters> recordingsInterceptor = null)
        {
            // No query is issued while the camera is unreachable.
            if (IsCameraUnreachable)
            {
                return;
            }

            // While the download flag is set, a request with the same start and stop as the stored
            // queryParameters is dropped. The comparison uses the arguments as passed, before the
            // UTC conversion below.
            if (isDownloadingThreadRunning 
                && queryParameters.StartTime == startTime                 
                && queryParameters.StopTime == stopTime)
            {
                log.DebugFormat("GetRecordings not runned because StartTime parameter and StopTime parameter are equal to the previous");
                return;
            }

            // A Local or Unspecified time is read as being in the camera's TimeZoneInfo and
            // converted. A UTC value passes through unchanged.
            if (startTime.HasValue) //the timestamp is in actual time, needed in UTC time
            {
                if (startTime.Value.Kind != DateTimeKind.Utc)
                {
                    startTime = startTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                }
            }

            if (stopTime.HasValue) //the timestamp is in actual time, needed in UTC time
            {
                if (stopTime.Value.Kind != DateTimeKind.Utc)
                {
                    stopTime = stopTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                }
            }

            // The query is packaged with UTC times and the thumbnail flag for the query thread.
            RecordingQueryParameters recording_query_params = new RecordingQueryParameters
            {
                QueryType = queryType,
                StartTime = startTime,
                StopTime = stopTime,
                DeleteThumbnailsList = deleteThumbnailsList
            };

            // The query thread is created only when it is not alive. The interceptor is captured
            // only at thread start, so an interceptor passed while the thread is running is not
            // used.
            if (!IsRecordingsQueryThreadRunning)
            {
                StartRecordingsQueryThread(recordingsInterceptor);
            }

            lock (recordingsQueryQueueLock)
            {
                // Clearing before enqueueing keeps only the newest query, so several calls in
                // quick succession collapse to the last one.
                recordingsQueryQueue.Clear();
                recordingsQueryQueue.Enqueue(recording_query_params);
            }
            // The event is set after the queue lock is released, waking the query thread to take
            // the pending parameters.
            recordingsQueryReadyEvent.Set();
        }

        protected virtual bool IsCameraRecordingViewModelPresent(DateTime timestamp)
        {
            // True when any camera recording covers the timestamp.
            return FindCameraRecordingViewModel(CameraRecordings, timestamp) != null;
        }

        /// <summary>
        /// encoderUid does not filter anything here; the whole CameraRecordings list is searched.
        /// Exceptions during the search are logged and turn into null.
        /// </summary>
        protected virtual RecordingViewModel FindCameraRecordingViewModel(Guid encoderUid, DateTime timestamp)
        {
            try
            {
                if (CameraRecordings != null)
                {
                    return FindCameraRecordingViewModel(CameraRecordings, timestamp);
                }
            }
            catch(Exception ex)
            {
                log.Error(ex.Message, ex);
            }

            return null;    
        }

        protected virtual Recording FindCameraRecording(Guid encoderUid, DateTime timestamp)
        {
            RecordingViewModel rec = FindCameraRecordingViewModel(encoderUid, timestamp);
            if (rec != null)
                return rec.RecordingDto;
            return null;
        }

        /// <summary>
        /// Same pattern as the camera lookup: encoderUid is not used, and exceptions are logged and
        /// give null.
        /// </summary>
        protected virtual RecordingViewModel FindBufferedRecordingViewModel(Guid encoderUid, DateTime timestamp)
        {
            try
            {
                if (BufferedRecordings != null)
                {
                    return FindBufferedRecordingViewModel(BufferedRecordings, timestamp);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the first recording in list order whose start is at or before the timestamp and
        /// whose stop is missing, MinValue (open) or at or after it. Example: 10:00–10:15 matches
        /// 10:15:00 but not 10:15:01. An empty list gives null.
        /// </summary>
        protected virtual RecordingViewModel FindCameraRecordingViewModel(IEnumerable<RecordingViewModel> recordings, DateTime timestamp)
        {
            if (recordings.Any())
            {
                if (timestamp.Kind != DateTimeKind.Utc)
                {
                    timestamp = timestamp.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                }

                RecordingViewModel result = recordings.FirstOrDefault(rec => timestamp >= rec.StartTimeUTC && (!rec.StopTimeUTC.HasValue || rec.StopTimeUTC.Value == DateTime.MinValue || (rec.StopTimeUTC.HasValue && rec.StopTimeUTC.Value >= timestamp)));
                return result;
            }

            return null;
        }

        /// <summary>
        /// The start test also accepts timestamps at or after BufferingRequestedStartTimeUTC. This
        /// means a point inside the requested buffering range matches even before the actual
        /// buffered start.
        /// </summary>
        protected virtual BufferedRecordingViewModel FindBufferedRecordingViewModel(IEnumerable<BufferedRecordingViewModel> recordings, DateTime timestamp)
        {
            if (recordings.Any())
            {
                if (timestamp.Kind != DateTimeKind.Utc)
                {
                    timestamp = timestamp.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                }

                BufferedRecordingViewModel result = recordings.FirstOrDefault(rec => (timestamp >= rec.StartTimeUTC || timestamp >= rec.BufferingRequestedStartTimeUTC) && (!rec.StopTimeUTC.HasValue || rec.StopTimeUTC.Value == DateTime.MinValue || (rec.StopTimeUTC.HasValue && rec.StopTimeUTC.Value >= timestamp)));
                return result;
            }

            return null;
        }

        /// <summary>
        /// Buffered recordings are tried first when buffering is enabled, and server recordings are
        /// the fallback.
        /// </summary>
        protected virtual RecordingViewModel FindRecordingViewModel(Guid encoderUid, DateTime timestamp)
        {
            RecordingViewModel foundBufferedRecording = null;

            // Find buffered recording
            if (IsBufferingEnabled)
            {
                foundBufferedRecording = FindBufferedRecordingViewModel(encoderUid, timestamp);
            }

            // If not found, try to find a server recording
            if (foundBufferedRecording == null)
            {
                foundBufferedRecording = FindCameraRecordingViewModel(encoderUid, timestamp);
            }

            return foundBufferedRecording;
        }

        /// <summary>
        /// Each stop time is widened by MillisecondsForOnePixel, so a click just past the end still
        /// hits. With 500 ms per pixel, a recording ending 10:15:00.000 matches 10:15:00.400. The
        /// timestamp must already be UTC, since no conversion is done here.
        /// </summary>
        protected virtual RecordingViewModel GetSelectedEncoderRecordingInCurrentUtcTime(DateTime timestampUtc)
        {
            RecordingViewModel recording = null;
            if (IsBufferingEnabled && BufferedRecordings != null)
            {
                recording = BufferedRecordings.Where(rec => timestampUtc >= rec.StartTimeUTC && (!rec.StopTimeUTC.HasValue || rec.StopTimeUTC.Value == DateTime.MinValue || (rec.StopTimeUTC.HasValue && rec.StopTimeUTC.Value.AddMilliseconds(MillisecondsForOnePixel) >= timestampUtc))).FirstOrDefault();
            }
            if (recording == null && CameraRecordings != null)
            {
                recording = CameraRecordings.Where(rec => timestampUtc >= rec.StartTimeUTC && (!rec.StopTimeUTC.HasValue || rec.StopTimeUTC.Value == DateTime.MinValue || (rec.StopTimeUTC.HasValue && rec.StopTimeUTC.Value.AddMilliseconds(MillisecondsForOnePixel) >= timestampUtc))).FirstOrDefault();
            }

            return recording;
        }

        /// <summary>
        /// Also sets ActualBufferedRecording and ActualRecording as side effects, and returns the
        /// buffered match if there is one, otherwise the camera match.
        /// </summary>
        protected virtual RecordingViewModel GetRecordingViewModelInSpecifiedTime(DateTime time)
        {
            RecordingViewModel bufferedRec = null;
            RecordingViewModel cameraRec = null;

            // Where recordings overlap, this picks the latest-starting covering recording (OrderBy
            // then LastOrDefault). For 10:00–open and 10:05–10:10 at 10:07, it picks 10:05. The
            // time is compared without any Kind conversion.
            Func<IEnumerable<RecordingViewModel>, DateTime, RecordingViewModel> func = (recs, t) => recs.Where(rec => t >= rec.StartTimeUTC && (rec.StopTimeUTC == null || rec.StopTimeUTC >= t || (rec.StopTimeUTC != null && rec.StopTimeUTC == DateTime.MinValue))).OrderBy(rec => rec.StartTimeUTC).LastOrDefault();

            if (IsBufferingEnabled && BufferedRecordings != null && BufferedRecordings.Count > 0)
            {
                try
                {
                    bufferedRec = func(BufferedRecordings, time);

                    if (bufferedRec != null)
                    {
                        BufferedRecordingViewModel bufRecordingVm = bufferedRec as BufferedRecordingViewModel;
                        // TryEnterWriteLock waits up to 1000 ms. On timeout the assignment is
                        // skipped and the field keeps its old value, and the IsWriteLockHeld
                        // checks ensure only a held lock is exited.
                        this.actualRecordingObjectLock.TryEnterWriteLock(1000);
                        try
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                ActualBufferedRecording = bufRecordingVm;
                        }
                        catch(Exception)
                        { }
                        finally
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                actualRecordingObjectLock.ExitWriteLock();
                        }
                    }
                    else
                    {
                        // No buffered recording covers the time, so the actual buffered recording
                        // is cleared under the same timed lock.
                        this.actualRecordingObjectLock.TryEnterWriteLock(1000);
                        try
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                ActualBufferedRecording = null;
                        }
                        finally
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                actualRecordingObjectLock.ExitWriteLock();
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message, ex);
                }
            }

            // Camera recordings are examined even when a buffered match was found, so
            // ActualRecording still follows the requested time.
            if (CameraRecordings != null && CameraRecordings.Count > 0)
            {
                try
                {
                    cameraRec = func(CameraRecordings, time);

                    if (cameraRec != null)
                    {
                        this.actualRecordingObjectLock.TryEnterWriteLock(1000);
                        try
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                ActualRecording = cameraRec;
                        }
                        catch (Exception)
                        { }
                        finally
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                actualRecordingObjectLock.ExitWriteLock();
                        }
                    }
                    else
                    {
                        this.actualRecordingObjectLock.TryEnterWriteLock(1000);
                        try
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                ActualRecording = null;
                        }
                        finally
                        {
                            if (actualRecordingObjectLock.IsWriteLockHeld)
                                actualRecordingObjectLock.ExitWriteLock();
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message, ex);
                }
            }

            // A buffered match takes priority for the returned value.
            if (bufferedRec != null)
            {
                return bufferedRec;
            }

            return cameraRec;
        }

        #endregion

        #region Recordings part

        protected void ClearCameraRecordings()
        {
            InternalClearRecordings(CameraRecordings);
        }

        protected void ClearBufferedRecordings()
        {
            InternalClearRecordings(BufferedRecordings);
        }

        /// <summary>
        /// A null list is ignored. The list is emptied in place, so every holder of the reference
        /// sees it empty.
        /// </summary>
        protected void InternalClearRecordings<TRecordingViewModel>(List<TRecordingViewModel> recordings)
        {
            if (recordings != null)
                recordings.Clear();
        }

        #region Recordings query

        /// <summary>
        /// A property (used by the thread) that determines if the recording query thread is running or not.
        /// </summary>
        private bool IsRecordingsQueryThreadRunning { get { return recordingsQueryThread != null && recordingsQueryThread.IsAlive; } }

        /// <summary>
        /// Both events are reset before the new thread starts, so a stale stop or ready signal
        /// cannot make it exit or run at once. Because it is a background thread it does not keep
        /// the process alive, and it is named after the device.
        /// </summary>
        private void StartRecordingsQueryThread(Action<Recording[], RecordingQueryParameters> recordingsInterceptor)
        {
            if (!IsRecordingsQueryThreadRunning && !disposed)
            {
                stopRecordingsQueryThreadEvent.Reset();
                recordingsQueryReadyEvent.Reset();
                recordingsQueryThread = new Thread(() => recordingsQueryThreadMain(recordingsInterceptor));
                recordingsQueryThread.IsBackground = true;
                recordingsQueryThread.Name = string.Format("{0}.RecordingsQueryThread", Device.Name);
                recordingsQueryThread.Start();
            }
        }
        /// <summary>
        /// Does nothing if the thread is not alive. Otherwise it signals stop and optionally joins.
        /// It then resets the events, drops pending queries and clears
        /// firstRecordingsUpdateAfterCameraReady, so the next start begins from a clean state.
        /// </summary>
        private void StopRecordingsQueryThread(bool waitForTerminated = true)
        {
            if (IsRecordingsQueryThreadRunning)
            {
                stopRecordingsQueryThreadEvent.Set();
                if (waitForTerminated)
                {
                    recordingsQueryThread.Join();
                }
                stopRecordingsQueryThreadEvent.Reset();
                recordingsQueryReadyEvent.Reset();
                lock (recordingsQueryQueueLock)
                {
                    recordingsQueryQueue.Clear();
                }
                firstRecordingsUpdateAfterCameraReady = false;
            }
        }



        #endregion
        #endregion
    }
}
