// Stand-in for one native media pipeline: a small state machine (Stopped/Starting/Playing/Pausing/Paused/Stopping) whose worker thread delivers frames (of files, the archive, a network source or a node's recording read through its protocol client) and writes downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Spark.Archive;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources.Wrapper;
using Spark.Media.Pipeline;
using Spark.Protocol.cppWrapper;
using Cpp = Spark.Utils.Cpp;
using MediaPixelFormats = Spark.Media.PixelFormats;

namespace Spark.Interop.MediaSources.Helpers
{
    internal unsafe class Pipeline
    {
        internal const double DEFAULT_FPS = 25.0;
        internal const uint DEFAULT_WIDTH = 640;
        internal const uint DEFAULT_HEIGHT = 480;
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };

        private readonly object sync = new object();
        private readonly ManualResetEventSlim running = new ManualResetEventSlim(true);
        private readonly ManualResetEventSlim stopped = new ManualResetEventSlim(true);
        private MediaSourcePipelineCallbacks callbacks;
        private readonly void* userData;
        private MediaSourceStatus status = MediaSourceStatus.Stopped;
        private Thread worker;
        private volatile bool stopRequested;
        private MediaSourceParameters source;
        private MediaPixelFormats pixelFormat = MediaPixelFormats.Bgr24;
        private DateTime? startTime, stopTime;
        private float scale = 1f;
        private DownloadParameters download;
        private int step;
        private uint frameIndex;

        public Pipeline(MediaSourcePipelineCallbacks callbacks, void* userData)
        {
            this.callbacks = callbacks ?? new MediaSourcePipelineCallbacks();
            this.userData = userData;
        }

        public MediaSourcePipelineWrapper* Self;

        public uint LastError { get; private set; }

        public MediaSourceStatus Status { get { lock (sync) { return status; } } }

        public bool IsEndOfStream { get; private set; }

        public bool IsInDownload { get { lock (sync) { return download != null && worker != null; } } }

        public bool HasMultipleMediaSources { get; private set; }

        /// <summary>
        /// A source that is read from files (images, a recorded file, an archive) rather than a live stream.
        /// </summary>
        public bool IsRecorded
        {
            get { return source != null && (source.Protocol == StreamProtocol.SparkArchive || source.Protocol == StreamProtocol.SparkVideoTubeArchive || !IsNetworkSource) && !IsLive; }
        }

        /// <summary>A live stream of the protocol client the Url names, played through that client.</summary>
        private bool IsLive
        {
            get { return source.Protocol == StreamProtocol.Local && source.MediaSourceType == MediaSourceType.LiveMediaSource; }
        }

        private string Location
        {
            get
            {
                string location = !string.IsNullOrEmpty(source.Url) ? source.Url : source.Path;
                return location ?? string.Empty;
            }
        }

        private bool IsNetworkSource
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(Location, UriKind.Absolute, out uri) && !uri.IsFile && !IsFake;
            }
        }

        private bool IsFake
        {
            get { return source.Protocol == StreamProtocol.Fake || source.Protocol == StreamProtocol.FakeJpeg; }
        }

        private string LocalPath
        {
            get
            {
                string location = Location;
                int query = location.IndexOf('?');
                if (query >= 0)
                {
                    location = location.Substring(0, query);
                }
                Uri uri;
                if (Uri.TryCreate(location, UriKind.Absolute, out uri) && uri.IsFile)
                {
                    return uri.LocalPath;
                }
                return location;
            }
        }

        /// <summary>
        /// The connected protocol client whose uid a Local source names: the node's live stream and its recording are read through it.
        /// </summary>
        private NativeClient SourceClient
        {
            get
            {
                Guid client;
                return source.Protocol == StreamProtocol.Local && Guid.TryParse(Location, out client) ? NativeMethods.StoredClient(client) : null;
            }
        }

        private bool IsArchive
        {
            get { return source.Protocol == StreamProtocol.SparkArchive || source.Protocol == StreamProtocol.SparkVideoTubeArchive; }
        }

        public uint SetParameters(MediaSourceParameters main, MediaPixelFormats decodedPixelFormat, ushort queueSize, bool multiple)
        {
            if (main == null)
            {
                return ReturnCodes.ERROR_ARGUMENT_NULL;
            }
            lock (sync)
            {
                source = main;
                pixelFormat = decodedPixelFormat == MediaPixelFormats.None ? MediaPixelFormats.Bgr24 : decodedPixelFormat;
                HasMultipleMediaSources = multiple;
            }
            return ReturnCodes.SUCCESS;
        }

        #region Commands

        public uint Play(DateTime? start, DateTime? stop, float playScale, bool reposition)
        {
            lock (sync)
            {
                if (download != null && worker != null)
                {
                    return Fail(ReturnCodes.ERROR_OPERATION_NOT_VALID);
                }
                if (status == MediaSourceStatus.Paused && !reposition)
                {
                    SetStatus(MediaSourceStatus.Playing);
                    running.Set();
                    Notify(callbacks.Start);
                    return ReturnCodes.SUCCESS;
                }
            }

            if (worker != null)
            {
                Stop();
                WaitForStop();
            }

            lock (sync)
            {
                uint error = CheckSource();
                if (error != ReturnCodes.SUCCESS)
                {
                    return Fail(error);
                }
                startTime = start;
                stopTime = stop;
                scale = playScale;
                download = null;
                Start();
            }
            return ReturnCodes.SUCCESS;
        }

        public uint Download(string serializedParameters, DateTime? start, DateTime? stop, float downloadScale)
        {
            DownloadParameters parameters;
            try
            {
                parameters = DownloadParameters.Deserialize(serializedParameters);
            }
            catch (Exception)
            {
                return Fail(ReturnCodes.ERROR_INVALID_ARGUMENT);
            }
            if (parameters.FormatParameters == null || string.IsNullOrEmpty(parameters.FormatParameters.Filename))
            {
                return Fail(ReturnCodes.ERROR_INVALID_ARGUMENT);
            }

            lock (sync)
            {
                if (worker != null)
                {
                    return Fail(ReturnCodes.ERROR_OPERATION_NOT_VALID);
                }
                uint error = CheckSource();
                if (error != ReturnCodes.SUCCESS)
                {
                    return Fail(error);
                }
                startTime = start;
                stopTime = stop;
                scale = downloadScale;
                download = parameters;
                Start();
            }
            return ReturnCodes.SUCCESS;
        }

        public uint ResumeDownload()
        {
            lock (sync)
            {
                if (download == null || status != MediaSourceStatus.Paused)
                {
                    return Fail(ReturnCodes.ERROR_OPERATION_NOT_VALID);
                }
                SetStatus(MediaSourceStatus.Playing);
                running.Set();
                Notify(callbacks.DownloadResumedForCriticalPerformances);
            }
            return ReturnCodes.SUCCESS;
        }

        public uint Pause()
        {
            lock (sync)
            {
                if (status == MediaSourceStatus.Paused)
                {
                    return ReturnCodes.SUCCESS;
                }
                if (status != MediaSourceStatus.Playing)
                {
                    return Fail(ReturnCodes.ERROR_OPERATION_NOT_VALID);
                }
                SetStatus(MediaSourceStatus.Pausing);
                running.Reset();
                SetStatus(MediaSourceStatus.Paused);
            }
            Notify(callbacks.Pause);
            return ReturnCodes.SUCCESS;
        }

        public uint Stop()
        {
            lock (sync)
            {
                if (worker == null)
                {
                    return ReturnCodes.SUCCESS;
                }
                if (!stopRequested)
                {
                    stopRequested = true;
                    SetStatus(MediaSourceStatus.Stopping);
                }
                running.Set();
            }
            return ReturnCodes.SUCCESS;
        }

        public uint WaitForStop()
        {
            if (Thread.CurrentThread != worker)
            {
                stopped.Wait();
            }
            return ReturnCodes.SUCCESS;
        }

        public uint Step(int direction)
        {
            lock (sync)
            {
                if (status != MediaSourceStatus.Paused || !IsRecorded || download != null)
                {
                    return Fail(ReturnCodes.ERROR_OPERATION_NOT_VALID);
                }
                if (direction < 0 && frameIndex < 2)
                {
                    return ReturnCodes.SUCCESS;
                }
                step = direction;
                running.Set();
            }
            return ReturnCodes.SUCCESS;
        }

        public void Detach()
        {
            callbacks = new MediaSourcePipelineCallbacks();
        }

        public void Destroy()
        {
            Detach();
            Stop();
            WaitForStop();
        }

        #endregion

        #region Worker

        private uint CheckSource()
        {
            if (source == null)
            {
                return ReturnCodes.ERROR_NOT_INIT;
            }
            if (IsFake || IsNetworkSource || IsLive)
            {
                return ReturnCodes.SUCCESS;
            }
            var client = SourceClient;
            if (client != null)
            {
                return client.RecordedIntervals(source.Uid, DateTime.MinValue, DateTime.MaxValue) != null ? ReturnCodes.SUCCESS : ReturnCodes.ERROR_INVALID_ARGUMENT;
            }
            string path = LocalPath;
            if (IsArchive)
            {
                return SparkArchiveStore.IsMounted(path) || Directory.Exists(path) ? ReturnCodes.SUCCESS : ReturnCodes.ERROR_INVALID_ARGUMENT;
            }
            return File.Exists(path) || Directory.Exists(path) ? ReturnCodes.SUCCESS : ReturnCodes.ERROR_INVALID_ARGUMENT;
        }

        private void Start()
        {
            stopRequested = false;
            IsEndOfStream = false;
            step = 0;
            frameIndex = 0;
            running.Set();
            stopped.Reset();
            SetStatus(MediaSourceStatus.Starting);
            worker = new Thread(Run) { IsBackground = true, Name = "MediaSourcePipeline" };
            worker.Start();
        }

        private void Run()
        {
            bool faulted = false;
            try
            {
                IFrameSource frames;
                uint error = Open(out frames);
                if (error != ReturnCodes.SUCCESS)
                {
                    faulted = true;
                    LastError = error;
                    RaiseError(download != null ? callbacks.DownloadError : callbacks.Error, error, true);
                    return;
                }

                lock (sync)
                {
                    if (!stopRequested)
                    {
                        SetStatus(MediaSourceStatus.Playing);
                    }
                }
                Notify(callbacks.Start);
                var info = callbacks.MediaStreamInfoChanged;
                if (info != null)
                {
                    info(Self, userData, frames.Width, frames.Height, frames.Fps, frames.Duration);
                }

                if (download != null)
                {
                    faulted = !RunDownload(frames);
                }
                else
                {
                    RunPlayback(frames);
                }
                var live = frames as IDisposable;
                if (live != null)
                {
                    live.Dispose();
                }
            }
            finally
            {
                lock (sync)
                {
                    MediaSourceStatus final = faulted ? MediaSourceStatus.Faulted
                        : (IsEndOfStream && !stopRequested && download == null ? MediaSourceStatus.StoppedEndStream : MediaSourceStatus.Stopped);
                    SetStatus(final);
                    worker = null;
                }
                if (!faulted)
                {
                    Notify(callbacks.Stop);
                }
                stopped.Set();
            }
        }

        private uint Open(out IFrameSource frames)
        {
            frames = null;
            uint width = DEFAULT_WIDTH, height = DEFAULT_HEIGHT;
            double fps = DEFAULT_FPS;
            if (download != null && download.VideoEncoderParameters != null)
            {
                if (download.VideoEncoderParameters.OutputWidth != 0 && download.VideoEncoderParameters.OutputHeight != 0)
                {
                    width = download.VideoEncoderParameters.OutputWidth;
                    height = download.VideoEncoderParameters.OutputHeight;
                }
                if (download.VideoEncoderParameters.OutputFps > 0)
                {
                    fps = download.VideoEncoderParameters.OutputFps;
                }
            }

            if (IsLive)
            {
                frames = LiveFrames.Open(SourceClient, source.Uid, pixelFormat);
                return frames != null ? ReturnCodes.SUCCESS : ReturnCodes.ERROR_SOCKET_CONNECTION;
            }

            if (IsNetworkSource)
            {
                uint error = Connect(new Uri(Location));
                if (error != ReturnCodes.SUCCESS)
                {
                    return error;
                }
                frames = new PlainFrames(width, height, fps, pixelFormat, startTime, stopTime, false);
                return ReturnCodes.SUCCESS;
            }

            var client = SourceClient;
            if (client != null)
            {
                var intervals = client.RecordedIntervals(source.Uid, startTime.HasValue ? startTime.Value.ToUniversalTime() : DateTime.MinValue,
                    stopTime.HasValue ? stopTime.Value.ToUniversalTime() : DateTime.MaxValue);
                if (intervals == null)
                {
                    return ReturnCodes.ERROR_INVALID_ARGUMENT;
                }
                frames = new RecordedFrames(intervals, NativePlayer.Width, NativePlayer.Height, fps, pixelFormat);
                return ReturnCodes.SUCCESS;
            }

            string path = LocalPath;
            if (IsArchive)
            {
                frames = new ArchiveFrames(path, source.Uid, startTime, stopTime, pixelFormat);
                return ReturnCodes.SUCCESS;
            }

            string[] images = Directory.Exists(path)
                ? Directory.GetFiles(path).Where(IsImage).OrderBy(f => f, StringComparer.Ordinal).ToArray()
                : (File.Exists(path) && IsImage(path) ? new[] { path } : new string[0]);
            if (images.Length > 0)
            {
                frames = new ImageFrames(images, fps, pixelFormat, startTime);
            }
            else
            {
                frames = new PlainFrames(width, height, fps, pixelFormat, startTime, stopTime, !IsFake && download == null && stopTime == null ? false : true);
            }
            return ReturnCodes.SUCCESS;
        }

        private static bool IsImage(string file)
        {
            return ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
        }

        /// <summary>
        /// A network source is reached only on this machine (loopback); any other host is reported unreachable.
        /// </summary>
        private static uint Connect(Uri uri)
        {
            IPAddress address;
            bool loopback = uri.IsLoopback || (IPAddress.TryParse(uri.Host, out address) && IPAddress.IsLoopback(address));
            if (!loopback)
            {
                return ReturnCodes.ERROR_SOCKET_CONNECTION;
            }
            int port = uri.Port > 0 ? uri.Port : 554;
            try
            {
                using (var client = new TcpClient())
                {
                    var result = client.BeginConnect(IPAddress.Loopback, port, null, null);
                    if (!result.AsyncWaitHandle.WaitOne(2000))
                    {
                        return ReturnCodes.ERROR_SOCKET_CONNECTION_TIMEOUT;
                    }
                    client.EndConnect(result);
                }
            }
            catch (SocketException)
            {
                return ReturnCodes.ERROR_SOCKET_CONNECTION;
            }
            return ReturnCodes.SUCCESS;
        }

        private void RunPlayback(IFrameSource frames)
        {
            int statisticsFrames = 0;
            ulong statisticsBytes = 0;
            DateTime statisticsStart = DateTime.UtcNow;
            while (true)
            {
                running.Wait();
                int currentStep;
                lock (sync)
                {
                    if (stopRequested)
                    {
                        return;
                    }
                    currentStep = step;
                    step = 0;
                    if (currentStep != 0)
                    {
                        running.Reset();
                    }
                }

                uint index = currentStep < 0 ? frameIndex - 2 : frameIndex;
                Frame frame = frames.Get(index);
                if (frame == null)
                {
                    IsEndOfStream = true;
                    return;
                }
                if (!Render(frame))
                {
                    continue;
                }
                frameIndex = index + 1;

                statisticsFrames++;
                statisticsBytes += (ulong)frame.Data.Length;
                double seconds = (DateTime.UtcNow - statisticsStart).TotalSeconds;
                if (seconds >= 1.0 && callbacks.AcquisitionStatisticsUpdated != null)
                {
                    callbacks.AcquisitionStatisticsUpdated(Self, userData, statisticsBytes / seconds, statisticsFrames / seconds);
                    statisticsFrames = 0;
                    statisticsBytes = 0;
                    statisticsStart = DateTime.UtcNow;
                }
                if (scale > 0 && currentStep == 0)
                {
                    Thread.Sleep((int)(1000.0 / (frames.Fps * scale)));
                }
            }
        }

        /// <summary>
        /// Copies the frame into a buffer lent by the managed pool and hands it to the renderer.
        /// </summary>
        private bool Render(Frame frame)
        {
            var getAndLock = callbacks.GetAndLockVideoRenderingBufferPool;
            var render = callbacks.RenderVideoFrame;
            if (getAndLock == null || render == null)
            {
                return true;
            }
            void* buffer = null;
            uint error = 0;
            getAndLock(Self, userData, &buffer, (ulong)frame.Data.Length, &error);
            if (error != ReturnCodes.SUCCESS || buffer == null)
            {
                LastError = error;
                RaiseError(callbacks.Error, error, false);
                return false;
            }
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(frame.Data, 0, (IntPtr)buffer, frame.Data.Length);
                Cpp.DateTime time;
                Cpp.DateTimeWrapper.Construct(&time, frame.UtcTime.Ticks, Cpp.DateTimeKind.Utc);
                render(Self, userData, buffer, (ulong)frame.Data.Length, frame.Width, frame.Height, frame.Stride, frame.PixelFormat, &time, frame.NormalPlayTime, frame.Index);
            }
            finally
            {
                var unlock = callbacks.UnlockVideoRenderingBufferPool;
                if (unlock != null)
                {
                    uint unlockError = 0;
                    unlock(Self, userData, buffer, &unlockError);
                }
            }
            return true;
        }

        private bool RunDownload(IFrameSource frames)
        {
            FrameWriter writer;
            try
            {
                writer = FrameWriter.Create(download.FormatParameters, source.Uid);
            }
            catch (Exception)
            {
                LastError = ReturnCodes.ERROR_INDEX_FILE_OPEN_FAILED;
                RaiseError(callbacks.DownloadError, LastError, true);
                return false;
            }

            using (writer)
            {
                DateTime begin = DateTime.UtcNow;
                ulong written = 0;
                uint count = 0;
                while (true)
                {
                    running.Wait();
                    if (stopRequested)
                    {
                        break;
                    }
                    Frame frame = frames.Get(frameIndex);
                    if (frame == null)
                    {
                        IsEndOfStream = true;
                        break;
                    }
                    try
                    {
                        writer.Write(frame);
                    }
                    catch (IOException)
                    {
                        LastError = ReturnCodes.ERROR_INDEX_FILE_OPEN_FAILED;
                        RaiseError(callbacks.DownloadError, LastError, true);
                        return false;
                    }
                    frameIndex++;
                    count++;
                    written += (ulong)frame.Data.Length;
                    Cpp.DateTime time;
                    Cpp.DateTimeWrapper.Construct(&time, frame.UtcTime.Ticks, Cpp.DateTimeKind.Utc);
                    if (count == 1 && callbacks.FirstMediaBufferDownloaded != null)
                    {
                        callbacks.FirstMediaBufferDownloaded(Self, userData, &time);
                    }
                    if (callbacks.DownloadStatisticsUpdated != null)
                    {
                        double seconds = Math.Max((DateTime.UtcNow - begin).TotalSeconds, 0.001);
                        double total = frames.Count > 0 ? frames.Count : 0;
                        double percentage = total > 0 ? Math.Min(100.0, 100.0 * count / total) : 0;
                        Cpp.TimeSpan downloaded, remaining;
                        Cpp.TimeSpanWrapper.Construct(&downloaded, TimeSpan.FromSeconds(count / frames.Fps).Ticks);
                        Cpp.TimeSpanWrapper.Construct(&remaining, total > 0 ? TimeSpan.FromSeconds((total - count) / frames.Fps).Ticks : 0);
                        callbacks.DownloadStatisticsUpdated(Self, userData, written / seconds, count / seconds, written / seconds, percentage, &downloaded, &remaining, frame.Index, &time);
                    }
                    if (scale > 0)
                    {
                        Thread.Sleep((int)(1000.0 / (frames.Fps * scale)));
                    }
                }
            }
            return true;
        }

        #endregion

        #region Notifications

        private uint Fail(uint error)
        {
            LastError = error;
            return error;
        }

        private void SetStatus(MediaSourceStatus newStatus)
        {
            MediaSourceStatus oldStatus;
            lock (sync)
            {
                oldStatus = status;
                status = newStatus;
            }
            var changed = callbacks.StatusChanged;
            if (changed != null && oldStatus != newStatus)
            {
                changed(Self, userData, oldStatus, newStatus);
            }
        }

        private void Notify(NativeMediaSourceNotifyCallbackDelegate callback)
        {
            if (callback != null)
            {
                callback(Self, userData);
            }
        }

        private void RaiseError(NativeMediaSourceErrorCallbackDelegate callback, uint error, bool unrecoverable)
        {
            if (callback != null)
            {
                callback(Self, userData, error, null, unrecoverable);
            }
        }

        #endregion
    }
}
