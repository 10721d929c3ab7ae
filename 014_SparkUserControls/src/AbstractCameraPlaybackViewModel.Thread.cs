/*
 * Runs the body of a background worker that loads camera archive recordings and, when buffering is
 * enabled, locally buffered recordings, then publishes the resulting view models through the UI
 * dispatcher. The loop sleeps on two handles: a stop event that ends it and a ready event that
 * signals queued RecordingQueryParameters in recordingsQueryQueue. With buffering on, a timeout of
 * about one second also wakes it for a periodic buffered-only query. Each cycle converts the query
 * times to UTC, reads the archive stream, builds and links RecordingViewModel instances, clips
 * buffered recordings to merged time ranges, and hands both lists to the UI thread. For buffered
 * queries it then blocks until the UI-side update signals a private event, and only afterwards
 * runs the automatic buffering and stop checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Interop.MediaSources;
using Spark.Localization;
using Spark.Media;
using Spark.Membership;
using Spark.Sdk;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.UserControls;
using Spark.UserControls.Controls;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils.Extensions;
using log4net;
using Topics.Radical;
using Topics.Radical.ComponentModel;
using Topics.Radical.Linq;
using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using System.Collections.Concurrent;
using Topics.Radical.Windows.Input;
using System.Windows;
using static Spark.Client.Sdk.Extensions.TypeExtensions;
using System.Windows.Interop;
using Microsoft.Win32.SafeHandles;
using System.Windows.Threading;

namespace Spark.UserControls
{
    public abstract partial class AbstractCameraPlaybackViewModel
        : AbstractCameraViewModel
    {
        /// <summary>
        /// Thread main of Recording Query Thread (see additional comment on recordingsQueryThread field)
        /// </summary>
        private void recordingsQueryThreadMain(Action<Recording[], RecordingQueryParameters> recordingsInterceptor)
        {
            // Order matters: WaitAny returns the index of the signalled handle, so 0 means stop
            // and 1 means a queued request; when both are set, the lower index (stop) is reported.
            WaitHandle[] recordingThreadWaitHandles = new WaitHandle[] { stopRecordingsQueryThreadEvent, recordingsQueryReadyEvent };

            // Private handshake event: the UI-thread update sets it when it finishes or is
            // refused, so this thread can wait for the published lists before running the
            // buffering checks. It starts unsignalled and is disposed when the loop ends.
            ManualResetEvent bufferedRecordingsUpdated = new ManualResetEvent(false);
            // Same first two handles in the same order plus the handshake event at index 2, so a
            // result of 2 means the UI update has completed.
            WaitHandle[] recordingThreadWaitOneHandlesWithWaitRecordingsUpdated = new WaitHandle[] { stopRecordingsQueryThreadEvent, recordingsQueryReadyEvent, bufferedRecordingsUpdated };

            var startTime = DateTime.UtcNow;

            // Period of the timer-driven buffered query; the actual wait each cycle is this value
            // minus the time the previous cycle spent working.
            int bufferedRecordingsQuerySleepTimeout = 1000; // not more than every 1 sec

            int waitOneResult;

            // Merged time spans of the camera recordings, rebuilt whenever a query includes both
            // camera and buffered types and consumed by the buffered lookup in the same cycle. A
            // buffered-only timer query does not rebuild it, so it reuses the ranges from the last
            // camera query.
            List<BufferedQueryTimeRange> cameraBufferedRecordingQueryTimeRanges = new List<BufferedQueryTimeRange>();

            // Measures how long a cycle's work takes: it is restarted right after each wait and
            // stopped at the top of the next cycle, so its elapsed time excludes the wait itself.
            Stopwatch stopwatchBetweenCicles = Stopwatch.StartNew();

            // Holds the start time of the newest archive recording found on the first request;
            // DateTime.MinValue means none was found and is tested later before the playback time
            // is moved.
            DateTime currentTime = DateTime.MinValue;

            try
            {
                // Non-blocking poll: WaitOne(0) only reports whether stop has been signalled, so
                // the loop ends at the first check after a stop.
                while (!stopRecordingsQueryThreadEvent.WaitOne(0))
                {
                    // False while the thread is idle in the wait and set to true once a query
                    // starts, so other code can tell whether a download is in progress.
                    isDownloadingThreadRunning = false;

                    stopwatchBetweenCicles.Stop();
                    // -1 is Timeout.Infinite: with buffering disabled the thread sleeps until stop
                    // or a queued request.
                    int waitingTimeout = -1;

                    // Since waitingTimeout is still -1 here, enabling buffering makes it exactly
                    // bufferedRecordingsQuerySleepTimeout.
                    if (IsBufferingEnabled)
                    {
                        if (waitingTimeout != -1)
                            waitingTimeout = Math.Min(waitingTimeout, bufferedRecordingsQuerySleepTimeout);
                        else
                            waitingTimeout = bufferedRecordingsQuerySleepTimeout;
                    }

                    if (waitingTimeout != -1)
                    {
                        // Subtracts the previous cycle's working time so periodic queries start
                        // roughly once per second; for example 300 ms of work leaves a 700 ms
                        // wait, while 1200 ms of work is clamped to 0 and the next query runs at
                        // once.
                        waitingTimeout = waitingTimeout - (int)stopwatchBetweenCicles.ElapsedMilliseconds;
                        if (waitingTimeout < 0)
                            waitingTimeout = 0;
                    }

                    // Returns 0 on stop, 1 on a queued request, or WaitHandle.WaitTimeout when the
                    // buffered period expires; a stop result skips the query and the loop
                    // condition then exits.
                    waitOneResult = WaitHandle.WaitAny(recordingThreadWaitHandles, waitingTimeout);

                    stopwatchBetweenCicles.Restart();

                    // Index 0 (stop) is left out on purpose; the loop test sees the event and
                    // exits.
                    bool shallRunQuery = waitOneResult == 1 ||
                                         waitOneResult == WaitHandle.WaitTimeout; // The timeout pass through, e.g. the time between cicles

                    if (shallRunQuery)
                    {
                        isDownloadingThreadRunning = true;

                        // Timer wake-ups carry no queued parameters, so a fresh parameter object
                        // is built; DeleteThumbnailsList stays false for these background
                        // refreshes.
                        if (waitOneResult == WaitHandle.WaitTimeout)
                        {
                            // Buffering may have been switched off during the wait, so the flag is
                            // tested again here.
                            if (IsBufferingEnabled)
                            {
                                // Run just the query buffered recordings...
                                queryParameters = new RecordingQueryParameters()
                                {
                                    QueryType = RecordingsQueryType.BufferedRecordings,
                                    DeleteThumbnailsList = false
                                };
                            }
                            else
                            {
                                // QueryType None skips every query below; the UI callback's guard
                                // then refuses the update because neither camera nor buffered type
                                // is present.
                                queryParameters = new RecordingQueryParameters()
                                {
                                    QueryType = RecordingsQueryType.None,
                                    DeleteThumbnailsList = false
                                };
                            }
                        }
                        else
                        {
                            // Cleared first so that a null after the dequeue can only mean the
                            // queue was empty, not a leftover from the last cycle.
                            queryParameters = null;
                            // Dequeue and the conditional reset happen together under
                            // recordingsQueryQueueLock, so the ready event stays set while items
                            // remain; with two queued requests the first cycle leaves it set and
                            // the next WaitAny returns 1 immediately.
                            lock (recordingsQueryQueueLock)
                            {
                                queryParameters = recordingsQueryQueue.Count > 0 ? recordingsQueryQueue.Dequeue() : null;

                                if (recordingsQueryQueue.Count == 0)
                                    recordingsQueryReadyEvent.Reset();
                            }

                            // A ready signal with an empty queue just returns to the wait.
                            if (queryParameters == null)
                                continue;

                            // A camera archive query may take time, so the tickbar toolbar is
                            // marked busy on the UI thread, and the second delegate drops that
                            // update once the view model is disposed. The flag is cleared by the
                            // UI callback at the end of the cycle or by the error handlers below.
                            if (queryParameters.ContainsQueryType(RecordingsQueryType.CameraRecordings))
                            {
                                var lastUpdateTimestamp = DateTime.UtcNow;
                                dispatcher.SafeAccessAsync(() =>
                                {
                                    IsSparkTickBarToolbarBusy = true;
                                }, () => !this.disposed); // mediamanager thread -> ui thread
                            }
                        }

                        // A stop may arrive while dequeuing; checking here avoids starting a
                        // potentially slow archive query.
                        if (stopRecordingsQueryThreadEvent.WaitOne(0))
                            break;

                        // Callers may pass local or unspecified times; these are read in the
                        // camera's TimeZoneInfo and converted to UTC so they compare correctly
                        // with recording timestamps below, while values already marked Utc are
                        // left as they are.
                        if (queryParameters.QueryType != RecordingsQueryType.None)
                        {
                            if (queryParameters.StartTime.HasValue)
                            {
                                if (queryParameters.StartTime.Value.Kind != DateTimeKind.Utc)
                                    queryParameters.StartTime = queryParameters.StartTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                            }

                            if (queryParameters.StopTime.HasValue)
                            {
                                if (queryParameters.StopTime.Value.Kind != DateTimeKind.Utc)
                                    queryParameters.StopTime = queryParameters.StopTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                            }
                        }

                        // Archive bounds, filled only for thumbnail queries on a camera with an
                        // archive-tagged video stream, and used to clamp the query window.
                        DateTime? firstRecordingStartTimeUTC = null;
                        DateTime? lastRecordingStopTimeUTC = null;

                        // Stays null when no camera query runs or the archive returns nothing,
                        // which the UI step treats as leaving the camera recordings unchanged.
                        List<RecordingViewModel> newCameraRecordings = null;
                        if (queryParameters.ContainsQueryType(RecordingsQueryType.CameraRecordings))
                        {
                            try
                            {
                                IEnumerable<Recording> recordings = null;

                                try
                                {
                                    log.DebugFormat("- QUERY THREAD MAIN - Query Parameters StartTime UTC: {0} - Query Parameters StopTime UTC: {1}",
                                        queryParameters.StartTime.HasValue ? queryParameters.StartTime.Value.ToString("yyyy/MM/dd hh:mm:ss.fff") : " from the beginning of the archive",
                                        queryParameters.StopTime.HasValue ? queryParameters.StopTime.Value.ToString("yyyy/MM/dd hh:mm:ss.fff") : " until the end of the archive");

                                    // Reads the archive through a new Stream and takes its whole
                                    // recordings list; a time window is applied afterwards only in
                                    // the first-request case below.
                                    var recordingsStream = new Stream();

                                    recordings = recordingsStream.Recordings;

                                    // Only on the very first request and when configured, the
                                    // playback start is taken from the newest recording instead of
                                    // parameters.StartTimeUTC, and the query window is centred on
                                    // it.
                                    if (parameters.UseTheStartTimeOfTheLastRecordingAsStartTime && isTheFirstRecordingsRequest)
                                    {
                                        try
                                        {
                                            if (recordingsStream.Recordings.Any())
                                            {
                                                // Max of StartTime picks the most recently started
                                                // recording; for example recordings starting 08:00,
                                                // 09:30 and 09:10 give 09:30.
                                                currentTime = recordingsStream.Recordings.Max(r => r.StartTime);
                                                log.DebugFormat("Initial playback start time set at {0} for camera {1}.", currentTime.SpecifyTimeZone(TimeZoneInfo).ToString(Strings.DateTimeAccurateDebugStringFormat), camera);
                                            }
                                            else
                                            {
                                                log.DebugFormat("No recording available for camera {0}. I can not set starttime parameter for playback, basing on the starttime of the last recording available.", camera);
                                                log.DebugFormat("Setting start time parameter for camera playback {0} equal to {1} basing on parameter parameter specified as initialize paramter.", camera, parameters.StartTimeUTC);
                                            }

                                            DateTime queryStartTimeUTC = DateTime.MinValue, queryStopTimeUTC = DateTime.MinValue;
                                            try
                                            {
                                                // Without a newest recording the window cannot be
                                                // placed, so the unfiltered list is kept.
                                                if (currentTime != DateTime.MinValue)
                                                {
                                                    // Fills the tickbar window around currentTime
                                                    // through the ref arguments; both locals start as
                                                    // DateTime.MinValue and are only used if the call
                                                    // returns normally.
                                                    CalculateTickbarRecordingsQueryTimeSpanValues(currentTime, ref queryStartTimeUTC, ref queryStopTimeUTC);

                                                    queryParameters.StartTime = queryStartTimeUTC;
                                                    queryParameters.StopTime = queryStopTimeUTC;

                                                    // Keeps recordings that overlap the window: with a
                                                    // window of 10:00 to 10:30, a recording from 09:50
                                                    // to 10:05 is kept, one ending at 09:59 is dropped,
                                                    // and one still open (no StopTime) is kept when it
                                                    // started before 10:30. The Where is deferred and
                                                    // reads queryParameters each time recordings is
                                                    // enumerated, so the thumbnail clamping further down
                                                    // also affects what it yields.
                                                    recordings = recordingsStream.Recordings.Where(r =>
                                                                                            {
                                                                                                if (r.StartTime < queryParameters.StopTime && (!r.StopTime.HasValue || r.StopTime.Value > queryParameters.StartTime))
                                                                                                    return true;

                                                                                                return false;
                                                                                            });
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                log.Error($"Cannot calculate tickbar timespan values. Details: {ex.Message}", ex);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure while finding the newest recording is only
                                            // logged; currentTime is left unchanged and the
                                            // unfiltered list is used, so the UI step does not
                                            // move the playback time.
                                            log.Debug($"Failed to get the last archive available for camera {camera}", ex);
                                            log.DebugFormat("Setting start time parameter for camera playback {0} equal to {1} basing on parameter parameter specified as initialize paramter.", camera, parameters.StartTimeUTC);
                                        }
                                    }
                                }
                                catch (SparkSdkException ex)
                                {
                                    var errorMessage = string.Format(Strings.SdkCommandSparkSdkException, camera.Camera.Name, "GetArchive", ex.NativeErrorCode, ex.ErrorCode, ex.Message);
                                    log.Error(errorMessage, ex);

                                    ManageSdkSparkSdkException(ex, false);

                                    // Each failure path clears the first-request flag so the
                                    // newest-recording start logic is tried only once, resets the
                                    // busy flag, and skips the rest of the cycle, including the UI
                                    // update.
                                    if (isTheFirstRecordingsRequest)
                                    {
                                        isTheFirstRecordingsRequest = false;
                                    }
                                    IsSparkTickBarToolbarBusy = false;
                                    continue;
                                }
                                catch (WebException ex)
                                {
                                    var errorMessage = string.Format(Strings.SdkCommandWebException, camera.Camera.Name, "GetArchive", ex.Status, ex.Message);
                                    log.Error(errorMessage, ex);

                                    ManageSdkWebException(ex, false);

                                    if (isTheFirstRecordingsRequest)
                                    {
                                        isTheFirstRecordingsRequest = false;
                                    }
                                    IsSparkTickBarToolbarBusy = false;
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    var errorMessage = string.Format(Strings.SdkCommandException, camera.Camera.Name, "GetArchive", ex.Message);
                                    log.Error(errorMessage, ex);

                                    if (isTheFirstRecordingsRequest)
                                    {
                                        isTheFirstRecordingsRequest = false;
                                    }
                                    IsSparkTickBarToolbarBusy = false;

                                    continue;
                                }

                                // After the possibly slow query, a stop ends the loop immediately.
                                if (stopRecordingsQueryThreadEvent.WaitOne(0))
                                    break;

                                // A newer request arrived during the query, so this cycle is
                                // abandoned without publishing and the next WaitAny returns 1 at
                                // once; the busy flag stays set until a later cycle's UI update
                                // clears it.
                                if (recordingsQueryReadyEvent.WaitOne(0))
                                    continue;

                                // Ranges are rebuilt from this query's recordings only when the
                                // buffered type is also requested and buffering is enabled.
                                if (queryParameters.ContainsQueryType(RecordingsQueryType.BufferedRecordings) && IsBufferingEnabled)
                                    cameraBufferedRecordingQueryTimeRanges.Clear();

                                if (recordings.Any())
                                {
                                    if (queryParameters.ContainsQueryType(RecordingsQueryType.Thumbnails))
                                    {
                                        // Archive bounds are computed only when some video stream
                                        // of the camera is tagged Archive.
                                        if (archiveCamera.Camera.VideoInputs.SelectMany(vi => vi.VideoStreams)
                                                         .Where(vs => vs.Tags.Contains(VideoStreamTags.Archive))
                                                         .Any())
                                        {
                                            // Ordered by start time, the first element gives the
                                            // archive start and the last gives its StopTime, which
                                            // may be null for a recording still in progress.
                                            var orderedRecordings = recordings.OrderBy(a => a.StartTime);

                                            var firstRecording = orderedRecordings.FirstOrDefault();
                                            if (firstRecording != null)
                                                firstRecordingStartTimeUTC = firstRecording.StartTime;

                                            var lastRecording = orderedRecordings.LastOrDefault();
                                            if (lastRecording != null)
                                                lastRecordingStopTimeUTC = lastRecording.StopTime;
                                        }
                                    }

                                    newCameraRecordings = new List<RecordingViewModel>();

                                    if (queryParameters.ContainsQueryType(RecordingsQueryType.Thumbnails))
                                    {
                                        // Narrows the query to the archive: a missing start, or
                                        // one before the first recording, becomes that recording's
                                        // start, so a query from 06:00 on an archive starting at
                                        // 07:15 becomes 07:15. Lifted comparisons with null are
                                        // false, which is why the missing case is tested
                                        // separately.
                                        if (firstRecordingStartTimeUTC.HasValue && (queryParameters.StartTime < firstRecordingStartTimeUTC || !queryParameters.StartTime.HasValue))
                                        {
                                            queryParameters.StartTime = firstRecordingStartTimeUTC.Value;
                                        }

                                        // Likewise an unset stop, or one after the last
                                        // recording's stop, becomes that stop; if the last
                                        // recording is still open its StopTime is null and nothing
                                        // changes.
                                        if (lastRecordingStopTimeUTC.HasValue && (queryParameters.StopTime > lastRecordingStopTimeUTC || !queryParameters.StopTime.HasValue))
                                        {
                                            queryParameters.StopTime = lastRecordingStopTimeUTC.Value;
                                        }
                                    }

                                    try
                                    {
                                        BufferedQueryTimeRange cameraBufferedRecordingQueryTimeRange = null;

                                        foreach (var recording in recordings)
                                        {
                                            // Each view model ties the recording to the selected
                                            // encoder's stream and the camera time zone.
                                            var recViewModel = new RecordingViewModel(recording, this.SelectedEncoder.Stream as IRecordedStream, this.TimeZoneInfo);

                                            // The upgradeable read lock lets this thread inspect
                                            // CurrentRecording while plain readers continue, and
                                            // upgrade to a write lock only when it must replace
                                            // it; only one thread at a time can hold the
                                            // upgradeable mode.
                                            currentRecordingsLock.EnterUpgradeableReadLock();

                                            try
                                            {

                                                // When the playing recording is in the new result,
                                                // it is swapped for the fresh view model so
                                                // CurrentRecording is the same instance that goes
                                                // into the new list.
                                                if (CurrentRecording != null &&
                                                CurrentRecording != null && CurrentRecording.IsTheSameRecording(recViewModel))
                                                {
                                                    currentRecordingsLock.EnterWriteLock();
                                                    try
                                                    {
                                                        CurrentRecording = recViewModel;
                                                    }
                                                    finally
                                                    {
                                                        currentRecordingsLock.ExitWriteLock();
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                this.currentRecordingsLock.ExitUpgradeableReadLock();
                                            }

                                            // The list is built in archive order; sorting and
                                            // linking happen after the loop.
                                            newCameraRecordings.Add(recViewModel);

                                            // The merge window is 1000 ms: with a range ending at
                                            // 10:05:00.000, a recording starting at 10:05:00.500
                                            // extends it, while one starting at 10:05:02 opens a
                                            // new range. Only the last range created is
                                            // considered, so merging follows the enumeration order
                                            // of the recordings.
                                            if (queryParameters.ContainsQueryType(RecordingsQueryType.BufferedRecordings) && IsBufferingEnabled)
                                            {
                                                // Merge time ranges that have common parts ...
                                                if (cameraBufferedRecordingQueryTimeRange != null &&
                                                    cameraBufferedRecordingQueryTimeRange.StopTime.AddMilliseconds(1000) > recording.StartTime)
                                                {
                                                    // An open recording (no StopTime) ends the range at
                                                    // the query stop or, when that is unset, at
                                                    // lastCameraUtcTimeMeasured.
                                                    cameraBufferedRecordingQueryTimeRange.StopTime = (recording.StopTime == null) ? (queryParameters.StopTime.HasValue ? queryParameters.StopTime.Value : lastCameraUtcTimeMeasured) : (DateTime)recording.StopTime;
                                                }
                                                else
                                                {
                                                    // The new range is added to the shared list, and
                                                    // later merges change this same object through the
                                                    // reference.
                                                    cameraBufferedRecordingQueryTimeRange = new BufferedQueryTimeRange(recording.StartTime, (recording.StopTime == null) ? (queryParameters.StopTime.HasValue ? queryParameters.StopTime.Value : lastCameraUtcTimeMeasured) : (DateTime)recording.StopTime);

                                                    cameraBufferedRecordingQueryTimeRanges.Add(cameraBufferedRecordingQueryTimeRange);
                                                }
                                            }

                                            // Checked per recording so a stop interrupts long
                                            // result lists; the break leaves the loop with a
                                            // partial list.
                                            if (stopRecordingsQueryThreadEvent.WaitOne(0))
                                                break;

                                            recordingsQueryReadyEvent.WaitOne(0);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex.Message, ex);
                                    }
                                }

                                // Linking is skipped on stop; the UI step's guard also tests the
                                // stop event, so a partial list is not published.
                                if (newCameraRecordings != null && !stopRecordingsQueryThreadEvent.WaitOne(0))
                                {
                                    RecordingViewModel prev = null;
                                    RecordingViewModel skippedRecViewModel = null;
                                    // Builds a doubly linked chain in start-time order. A
                                    // recording whose StartTime does not exceed the last linked
                                    // one is left out of the chain, but its Next points to the
                                    // following linked recording; for A at 10:00, B at 10:00 and C
                                    // at 10:10 this gives A.Next = C, C.Previous = A and B.Next =
                                    // C.
                                    newCameraRecordings.OrderBy(rec => rec.StartTimeUTC).ForEach(
                                        (recViewModel) =>
                                        {
                                            if (prev != null)
                                            {
                                                if (prev.StartTime < recViewModel.StartTime)
                                                {
                                                    recViewModel.PreviousRecordingViewModel = prev;
                                                    prev.NextRecordingViewModel = recViewModel;
                                                    prev = recViewModel;
                                                    if (skippedRecViewModel != null)
                                                    {
                                                        skippedRecViewModel.NextRecordingViewModel = recViewModel;
                                                    }
                                                }
                                                else
                                                {
                                                    skippedRecViewModel = recViewModel;
                                                }
                                            }
                                            else
                                            {
                                                // The first recording starts the chain with no next
                                                // link; its PreviousRecordingViewModel is not
                                                // touched here.
                                                recViewModel.NextRecordingViewModel = null;
                                                prev = recViewModel;
                                            }
                                        });
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(string.Format(Strings.RecordingsQueryThreadError, camera.Camera.Name), ex);
                            }
                        }

                        // Created even when no buffered query runs, so the UI step always receives
                        // a list; an empty list there clears the buffered recordings whenever that
                        // branch applies.
                        List<BufferedRecordingViewModel> newBufferedRecordings = new List<BufferedRecordingViewModel>();

                        // The buffered lookup needs at least one merged range and is skipped while
                        // a stop or a newer request is pending.
                        if (queryParameters.ContainsQueryType(RecordingsQueryType.BufferedRecordings) &&
                            IsBufferingEnabled &&
                            !stopRecordingsQueryThreadEvent.WaitOne(0) && !recordingsQueryReadyEvent.WaitOne(0) &&
                            cameraBufferedRecordingQueryTimeRanges.Count > 0)
                        {
                            try
                            {
                                Stream cameraBufferedRecordingsStream = null;

                                // Refreshes the current buffered recording only while buffering is
                                // active or a start has already been requested.
                                if (IsBuffering || startBufferingAlreadySent)
                                    FindAndSetCurrentBufferedRecording(); // Indipendently if they are or non still into the buffer will be updated automatically when not found

                                if (stopRecordingsQueryThreadEvent.WaitOne(0))
                                    break;

                                var startDateTimeCameraBufferedRecordingQueryAskedTimeRange = cameraBufferedRecordingQueryTimeRanges.Min(r => r.StartTime);
                                var stopDateTimeCameraBufferedRecordingQueryAskedTimeRange = cameraBufferedRecordingQueryTimeRanges.Max(r => r.StopTime);

                                // The buffered recordings come from a new Stream; any failure here
                                // skips the rest of the cycle, including the UI update and the
                                // handshake wait.
                                try
                                {
                                    cameraBufferedRecordingsStream = new Stream();
                                }
                                catch (ArgumentException)
                                {
                                    // do nothing, the current camera datetime was not included, so it is not possible to set the startTime parameter in the filter
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    log.Error(string.Format(Strings.RecordingsQueryThreadErrorWhileGettingBufferedRecordings, this.camera.Camera.Name), ex);
                                    continue;
                                }

                                // Disposal may have happened while the stream was read; breaking
                                // ends the loop before view models are built.
                                if (disposed)
                                    break;

                                if (cameraBufferedRecordingsStream != null && cameraBufferedRecordingsStream.Recordings.Length > 0)
                                {
                                    try
                                    {
                                        // For each merged range, every buffered recording
                                        // overlapping it is copied, clipped to the range and
                                        // wrapped in a view model; a recording overlapping two
                                        // ranges yields one view model per range.
                                        cameraBufferedRecordingQueryTimeRanges.ForEach(queryRange =>
                                        {
                                            cameraBufferedRecordingsStream.Recordings
                                                    .Where(r =>
                                                                                    {
                                                                                        // Four overlap tests: covers the whole range, ends
                                                                                        // inside it, starts inside it, or lies within it. A
                                                                                        // null StopTime makes every comparison involving it
                                                                                        // false, so such a recording is kept only when it
                                                                                        // starts inside the range.
                                                                                        if ((r.StartTime <= queryRange.StartTime && r.StopTime >= queryRange.StopTime) ||
                                                                                            (r.StopTime > queryRange.StartTime && r.StopTime <= queryRange.StopTime) ||
                                                                                            (r.StartTime >= queryRange.StartTime && r.StartTime < queryRange.StopTime) ||
                                                                                            (r.StartTime >= queryRange.StartTime && r.StopTime <= queryRange.StopTime))
                                                                                        {
                                                                                            return true;
                                                                                        }
                                                                                        return false;
                                                                                    })
                                                    .Select(
                                                        originalBufferedRecording =>
                                                            {
                                                                // Only Id and the two times go into a new Recording,
                                                                // so the clipping below changes the copy and not the
                                                                // stream's own objects.
                                                                return new Recording()
                                                                {
                                                                    Id = originalBufferedRecording.Id,
                                                                    StartTime = originalBufferedRecording.StartTime,
                                                                    StopTime = originalBufferedRecording.StopTime
                                                                };

                                                            })
                                                    .ForEach((bufferedRecording) =>
                                                    {
                                                        // Clip start: a recording from 09:50 in a range
                                                        // starting at 10:00 becomes 10:00.
                                                        if (bufferedRecording.StartTime < queryRange.StartTime)
                                                            bufferedRecording.StartTime = queryRange.StartTime;

                                                        BufferedRecordingViewModel recViewModel = null;

                                                        // Clip stop to the earlier of range stop and
                                                        // lastCameraUtcTimeMeasured: with a range of 10:00
                                                        // to 10:30 and a last camera time of 10:20, a
                                                        // recording to 10:40 ends at 10:20. A null StopTime
                                                        // compares as DateTime.MinValue and stays null, and
                                                        // a clipped value is always marked Utc.
                                                        if ((bufferedRecording.StopTime ?? DateTime.MinValue) > queryRange.StopTime ||
                                                            (bufferedRecording.StopTime ?? DateTime.MinValue) > lastCameraUtcTimeMeasured)
                                                            bufferedRecording.StopTime = new DateTime(Math.Min(queryRange.StopTime.Ticks, lastCameraUtcTimeMeasured.Ticks), DateTimeKind.Utc);

                                                        try
                                                        {
                                                            // The Id is derived from the clipped start as a
                                                            // Windows file time, so each clipped piece gets an
                                                            // id tied to its own start; ToFileTimeUtc throws for
                                                            // times before the file-time epoch.
                                                            bufferedRecording.Id = bufferedRecording.StartTime.ToFileTimeUtc().ToString();
                                                        }
                                                        catch (Exception)
                                                        {
                                                            // This return leaves only the lambda for this
                                                            // element, so the other buffered recordings are
                                                            // still processed.
                                                            return;
                                                        }

                                                        recViewModel = new BufferedRecordingViewModel(bufferedRecording, this.SelectedEncoder.Stream as IRecordedStream, this.TimeZoneInfo);

                                                        currentRecordingsLock.EnterUpgradeableReadLock();
                                                        try
                                                        {
                                                            // Same swap as for camera recordings, but only when
                                                            // the playing recording is a buffered one; the write
                                                            // lock is held while the playing-versus-buffering
                                                            // state is re-evaluated.
                                                            if (CurrentRecording != null &&
                                                                    CurrentRecording is BufferedRecordingViewModel &&
                                                                    CurrentRecording.IsTheSameRecording(recViewModel))
                                                            {
                                                                currentRecordingsLock.EnterWriteLock();
                                                                try
                                                                {
                                                                    CurrentRecording = recViewModel;
                                                                    EvaluateIsPlayingRecordingTheBufferingRecording();
                                                                }
                                                                finally
                                                                {
                                                                    currentRecordingsLock.ExitWriteLock();
                                                                }
                                                            }

                                                            // When the recording being buffered is replaced, its
                                                            // BufferingRequestedStartTime is carried over to the
                                                            // fresh view model.
                                                            if (CurrentBufferedRecording != null &&
                                                                    CurrentBufferedRecording.IsTheSameRecording(recViewModel))
                                                            {
                                                                recViewModel.SetBufferingRequestedStartTime(CurrentBufferedRecording.BufferingRequestedStartTime);

                                                                currentRecordingsLock.EnterWriteLock();
                                                                try
                                                                {
                                                                    CurrentBufferedRecording = recViewModel;
                                                                    EvaluateIsPlayingRecordingTheBufferingRecording();
                                                                }
                                                                finally
                                                                {
                                                                    currentRecordingsLock.ExitWriteLock();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // All other buffered view models are initialized
                                                                // again with the same recording, stream and time
                                                                // zone used to construct them.
                                                                recViewModel.Initialize(bufferedRecording, this.SelectedEncoder.Stream as IRecordedStream, this.TimeZoneInfo);
                                                            }
                                                        }
                                                        finally
                                                        {
                                                            this.currentRecordingsLock.ExitUpgradeableReadLock();
                                                        }

                                                        newBufferedRecordings.Add(recViewModel);
                                                    });
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex.Message, ex);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(string.Format(Strings.RecordingsQueryThreadErrorWhileGettingBufferedRecordings, this.camera.Camera.Name), ex);
                            }
                        }

                        // Captured before the flag is cleared because the UI callback runs later
                        // and needs to know whether this cycle was the first request.
                        bool wasTheFirstRecordingsRequest = isTheFirstRecordingsRequest;

                        if (isTheFirstRecordingsRequest)
                            isTheFirstRecordingsRequest = false;

                        // The queryParameters field is overwritten on the next cycle, possibly
                        // before the dispatcher runs the callback, so the callback works on a
                        // clone.
                        RecordingQueryParameters lastQueryParameters = queryParameters.Clone() as RecordingQueryParameters;

                        // Publishing runs on the UI thread; the second delegate decides whether
                        // the update runs and, when it refuses, still sets the handshake event so
                        // the wait below does not block.
                        dispatcher.SafeAccessAsync(() =>
                        {
                            // The first update after the camera becomes ready resets the frame
                            // timestamp and, at the end, triggers SearchAllRecordings.
                            bool wasFirstRecordingsUpdateAfterCameraReady = firstRecordingsUpdateAfterCameraReady;

                            if (firstRecordingsUpdateAfterCameraReady)
                            {
                                firstRecordingsUpdateAfterCameraReady = false;
                                previousRecordingsViewModelUpdateGetFrameTimestamp = DateTime.MinValue;
                            }

                            // Applies the newest-recording start found on the first request: both
                            // the playback time and the reference time for new SDK requests jump
                            // to it.
                            if (wasTheFirstRecordingsRequest && parameters.UseTheStartTimeOfTheLastRecordingAsStartTime && currentTime != DateTime.MinValue)
                            {
                                timeUTCToReferenceForNewSdkRequest = CurrentTimeUTC = currentTime;
                                previousRecordingsViewModelUpdateGetFrameTimestamp = DateTime.MinValue;
                            }

                            // Camera recordings are replaced only when they were queried and a
                            // list exists; if recordingsObjectLock cannot be taken within 1000 ms
                            // the update is skipped for this cycle.
                            if (lastQueryParameters.ContainsQueryType(RecordingsQueryType.CameraRecordings) && newCameraRecordings != null &&
                                this.recordingsObjectLock.TryEnterWriteLock(1000))
                            {
                                try
                                {
                                    ClearCameraRecordings();

                                    // When the camera is unreachable the list is cleared and not
                                    // refilled.
                                    if (!this.IsCameraUnreachable)
                                    {
                                        CameraRecordings = newCameraRecordings; ;

                                        // After the refresh, archive playback stops if no camera
                                        // recording covers CurrentTimeUTC any more; buffered
                                        // playback, a stopped player and SparkProtocolCamera
                                        // archives are excluded.
                                        if (!this.IsBufferedCameraThePlaybackSource && !this.IsStopped &&
                                                !(archiveCamera is Spark.Cameras.SparkProtocolCamera) &&
                                                FindCameraRecordingViewModel(this.SelectedEncoder.Uid, CurrentTimeUTC) == null)
                                        {
                                            log.WarnFormat("We are playing a recording but the camera recording is not present anymore in CurrentTimeUTC = {0}. We need to stop.", this.CurrentTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat));

                                            Stop();
                                        }
                                    }
                                }
                                finally
                                {
                                    if (this.recordingsObjectLock.IsWriteLockHeld)
                                        this.recordingsObjectLock.ExitWriteLock();
                                }
                            }

                            // Buffered recordings are replaced unless refreshing is suspended
                            // until buffering starts; as with camera recordings they are cleared
                            // but not refilled for an unreachable camera.
                            if (lastQueryParameters.ContainsQueryType(RecordingsQueryType.BufferedRecordings) && IsBufferingEnabled && !suspendBufferedRecordingsQueryUntilTheBufferingStarts && newBufferedRecordings != null)
                            {
                                ClearBufferedRecordings();

                                if (!this.IsCameraUnreachable)
                                    BufferedRecordings = newBufferedRecordings;
                            }

                            // Releases the worker thread waiting on the handshake event.
                            bufferedRecordingsUpdated.Set();

                            if (IsSparkTickBarToolbarBusy)
                                IsSparkTickBarToolbarBusy = false;

                            // Runs after both lists have been replaced.
                            if (wasFirstRecordingsUpdateAfterCameraReady)
                                SearchAllRecordings();
                        }, () =>
                        {
                            // The update is refused when disposed, stopping, superseded by a newer
                            // request, or when the query had neither camera nor buffered type, for
                            // example QueryType None.
                            bool canAccess = !disposed && !stopRecordingsQueryThreadEvent.WaitOne(0) && !recordingsQueryReadyEvent.WaitOne(0) && (lastQueryParameters.ContainsQueryType(RecordingsQueryType.CameraRecordings) || lastQueryParameters.ContainsQueryType(RecordingsQueryType.BufferedRecordings));

                            // A refused update still sets the handshake event, so the worker's
                            // WaitAny returns index 2 instead of waiting.
                            if (!canAccess && !disposed && bufferedRecordingsUpdated != null)
                                bufferedRecordingsUpdated.Set();

                            return canAccess;
                        }); // mediamanager thread -> ui thread

                        // Wait until the update is done ...
                        if (lastQueryParameters.ContainsQueryType(RecordingsQueryType.BufferedRecordings))
                        {
                            try
                            {
                                // Untimed wait: index 0 is stop, 1 a newer request and 2 the
                                // finished UI update; the post-update checks run only for 2.
                                waitOneResult = WaitHandle.WaitAny(recordingThreadWaitOneHandlesWithWaitRecordingsUpdated);

                                if (waitOneResult == 2 && !disposed)
                                {
                                    // These checks run only after the new buffered list is in
                                    // place on the UI side.
                                    CheckAndAutoStartBufferingOnPlaybackReachingBufferedRecordingEnd();

                                    if (IsBuffering)
                                    {
                                        CheckAndAutoStartPlayOfBufferedRecordingOnBufferingUpdate();
                                        CheckAndAutoStopBuffering();
                                    }

                                    // Stops buffered playback when no buffered recording covers
                                    // CurrentTimeUTC any more; it applies only while local data is
                                    // expected at the current time and that time is before the
                                    // latest measured camera time.
                                    if (this.IsBufferedCameraThePlaybackSource && !this.IsStopped && this.IsLocallyDownloadedInCurrentTime && this.CurrentTimeUTC < this.lastCameraUtcTimeMeasured && FindBufferedRecordingViewModel(this.SelectedEncoder.Uid, CurrentTimeUTC) == null)
                                    {
                                        log.WarnFormat("We are playing a buffered recording but the buffered recording is not present anymore in CurrentTimeUTC = {0}. We need to stop.", this.CurrentTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat));

                                        Stop();


                                        // The flag is cleared on the UI thread, guarded like the
                                        // other updates.
                                        dispatcher.SafeAccessAsync(() =>
                                        {
                                            IsLocallyDownloadedInCurrentTime = false;
                                        }, () => !disposed && !stopRecordingsQueryThreadEvent.WaitOne(0) && !recordingsQueryReadyEvent.WaitOne(0));
                                    }

                                    // Reset only after a completed update, so the next buffered
                                    // query waits for its own update.
                                    bufferedRecordingsUpdated.Reset();
                                }
                            }
                            catch (Exception)
                            {
                                // ignore this eception, it happens when the thread is terminated while the dispose is running (and we are trying to quick the ui, not waiting for the thread finished at dispose, and the wait handle are disposed before the thread still running can ended)...
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error outside the inner handlers ends the worker instead of continuing the
                // loop.
                log.Error($"Error in recordingsQueryThreadMain, probably the thread is terminated while the instance was already been disposed (trying to speed up the UI).", ex);
            }

            // Runs after both normal exit and the outer catch; the handshake event belongs to this
            // method and is released here.
            bufferedRecordingsUpdated.Close();
            bufferedRecordingsUpdated.Dispose();
            bufferedRecordingsUpdated = null;

            // Marks the worker as no longer downloading once it has finished.
            isDownloadingThreadRunning = false;
        }
    }
}
