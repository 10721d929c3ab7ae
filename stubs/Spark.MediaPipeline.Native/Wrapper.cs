// Stand-in for the native pipeline wrapper types and callback signatures that 007_Spark's MediaSourcePipelineNet uses.
using System;
using System.Runtime.InteropServices;
using Spark.Media.Pipeline;
using Cpp = Spark.Utils.Cpp;

namespace Spark.Interop.MediaSources.Wrapper
{
    /// <summary>
    /// Opaque native pipeline; its first 8 bytes hold the handle of the stand-in's managed pipeline.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct MediaSourcePipelineWrapper
    {
        internal IntPtr handle;
    }

    public unsafe delegate void NativeMediaSourceNotifyCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData);

    public unsafe delegate void NativeMediaSourceErrorCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, uint errorCode, std.NativeGuidBlock* errorMessage, [MarshalAs(UnmanagedType.U1)] bool isAnUnrecoverableError);

    /// <summary>
    /// A decoded frame written into a buffer had from the GetAndLock callback.
    /// </summary>
    public unsafe delegate void NativeMediaSourceRenderVideoFrameCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, void* buffer, ulong size, uint width, uint height, uint stride, Spark.Media.PixelFormats pixelFormat, Cpp.DateTime* utcFrameTime, double normalPlayTime, uint frameIndex);

    public unsafe delegate void NativeMediaSourceRenderHwVideoFrameCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, HwRenderingVideoFrameWrapper* frame);

    public unsafe delegate void NativeMediaSourceFrameCorruptedOrNotFoundCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, Cpp.DateTime* utcFrameTime);

    public unsafe delegate void NativeMediaSourceFirstMediaBufferDownloadedCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, Cpp.DateTime* utcFrameTime);

    public unsafe delegate void NativeMediaSourceAcquisitionStatisticsUpdatedCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, double bandwidth, double streamFps);

    public unsafe delegate void NativeMediaSourceStatusChangedCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, Cpp.MediaSourceStatus oldStatus, Cpp.MediaSourceStatus newStatus);

    public unsafe delegate void NativeAdditionalMediaSourceStatusChangedCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, std.NativeGuidBlock* mediaSourceGuid, Cpp.MediaSourceStatus oldStatus, Cpp.MediaSourceStatus newStatus);

    public unsafe delegate void NativeAdditionalMediaSourceOutOfSyncCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, std.NativeGuidBlock* mediaSourceGuid, [MarshalAs(UnmanagedType.U1)] bool isOutOfSync, Cpp.TimeSpan* frameSyncTolerance, Cpp.TimeSpan* outOfSyncAvg);

    public unsafe delegate void NativeMediaSourceMediaStreamInfoChangedCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, uint width, uint height, double fps, double duration);

    public unsafe delegate void NativeMediaSourceDownloadStatisticsUpdatedCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, double bandwidth, double streamFps, double writeBandwidth, double percentage, Cpp.TimeSpan* downloadedStreamDuration, Cpp.TimeSpan* remainingTime, uint lastDownloadedFrameIndex, Cpp.DateTime* lastDownloadedUtcFrameTime);

    public unsafe delegate void NativeMediaSourcePlaybackCriticalPerformancesCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, PlaybackCriticalPerformancesSources source, ushort maxQueueSize);

    public unsafe delegate void NativeMediaSourcePlaybackPausedForCriticalPerformancesCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, PlaybackCriticalPerformancesSources source);

    public unsafe delegate void NativeMediaSourceDownloadCriticalPerformancesCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, DownloadCriticalPerformancesSources source, ushort maxQueueSize);

    public unsafe delegate void NativeMediaSourceDownloadPausedForCriticalPerformancesCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, DownloadCriticalPerformancesSources source);

    public unsafe delegate void NativeMediaSourceGetAndLockVideoRenderingBufferPoolCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, void** buffer, ulong size, uint* errorCode);

    public unsafe delegate void NativeMediaSourceUnlockVideoRenderingBufferPoolCallbackDelegate(MediaSourcePipelineWrapper* mediaSource, void* userData, void* buffer, uint* errorCode);

    /// <summary>
    /// The callbacks a pipeline calls; unset ones are skipped.
    /// </summary>
    public class MediaSourcePipelineCallbacks
    {
        public NativeMediaSourceNotifyCallbackDelegate Start;
        public NativeMediaSourceNotifyCallbackDelegate Stop;
        public NativeMediaSourceNotifyCallbackDelegate Pause;
        public NativeMediaSourceErrorCallbackDelegate Error;
        public NativeMediaSourceErrorCallbackDelegate DownloadError;
        public NativeMediaSourceRenderVideoFrameCallbackDelegate RenderVideoFrame;
        public NativeMediaSourceRenderHwVideoFrameCallbackDelegate RenderHwVideoFrame;
        public NativeMediaSourceFrameCorruptedOrNotFoundCallbackDelegate FrameCorruptedOrNotFound;
        public NativeMediaSourceFirstMediaBufferDownloadedCallbackDelegate FirstMediaBufferDownloaded;
        public NativeMediaSourceAcquisitionStatisticsUpdatedCallbackDelegate AcquisitionStatisticsUpdated;
        public NativeMediaSourceStatusChangedCallbackDelegate StatusChanged;
        public NativeAdditionalMediaSourceStatusChangedCallbackDelegate AdditionalMediaSourceStatusChanged;
        public NativeAdditionalMediaSourceOutOfSyncCallbackDelegate AdditionalMediaSourceOutOfSync;
        public NativeMediaSourceMediaStreamInfoChangedCallbackDelegate MediaStreamInfoChanged;
        public NativeMediaSourceDownloadStatisticsUpdatedCallbackDelegate DownloadStatisticsUpdated;
        public NativeMediaSourcePlaybackCriticalPerformancesCallbackDelegate PlaybackCriticalPerformances;
        public NativeMediaSourcePlaybackPausedForCriticalPerformancesCallbackDelegate PlaybackPausedForCriticalPerformances;
        public NativeMediaSourceNotifyCallbackDelegate PlaybackResumedForCriticalPerformances;
        public NativeMediaSourceDownloadCriticalPerformancesCallbackDelegate DownloadCriticalPerformances;
        public NativeMediaSourceDownloadPausedForCriticalPerformancesCallbackDelegate DownloadPausedForCriticalPerformances;
        public NativeMediaSourceNotifyCallbackDelegate DownloadResumedForCriticalPerformances;
        public NativeMediaSourceGetAndLockVideoRenderingBufferPoolCallbackDelegate GetAndLockVideoRenderingBufferPool;
        public NativeMediaSourceUnlockVideoRenderingBufferPoolCallbackDelegate UnlockVideoRenderingBufferPool;
    }

    /// <summary>
    /// A frame held by a hardware renderer. The stand-in renders no hardware frames; this only carries the frame's values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct HwRenderingVideoFrameWrapper
    {
        internal IntPtr handle;

        private class Frame
        {
            public double NormalPlayTime;
            public uint FrameIndex, Width, Height;
            public Spark.Media.PixelFormats PixelFormat;
            public System.DateTime UtcFrameTime;
        }

        public static unsafe HwRenderingVideoFrameWrapper* New(double normalPlayTime, uint frameIndex, uint width, uint height, Spark.Media.PixelFormats pixelFormat, System.DateTime utcFrameTime)
        {
            var p = (HwRenderingVideoFrameWrapper*)Marshal.AllocHGlobal(sizeof(HwRenderingVideoFrameWrapper));
            p->handle = GCHandle.ToIntPtr(GCHandle.Alloc(new Frame
            {
                NormalPlayTime = normalPlayTime, FrameIndex = frameIndex, Width = width, Height = height, PixelFormat = pixelFormat, UtcFrameTime = utcFrameTime
            }));
            return p;
        }

        private static unsafe Frame Get(HwRenderingVideoFrameWrapper* p)
        {
            return p->handle == IntPtr.Zero ? new Frame() : (Frame)GCHandle.FromIntPtr(p->handle).Target;
        }

        public static unsafe double NormalPlayTime(HwRenderingVideoFrameWrapper* p) { return Get(p).NormalPlayTime; }
        public static unsafe uint FrameIndex(HwRenderingVideoFrameWrapper* p) { return Get(p).FrameIndex; }
        public static unsafe uint Width(HwRenderingVideoFrameWrapper* p) { return Get(p).Width; }
        public static unsafe uint Height(HwRenderingVideoFrameWrapper* p) { return Get(p).Height; }
        public static unsafe Spark.Media.PixelFormats PixelFormat(HwRenderingVideoFrameWrapper* p) { return Get(p).PixelFormat; }
        public static unsafe System.DateTime UtcFrameTime(HwRenderingVideoFrameWrapper* p) { return Get(p).UtcFrameTime; }

        /// <summary>
        /// Draws the frame onto the new surface; without a hardware renderer there is nothing to draw.
        /// </summary>
        public static unsafe void Render(HwRenderingVideoFrameWrapper* p, IntPtr newSurface, IntPtr oldSurface) { }

        public static unsafe void Cleanup(HwRenderingVideoFrameWrapper* p)
        {
            if (p->handle != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(p->handle).Free();
                p->handle = IntPtr.Zero;
            }
        }

        public static unsafe void delete(HwRenderingVideoFrameWrapper* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    /// <summary>
    /// The native log: one file per application under the given folder.
    /// </summary>
    public static class UnmanagedLogInitializerWrapper
    {
        private static string logFile;

        public static bool IsInitialized()
        {
            return logFile != null;
        }

        public static void Initialize(string folder, string application, string product)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            string dir = System.IO.Path.Combine(folder, "Logs");
            System.IO.Directory.CreateDirectory(dir);
            logFile = System.IO.Path.Combine(dir, string.Format("{0}.{1}.native.log", product, application));
            System.IO.File.AppendAllText(logFile, string.Format("{0:o} native log started{1}", System.DateTime.UtcNow, Environment.NewLine));
        }
    }
}

namespace Spark.Interop.MediaSources
{
    /// <summary>
    /// FFmpeg log levels.
    /// </summary>
    public enum FFmpegLogLevel
    {
        Disabled = -8,
        Panic = 0,
        Fatal = 8,
        Error = 16,
        Warning = 24,
        Info = 32,
        Verbose = 40,
        Debug = 48,
        Trace = 56
    }

    public static class FFmpegInitializer
    {
        public static int LogLevel { get; private set; } = (int)FFmpegLogLevel.Disabled;

        public static void Initialize(int logLevel)
        {
            LogLevel = logLevel;
        }
    }

    /// <summary>
    /// Process-wide start and stop of the download engine: counts the users.
    /// </summary>
    public static class VideoDownloadNative
    {
        private static int users;

        public static bool IsInitialized { get { return users > 0; } }

        public static void Initialize()
        {
            System.Threading.Interlocked.Increment(ref users);
        }

        public static void Shutdown()
        {
            if (System.Threading.Interlocked.Decrement(ref users) < 0)
            {
                users = 0;
            }
        }
    }
}
