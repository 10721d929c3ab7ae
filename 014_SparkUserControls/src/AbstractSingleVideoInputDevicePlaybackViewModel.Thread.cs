using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Spark.UserControls.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>
    /// The recordings query thread of the playback tile: it takes the last query queued by GetRecordingsAndAlarms
    /// and asks the selected recorded stream for the recordings of the range, which become the timeline's
    /// <see cref="CameraRecordings"/>.
    /// </summary>
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel
    {
        private void recordingsQueryThreadMain()
        {
            var waitHandles = new WaitHandle[] { this.stopRecordingsQueryThreadEvent, this.recordingsQueryReadyEvent };

            try
            {
                while (WaitHandle.WaitAny(waitHandles) == 1)
                {
                    RecordingQueryParameters query;
                    lock (this.recordingsQueryQueueLock)
                    {
                        query = this.recordingsQueryQueue.Count > 0 ? this.recordingsQueryQueue.Dequeue() : null;
                        if (this.recordingsQueryQueue.Count == 0)
                        {
                            this.recordingsQueryReadyEvent.Reset();
                        }
                    }

                    if (query == null)
                    {
                        continue;
                    }

                    this.queryParameters = query;
                    this.isDownloadingThreadRunning = true;
                    try
                    {
                        if (query.ContainsQueryType(RecordingsQueryType.CameraRecordings) || query.ContainsQueryType(RecordingsQueryType.LastRecording))
                        {
                            QueryCameraRecordings(query);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Recordings query failed", ex);
                    }
                    finally
                    {
                        this.isDownloadingThreadRunning = false;
                        this.dispatcher.SafeAccessAsync(() => IsSparkTickBarToolbarBusy = false, () => !this.disposed);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // the events were closed while disposing: the thread ends
            }
        }

        private void QueryCameraRecordings(RecordingQueryParameters query)
        {
            var recordedStream = this.selectedRecordedStream;
            if (recordedStream == null)
            {
                return;
            }

            this.dispatcher.SafeAccessAsync(() => IsSparkTickBarToolbarBusy = true, () => !this.disposed);

            var begin = query.StartTime ?? DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
            var end = query.StopTime ?? DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);
            var result = recordedStream.GetRecordingTimestamps(begin, end, TimeSpan.Zero).Result;

            if (this.stopRecordingsQueryThreadEvent.WaitOne(0) || !result.CommandSent || !result.AnswerReceived)
            {
                return;
            }

            var recordings = result.Timestamps
                .OrderBy(t => t.StartTimeUTC)
                .Select(t => new RecordingTimeRange(t.StartTimeUTC, t.StopTimeUTC, TimeZoneInfo))
                .ToList();

            var moveToLastRecording = this.isTheFirstRecordingsRequest && this.parameters != null &&
                                      this.parameters.UseTheStartTimeOfTheLastRecordingAsStartTime && recordings.Any();
            this.isTheFirstRecordingsRequest = false;

            this.dispatcher.SafeAccess(DispatcherPriority.Normal, () =>
            {
                ClearCameraRecordings();
                CameraRecordings = recordings;

                if (moveToLastRecording)
                {
                    MoveCurrentTimeTo(recordings.Last().StartTimeUTC);
                }
                else
                {
                    RecordingsViewModelUpdate();
                }
            }, () => !this.disposed);
        }
    }
}
