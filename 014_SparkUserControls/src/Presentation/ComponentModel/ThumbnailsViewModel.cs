/*
 * Keeps a time-sorted set of video thumbnails for one recorded stream and reports download
 * progress as a player fills it. Setting ThumbnailsStream creates a thumbnails player, and
 * swapping players moves the event handlers and releases the old player. DownloadThumbnails asks
 * the stream for its recording ranges on a background task and then starts the player. Each frame
 * the player delivers becomes a frozen bitmap that is stored under its UTC time, and the
 * percentage downloaded is worked out from those ranges. Stop requests go through a shared reset
 * event that the task and the frame handler poll, and a reader-writer lock guards the sorted list
 * across threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;
using Spark.DAL;
using Topics.Radical.Linq;
using log4net;
using PixelFormats = System.Windows.Media.PixelFormats;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class ThumbnailsViewModel : AbstractViewModel
    {
        /// <summary>
        /// Step in percent between progress events: with the counter at 1, 2 and 3 the thresholds
        /// are 5%, 10% and 15%.
        /// </summary>
        private const double PROGRESS_UPDATE_EVENT_PERCENTAGE_INTERVAL = 5;

        private static readonly ILog log = LogManager.GetLogger(typeof(ThumbnailsViewModel));
        /// <summary>
        /// Keyed by UTC frame time, so values come out in chronological order; every access goes
        /// through thumbnailsLock because frames arrive on the player's thread.
        /// </summary>
        private SortedList<DateTime, Thumbnail> thumbnails;
        private ReaderWriterLockSlim thumbnailsLock;
        /// <summary>
        /// Thumbnails not yet reported by a progress event; emptied each time one is raised.
        /// </summary>
        private List<Thumbnail> thumbnailsAddedSinceLastProgressUpdate;
        /// <summary>
        /// Thumbnails not yet reported by a stop event; it is cleared only when the stop event
        /// fires, not when a new download starts.
        /// </summary>
        private List<Thumbnail> thumbnailsAddedSinceStopDownload;
        private TimeSpan totalThumbnailsDuration;
        /// <summary>
        /// Sum of the full durations of the recording ranges the frames have already moved past;
        /// the offset into the current range is added to it per frame.
        /// </summary>
        private TimeSpan downloadedThumbnailsDuration;
        private IEnumerable<TimeRange> thumbnailsRecordings;
        private TimeRange currentDownloadingTimeRange;
        /// <summary>
        /// Index of the next progress threshold, multiplied by the interval; it starts at 1 and
        /// goes up by one for each progress event raised.
        /// </summary>
        private UInt16 thumnailsProgressSignaledEventsNumber;
        private Task downloadTask;
        /// <summary>
        /// Set to ask a running download to stop and reset when a new one starts; WaitOne(0) polls
        /// it without blocking.
        /// </summary>
        private ManualResetEvent stopDownloadEvent;
        /// <summary>
        /// The stream that created the current player, kept so the player can be released back to
        /// that stream after ThumbnailsStream has changed.
        /// </summary>
        private IRecordedStream playerStream;
        private Boolean disposed;

        public ThumbnailsViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            thumbnails = new SortedList<DateTime, Thumbnail>();
            thumbnailsLock = new ReaderWriterLockSlim();
            thumbnailsAddedSinceLastProgressUpdate = new List<Thumbnail>();
            thumbnailsAddedSinceStopDownload = new List<Thumbnail>();
            totalThumbnailsDuration = TimeSpan.Zero;
            downloadedThumbnailsDuration = TimeSpan.Zero;
            thumbnailsRecordings = null;
            currentDownloadingTimeRange = null;
            thumnailsProgressSignaledEventsNumber = 1;
            downloadTask = null;
            stopDownloadEvent = new ManualResetEvent(false);
            disposed = false;
            // Stream and player start as null, so CanDownloadThumbnails is false until a stream is
            // assigned.
            SetInitialPropertyValue(() => ThumbnailsStream, () => null);
            SetInitialPropertyValue(() => ThumbnailsPlayer, () => null);
            SetInitialPropertyValue(() => ThumbnailsDownloadPercentage, 0.0);
            TimeZoneInfo = System.TimeZoneInfo.Local;
            IsDownloadingThumbnails = false;
            // Any change of stream stops the download, clears the list and builds a new player,
            // and that player change then sets off the handler on the next line.
            GetPropertyMetadata(() => ThumbnailsStream).OnChanged((pvc) => CascadeNotificationThumbnailsStream(pvc.OldValue));
            GetPropertyMetadata(() => ThumbnailsPlayer).OnChanged((pvc) => CascadeNotificationThumbnailsPlayer(pvc.OldValue));
        }

        /// <summary>
        /// Stops any running download and empties the list before the stream is swapped, so
        /// thumbnails from the old stream never mix with the new one.
        /// </summary>
        public virtual void Initialize(IRecordedStream thumbnailsStream)
        {
            if (CanWaitForStopDownload)
            {
                WaitForStopDownload();
            }
            ClearThumbnails();
            ThumbnailsStream = thumbnailsStream;
        }

        public IRecordedStream ThumbnailsStream { get { return GetPropertyValue(() => ThumbnailsStream); } private set { SetPropertyValue(() => ThumbnailsStream, value); } }
        private IThumbnailsPlayer ThumbnailsPlayer { get { return GetPropertyValue(() => ThumbnailsPlayer); } set { SetPropertyValue(() => ThumbnailsPlayer, value); } }
        public TimeZoneInfo TimeZoneInfo { get; set; }
        /// <summary>
        /// Gives back a copied array, so callers can enumerate it after the read lock is released
        /// while frames keep being added. It is empty once the object is disposed.
        /// </summary>
        public IEnumerable<Thumbnail> ThumbnailsList
        {
            get
            {
                if (disposed)
                {
                    return new Thumbnail[0];
                }
                thumbnailsLock.EnterReadLock();
                try
                {
                    return thumbnails.Values.ToArray().AsReadOnly();
                }
                finally
                {
                    thumbnailsLock.ExitReadLock();
                }
            }
        }
        public Double ThumbnailsDownloadPercentage { get { return GetPropertyValue(() => ThumbnailsDownloadPercentage); } set { SetPropertyValue(() => ThumbnailsDownloadPercentage, value); } }
        public Boolean IsDownloadingThumbnails { get; set; }


        /// <summary>
        /// Also true only once the player reports CanStart, so bindings refresh through
        /// Player_OnCanStartChanged.
        /// </summary>
        public Boolean CanDownloadThumbnails
        {
            get
            {
                return (!disposed) && (ThumbnailsStream != null) && (ThumbnailsPlayer != null) && (ThumbnailsPlayer.CanStart);
            }
        }
        /// <summary>
        /// Does nothing unless the player can start. Local times are turned into UTC first, and the
        /// slow work runs on a task stored in downloadTask so WaitForStopDownload can wait on it.
        /// Thumbnails already in the list are kept; only the progress state is reset.
        /// </summary>
        public void DownloadThumbnails(DateTime startTime, DateTime? stopTime, UInt32 thumbnailsIntervalInMilliseconds)
        {
            if ((disposed == false) && (ThumbnailsPlayer != null) && (ThumbnailsPlayer.CanStart))
            {
                // Clears any earlier stop request; otherwise the task would end at its first
                // check.
                stopDownloadEvent.Reset();
                // Shared end path for the task's failure and stop branches: it clears the busy
                // flag and raises the stop event with whatever was collected.
                Action signalDownloadStopped = new Action(() =>
                {
                    IsDownloadingThumbnails = false;
                    FireOnThumbnailsDownloadStop();
                });
                totalThumbnailsDuration = TimeSpan.Zero;
                downloadedThumbnailsDuration = TimeSpan.Zero;
                thumbnailsAddedSinceLastProgressUpdate.Clear();
                thumbnailsRecordings = null;
                currentDownloadingTimeRange = null;
                thumnailsProgressSignaledEventsNumber = 1;
                // Times that are not already UTC are read as wall-clock times in TimeZoneInfo,
                // which is the local zone unless a caller sets it.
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
                downloadTask = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // A stop that arrives before the task runs ends it quietly, with no start
                        // or stop event.
                        if (disposed || (!disposed && stopDownloadEvent.WaitOne(0)))
                        {
                            return;
                        }
                        IsDownloadingThumbnails = true;
                        FireOnThumbnailsDownloadStart();
                        log.DebugFormat("DownloadThumbnails - Query Parameters StartTime UTC: {0} - Query Parameters StopTime UTC: {1} - RecordedStream: {2} ({3})",
                            startTime.ToString("yyyy/MM/dd HH:mm:ss.fff"),
                            stopTime.HasValue ? stopTime.Value.ToString("yyyy/MM/dd HH:mm:ss.fff") : " until the end of the archive",
                            ThumbnailsStream?.Name,
                            ThumbnailsStream?.Uid);
                        // With no stop time the query runs up to DateTime.MaxValue, so it covers
                        // the rest of the archive. The task blocks on the result next.
                        Task<RecordingTimeStampsResult> result = ThumbnailsStream.GetRecordingTimestamps(startTime, stopTime.HasValue ? stopTime.Value : DateTime.MaxValue, TimeSpan.Zero);
                        result.Wait();
                        // A stop can arrive during the query, so it is checked again before the
                        // player is started.
                        if (disposed || (!disposed && stopDownloadEvent.WaitOne(0)))
                        {
                            signalDownloadStopped();
                            return;
                        }
                        if (result.Result.CommandSent == false)
                        {
                            log.Error(String.Format("DownloadThumbnails - GetRecordingTimestamps on stream {0} NOT SENT.", ThumbnailsStream?.Name));
                            signalDownloadStopped();
                            return;
                        }
                        if (result.Result.AnswerReceived == false)
                        {
                            log.Error(String.Format("DownloadThumbnails - GetRecordingTimestamps on stream {0} NO ANSWER RECEIVED.", ThumbnailsStream?.Name));
                            signalDownloadStopped();
                            return;
                        }
                        thumbnailsRecordings = result.Result.Timestamps;
                        // With no recordings in the range, the player is never started, so no
                        // frames come and the stop event is raised right away.
                        if (thumbnailsRecordings.Any())
                        {
                            log.DebugFormat("DownloadThumbnails - from: {0} - to: {1} - Interval: {2} ms. - RecordedStream {3}(Uid: {4}).",
                                startTime.ToString(Spark.Localization.Strings.DateTimeAccurateDebugStringFormat),
                                (stopTime.HasValue ? stopTime.Value.ToString(Spark.Localization.Strings.DateTimeAccurateDebugStringFormat) : "to the end of the archive"),
                                thumbnailsIntervalInMilliseconds,
                                ThumbnailsStream?.Name,
                                ThumbnailsStream?.Uid);
                            // The denominator for the percentage: for ranges of 60 s and 40 s it
                            // is 100 s.
                            totalThumbnailsDuration = TimeSpan.FromTicks(thumbnailsRecordings.Sum(tr => tr.Duration.Ticks));
                            // From here frames come in through Player_OnNewVideoFrameBuffer, and
                            // the end is reported through Player_OnStop.
                            ThumbnailsPlayer.Start(startTime, stopTime, thumbnailsIntervalInMilliseconds);
                        }
                        else
                        {
                            log.Debug(String.Format("DownloadThumbnails - there are no recordings for the thumbnails stream {0}. Download terminated.", ThumbnailsStream?.Name));
                            signalDownloadStopped();
                        }
                    }
                    catch (Exception ex)
                    {
                        String excMessage = String.Format(Spark.Localization.Strings.SdkCommandException, ThumbnailsStream?.Name, "GetRecordingTimestamps", ex.Message);
                        log.Error(excMessage, ex);
                        signalDownloadStopped();
                    }
                });
            }
        }

        public Boolean CanStopDownload
        {
            get
            {
                return (!disposed) && (ThumbnailsStream != null) && (ThumbnailsPlayer != null) && (ThumbnailsPlayer.CanStop);
            }
        }
        /// <summary>
        /// Sets the stop flag first so the frame handler drops late frames, then asks the player to
        /// stop without waiting; the stop event later comes from Player_OnStop.
        /// </summary>
        public virtual void StopDownload()
        {
            if ((disposed == false) && (ThumbnailsPlayer != null))
            {
                stopDownloadEvent.Set();
                try
                {
                    if (ThumbnailsPlayer.CanStop)
                    {
                        ThumbnailsPlayer.Stop();
                    }
                }
                catch (Exception ex)
                {
                    log.Error(String.Format("Error while executing thumbnails StopDownload(). Details: {0}", ex.Message), ex);
                }
            }
        }
        /// <summary>
        /// The same condition as CanStopDownload; a separate property change is raised for it.
        /// </summary>
        public Boolean CanWaitForStopDownload
        {
            get
            {
                return CanStopDownload;
            }
        }
        /// <summary>
        /// Blocks until the background task and the player have both finished. If the player could
        /// still stop, stopCompleted turns false and the progress and stop events are left to
        /// Player_OnStop; otherwise this method raises them itself.
        /// </summary>
        public void WaitForStopDownload()
        {
            if ((disposed == false) && (ThumbnailsPlayer != null))
            {
                stopDownloadEvent.Set();
                Boolean stopCompleted = true;
                try
                {
                    // Waits for the task first, so a task that has not yet called Start cannot
                    // start the player after WaitForStop returns.
                    if ((downloadTask != null) && (downloadTask.Status != TaskStatus.Canceled))
                    {
                        downloadTask.Wait();
                    }
                    if (ThumbnailsPlayer.CanStop)
                    {
                        stopCompleted = false;
                        ThumbnailsPlayer.WaitForStop();
                    }
                }
                catch (Exception ex)
                {
                    log.Error(String.Format("Error while executing thumbnails WaitForStop(). Details: {0}", ex.Message), ex);
                }
                IsDownloadingThumbnails = false;
                if (disposed == false && stopCompleted)
                {
                    FireOnThumbnailsDownloadProgress();
                    FireOnThumbnailsDownloadStop();
                }
            }
        }

        /// <summary>
        /// Looks at the window [t - interval, t] and returns the latest key in it. With thumbnails
        /// at 10:00:00 and 10:00:05, t = 10:00:07 and 5000 ms, the window is 10:00:02–10:00:07, so
        /// it returns 10:00:05. An empty window yields the default pair, whose Value is null.
        /// </summary>
        public Thumbnail GetFirstThumbnailBeforeDateTime(DateTime utcThumbnailDateTime, UInt32 millisecondsBetweenTwoThumbs)
        {
            if (disposed)
            {
                return null;
            }
            thumbnailsLock.EnterReadLock();
            try
            {
                if (thumbnails.Count == 0)
                {
                    return null;
                }
                DateTime lowTh = utcThumbnailDateTime.AddMilliseconds(-millisecondsBetweenTwoThumbs);
                return thumbnails.Where(kvp => (kvp.Key >= lowTh) && (kvp.Key <= utcThumbnailDateTime)).LastOrDefault().Value;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("GetThumbnail() - {0}", ex.Message, ex);
                return null;
            }
            finally
            {
                thumbnailsLock.ExitReadLock();
            }
        }
        /// <summary>
        /// Looks at the half-open window (t, t + interval], so a thumbnail exactly at t is left
        /// out. It returns the earliest match, or null when none is found.
        /// </summary>
        public Thumbnail GetFirstThumbnailAfterDateTime(DateTime utcThumbnailDateTime, UInt32 millisecondsBetweenTwoThumbs)
        {
            if (disposed)
            {
                return null;
            }
            thumbnailsLock.EnterReadLock();
            try
            {
                if (thumbnails.Count == 0)
                {
                    return null;
                }
                DateTime hiTh = utcThumbnailDateTime.AddMilliseconds(millisecondsBetweenTwoThumbs);
                return thumbnails.Where(kvp => (kvp.Key > utcThumbnailDateTime) && (kvp.Key <= hiTh)).FirstOrDefault().Value;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("GetThumbnail() - {0}", ex.Message, ex);
                return null;
            }
            finally
            {
                thumbnailsLock.ExitReadLock();
            }
        }
        /// <summary>
        /// DateTime.MinValue means the list is empty.
        /// </summary>
        public DateTime GetLastThumbnailDateTime()
        {
            thumbnailsLock.EnterReadLock();
            try
            {
                if (thumbnails.Count > 0)
                {
                    return thumbnails.Keys.Last();
                }
                return DateTime.MinValue;
            }
            finally
            {
                thumbnailsLock.ExitReadLock();
            }
        }
        /// <summary>
        /// The cleared event is raised only when something was removed, and it runs while the write
        /// lock is held.
        /// </summary>
        public void ClearThumbnails()
        {
            if (disposed)
            {
                return;
            }
            thumbnailsLock.EnterWriteLock();
            try
            {
                if (thumbnails.Count > 0)
                {
                    thumbnails.Clear();
                    FireOnThumbnailsListCleared();
                }
            }
            finally
            {
                thumbnailsLock.ExitWriteLock();
            }
        }

        #region Events

        /// <summary>
        /// Carries the thumbnails added since the last stop event and the percentage reached.
        /// </summary>
        public class ThumbnailsDownloadStopEventArgs : EventArgs
        {
            public ThumbnailsDownloadStopEventArgs(IEnumerable<Thumbnail> thumbnails, Double percentage)
            {
                this.Thumbnails = thumbnails;
                this.Percentage = percentage;
            }

            public IEnumerable<Thumbnail> Thumbnails { get; private set; }
            public Double Percentage { get; private set; }
        }
        public delegate void ThumbnailsDownloadStopDelegateHandle(object sender, ThumbnailsDownloadStopEventArgs e);
        public event EventHandler OnThumbnailsDownloadStart;
        public event ThumbnailsDownloadStopDelegateHandle OnThumbnailsDownloadStop;

        /// <summary>
        /// Carries the batch added since the last progress event and the current percentage.
        /// </summary>
        public class ThumbnailsDownloadProgressEventArgs : EventArgs
        {
            public ThumbnailsDownloadProgressEventArgs(IEnumerable<Thumbnail> thumbnails, Double percentage)
            {
                this.Thumbnails = thumbnails;
                this.Percentage = percentage;
            }

            public IEnumerable<Thumbnail> Thumbnails { get; private set; }
            public Double Percentage { get; private set; }
        }
        public delegate void ThumbnailsDownloadProgressDelegateHandle(object sender, ThumbnailsDownloadProgressEventArgs e);
        public event ThumbnailsDownloadProgressDelegateHandle OnThumbnailsDownloadProgress;
        public event EventHandler OnThumbnailsListCleared;

        #region Firing

        protected void FireOnThumbnailsDownloadStart()
        {
            if (OnThumbnailsDownloadStart != null)
            {
                OnThumbnailsDownloadStart(this, EventArgs.Empty);
            }
            log.Debug(String.Format("Download thumbanils start for stream {0} (Uid: {1}).", ThumbnailsStream?.Name, ThumbnailsStream?.Uid));
        }
        /// <summary>
        /// Hands out a copy of the since-stop list and then empties it, so each thumbnail goes out
        /// in at most one stop event.
        /// </summary>
        protected void FireOnThumbnailsDownloadStop()
        {
            if (OnThumbnailsDownloadStop != null)
            {
                OnThumbnailsDownloadStop(this, new ThumbnailsDownloadStopEventArgs(thumbnailsAddedSinceStopDownload.ToArray().AsReadOnly(), ThumbnailsDownloadPercentage));
            }
            thumbnailsAddedSinceStopDownload.Clear();
            log.Debug(String.Format("Download thumbanils stop for stream {0} (Uid: {1}).", ThumbnailsStream?.Name, ThumbnailsStream?.Uid));
        }
        protected void FireOnThumbnailsListCleared()
        {
            if (OnThumbnailsListCleared != null)
            {
                OnThumbnailsListCleared(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// An empty batch raises nothing and leaves the threshold counter as it is. Otherwise the
        /// counter moves one step, so the next event needs another 5%.
        /// </summary>
        protected void FireOnThumbnailsDownloadProgress()
        {
            if (thumbnailsAddedSinceLastProgressUpdate.Count == 0)
            {
                return;
            }
            if (OnThumbnailsDownloadProgress != null)
            {
                OnThumbnailsDownloadProgress(this, new ThumbnailsDownloadProgressEventArgs(thumbnailsAddedSinceLastProgressUpdate.ToArray().AsReadOnly(), ThumbnailsDownloadPercentage));
            }
            thumbnailsAddedSinceLastProgressUpdate.Clear();
            thumnailsProgressSignaledEventsNumber++;
        }

        #endregion

        #endregion

        #region Helper Procedures

        /// <summary>
        /// The GPU decoding flag is read from application settings each time a player is built. A
        /// null stream gives a null player, which turns off downloading.
        /// </summary>
        private IThumbnailsPlayer CreatePlayer(IRecordedStream stream)
        {
            if (stream != null)
            {
                ThumbnailsPlayerParameters thumbnailsPlayerParameters = new ThumbnailsPlayerParameters()
                {
                    GpuDecoding = Spark.DAL.Properties.Settings.Default.GPUDecoding
                };
                return stream.CreateThumbnailsPlayer(thumbnailsPlayerParameters);
            }
            return null;
        }
        /// <summary>
        /// Releases through playerStream, the stream that created the player, not through the
        /// current ThumbnailsStream.
        /// </summary>
        private void ReleasePlayer(IThumbnailsPlayer player)
        {
            if ((playerStream != null) && (player != null))
            {
                playerStream.ReleasePlayer(player);
            }
        }
        /// <summary>
        /// Four handlers are hooked: start and stop availability, new frames and end of playback.
        /// DetachThumbnailsPlayerEventHandlers removes the same four.
        /// </summary>
        private void AttachThumbnailsPlayerEventHandlers(IThumbnailsPlayer player)
        {
            if (player != null)
            {
                player.OnCanStartChanged += new OnCanExecutePlayerOperationsChangedEventHanlder(Player_OnCanStartChanged);
                player.OnCanStopChanged += new OnCanExecutePlayerOperationsChangedEventHanlder(Player_OnCanStopChanged);
                player.OnNewVideoFrameBuffer += new OnNewVideoFrameBufferEventHandler(Player_OnNewVideoFrameBuffer);
                player.OnStop += new EventHandler(Player_OnStop);
            }
        }
        private void DetachThumbnailsPlayerEventHandlers(IThumbnailsPlayer player)
        {
            if (player != null)
            {
                player.OnCanStartChanged -= new OnCanExecutePlayerOperationsChangedEventHanlder(Player_OnCanStartChanged);
                player.OnCanStopChanged -= new OnCanExecutePlayerOperationsChangedEventHanlder(Player_OnCanStopChanged);
                player.OnNewVideoFrameBuffer -= new OnNewVideoFrameBufferEventHandler(Player_OnNewVideoFrameBuffer);
                player.OnStop -= new EventHandler(Player_OnStop);
            }
        }
        /// <summary>
        /// Player events may come on any thread, so the property change is sent through the
        /// dispatcher with a not-disposed condition.
        /// </summary>
        private void Player_OnCanStartChanged(object sender, CanExecutePlayerOperationsChangedEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                OnPropertyChanged(() => CanDownloadThumbnails);
            }, () => (!disposed));

        }
        private void Player_OnCanStopChanged(object sender, CanExecutePlayerOperationsChangedEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                OnPropertyChanged(() => CanStopDownload);
                OnPropertyChanged(() => CanWaitForStopDownload);
            }, () => (!disposed));
        }
        /// <summary>
        /// Runs on the player's thread for each decoded frame. It copies the pixels into a Bgr24
        /// bitmap, stores it and updates progress.
        /// </summary>
        private void Player_OnNewVideoFrameBuffer(object sender, VideoFrameBufferArgs e)
        {
            // Frames that arrive after a stop request or disposal are dropped.
            if (disposed || (!disposed && stopDownloadEvent.WaitOne(0)))
            {
                return;
            }
            if (e.Buffer == null)
            {
                return;
            }
            Int32Rect rect = new Int32Rect(0, 0, (Int32)e.Size.Width, (Int32)e.Size.Height);
            WriteableBitmap writeableBitmap = new WriteableBitmap(rect.Width, rect.Height, 96, 96, PixelFormats.Bgr24, null);
            try
            {
                // The source buffer is locked for reading only while its pixels are copied into
                // the bitmap.
                using (var md = e.Buffer.LockRead(500))
                {
                    writeableBitmap.WritePixels(rect, md.Value.Scan0Ptr, (Int32)e.Buffer.Size, (Int32)e.Buffer.Stride);
                }
                // Freezing lets the bitmap, built off the UI thread, be used by WPF elements on
                // the UI thread.
                if (writeableBitmap.CanFreeze)
                {
                    writeableBitmap.Freeze();
                }
                DateTime utcFrameTime = e.Buffer.UtcFrameTime;
                thumbnailsLock.EnterWriteLock();
                try
                {
                    // A frame with a time already in the list replaces the image, but it is not
                    // counted again for progress or put into the event batches.
                    if (thumbnails.ContainsKey(utcFrameTime))
                    {
                        thumbnails[utcFrameTime] = new Thumbnail(utcFrameTime, writeableBitmap, TimeZoneInfo);
                    }
                    else
                    {
                        var aThunmbnail = new Thumbnail(utcFrameTime, writeableBitmap, TimeZoneInfo);
                        thumbnails.Add(utcFrameTime, aThunmbnail);
                        thumbnailsAddedSinceLastProgressUpdate.Add(aThunmbnail);
                        thumbnailsAddedSinceStopDownload.Add(aThunmbnail);
                        // update state
                        TimeSpan downloadedSpan = TimeSpan.Zero;
                        // Finds the recording range that holds this frame. Moving into a new range
                        // adds the whole previous range to the downloaded total. With ranges A =
                        // 60 s and B = 40 s, a frame 10 s into B gives 60 + 10 = 70 s.
                        TimeRange downloadingTimeRange = thumbnailsRecordings.FirstOrDefault(tr => tr.IsDateTimeInRange(utcFrameTime));
                        if (downloadingTimeRange != null)
                        {
                            if (downloadingTimeRange != currentDownloadingTimeRange)
                            {
                                downloadedThumbnailsDuration += (currentDownloadingTimeRange != null ? currentDownloadingTimeRange.Duration : TimeSpan.Zero);
                                currentDownloadingTimeRange = downloadingTimeRange;
                            }
                            downloadedSpan = downloadedThumbnailsDuration + (utcFrameTime - downloadingTimeRange.StartTimeUTC);
                        }
                        // update percentage
                        if (totalThumbnailsDuration > TimeSpan.Zero)
                        {
                            // Integer tick division, so the percentage is a whole number: 70 s of
                            // 100 s gives 70. A frame outside every range leaves downloadedSpan at
                            // zero, so the value becomes 0.
                            ThumbnailsDownloadPercentage = (downloadedSpan.Ticks * 100) / totalThumbnailsDuration.Ticks;
                        }
                        // check if is time to raise Progress
                        if (ThumbnailsDownloadPercentage >= (thumnailsProgressSignaledEventsNumber * PROGRESS_UPDATE_EVENT_PERCENTAGE_INTERVAL))
                        {
                            // Handlers run on the player thread while the write lock is still
                            // held.
                            FireOnThumbnailsDownloadProgress();
                        }
                    }
                }
                finally
                {
                    thumbnailsLock.ExitWriteLock();
                }
            }
            catch (Exception ex)
            {
                log.Error(String.Format("Player_OnNewVideoFrameBuffer() - Error while rendering thumbnail for stream {0}. Details: {1}", ThumbnailsStream?.Name, ex.Message), ex);
            }
        }
        /// <summary>
        /// The busy flag is cleared on the dispatcher, but the last progress batch and the stop
        /// event are raised right here on the player's thread.
        /// </summary>
        private void Player_OnStop(object sender, EventArgs e)
        {

            dispatcher.SafeAccessAsync(() =>
            {
                IsDownloadingThumbnails = false;
            }, () => (!disposed));
            if (!disposed)
            {
                FireOnThumbnailsDownloadProgress();
            }
            FireOnThumbnailsDownloadStop();
        }
        /// <summary>
        /// Runs after the new stream is set. Any download on the old player is stopped before the
        /// list is cleared and a new player is created from ThumbnailsStream.
        /// </summary>
        private void CascadeNotificationThumbnailsStream(IRecordedStream oldValue)
        {
            if (CanWaitForStopDownload)
            {
                WaitForStopDownload();
            }
            ClearThumbnails();
            ThumbnailsPlayer = CreatePlayer(ThumbnailsStream);
        }
        /// <summary>
        /// Order matters: the old player is detached and released through the old playerStream
        /// before playerStream is set to the new stream.
        /// </summary>
        private void CascadeNotificationThumbnailsPlayer(IThumbnailsPlayer oldValue)
        {
            DetachThumbnailsPlayerEventHandlers(oldValue);
            ReleasePlayer(oldValue);
            playerStream = ThumbnailsStream;
            AttachThumbnailsPlayerEventHandlers(ThumbnailsPlayer);
            OnPropertyChanged(() => CanDownloadThumbnails);
            OnPropertyChanged(() => CanStopDownload);
            OnPropertyChanged(() => CanWaitForStopDownload);
        }

        #endregion

        /// <summary>
        /// Waits for downloads and releases the player before disposing the lock and event.
        /// disposed is set last, so ClearThumbnails and the wait still run during cleanup, and
        /// later calls see the flag and skip the fields that are now null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (CanWaitForStopDownload)
                    {
                        WaitForStopDownload();
                    }
                    DetachThumbnailsPlayerEventHandlers(ThumbnailsPlayer);
                    ReleasePlayer(ThumbnailsPlayer);
                    ClearThumbnails();
                    thumbnailsLock.Dispose();
                    stopDownloadEvent.Dispose();
                }
                thumbnails = null;
                thumbnailsLock = null;
                stopDownloadEvent = null;
                downloadTask = null;
                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
