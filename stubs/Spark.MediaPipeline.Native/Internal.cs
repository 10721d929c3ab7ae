// Stand-in for the native pipeline entry points (Internal.MediaSourcePipeline_*) that 007_Spark calls; each drives a managed Pipeline.
using System;
using System.Runtime.InteropServices;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources.Wrapper;
using Cpp = Spark.Utils.Cpp;

namespace Spark.Interop.MediaSources.Helpers
{
    public static unsafe class Internal
    {
        private static Pipeline Get(MediaSourcePipelineWrapper* p)
        {
            if (p == null || p->handle == IntPtr.Zero)
            {
                throw new ArgumentNullException("mediaSourcePipeline");
            }
            return (Pipeline)GCHandle.FromIntPtr(p->handle).Target;
        }

        private static DateTime? ToDateTime(Cpp.DateTime* p)
        {
            if (p == null)
            {
                return null;
            }
            return new DateTime(Cpp.DateTimeWrapper.Ticks(p), (DateTimeKind)Cpp.DateTimeWrapper.Kind(p));
        }

        public static MediaSourcePipelineWrapper* NewMediaSourcePipelineWrapper(MediaSourcePipelineCallbacks callbacks, void* userData)
        {
            var p = (MediaSourcePipelineWrapper*)Marshal.AllocHGlobal(sizeof(MediaSourcePipelineWrapper));
            var pipeline = new Pipeline(callbacks, userData);
            p->handle = GCHandle.ToIntPtr(GCHandle.Alloc(pipeline));
            pipeline.Self = p;
            return p;
        }

        /// <summary>
        /// Deletes the pipeline: stops it, and frees the wrapper when <paramref name="flags"/> has bit 1 (scalar delete).
        /// </summary>
        public static void DeleteMediaSourcePipelineWrapper(MediaSourcePipelineWrapper* p, uint flags)
        {
            if (p == null || p->handle == IntPtr.Zero)
            {
                return;
            }
            var handle = GCHandle.FromIntPtr(p->handle);
            ((Pipeline)handle.Target).Destroy();
            handle.Free();
            p->handle = IntPtr.Zero;
            if ((flags & 1u) != 0)
            {
                Marshal.FreeHGlobal((IntPtr)p);
            }
        }

        public static void delete(void* p, ulong size)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>
        /// True for the codes that do not mean a failure: success and RTSP informational/success status codes.
        /// </summary>
        public static bool IsTransientReturnCode(uint errorCode)
        {
            return ReturnCodes.Succeded(errorCode);
        }

        public static uint MediaSourcePipeline_SetMediaSourceParameters(MediaSourcePipelineWrapper* p, MediaSourceParameters main,
            Spark.Media.PixelFormats decodedPixelFormat, ushort videoDecodersQueueSize, int videoMediaSources, int metadataMediaSources)
        {
            return Get(p).SetParameters(main, decodedPixelFormat, videoDecodersQueueSize, videoMediaSources + metadataMediaSources > 1);
        }

        public static uint MediaSourcePipeline_Play(MediaSourcePipelineWrapper* p) { return Get(p).Play(null, null, 1f, false); }
        public static uint MediaSourcePipeline_Play(MediaSourcePipelineWrapper* p, float scale) { return Get(p).Play(null, null, scale, true); }
        public static uint MediaSourcePipeline_Play(MediaSourcePipelineWrapper* p, Cpp.DateTime* startTime, Cpp.DateTime* stopTime, float scale)
        {
            return Get(p).Play(ToDateTime(startTime), ToDateTime(stopTime), scale, true);
        }
        public static uint MediaSourcePipeline_Pause(MediaSourcePipelineWrapper* p) { return Get(p).Pause(); }
        public static uint MediaSourcePipeline_Stop(MediaSourcePipelineWrapper* p) { return Get(p).Stop(); }
        public static uint MediaSourcePipeline_WaitForStop(MediaSourcePipelineWrapper* p) { return Get(p).WaitForStop(); }
        public static uint MediaSourcePipeline_GetPreviousFrame(MediaSourcePipelineWrapper* p) { return Get(p).Step(-1); }
        public static uint MediaSourcePipeline_GetNextFrame(MediaSourcePipelineWrapper* p) { return Get(p).Step(1); }

        /// <summary>
        /// Starts a download described by the serialized <see cref="DownloadParameters"/>.
        /// </summary>
        public static uint MediaSourcePipeline_Download(MediaSourcePipelineWrapper* p, string downloadParameters, Cpp.DateTime* startTime, Cpp.DateTime* stopTime, float scale)
        {
            return Get(p).Download(downloadParameters, ToDateTime(startTime), ToDateTime(stopTime), scale);
        }
        public static uint MediaSourcePipeline_Download(MediaSourcePipelineWrapper* p) { return Get(p).ResumeDownload(); }
        public static uint MediaSourcePipeline_DownloadStop(MediaSourcePipelineWrapper* p) { return Get(p).Stop(); }
        public static uint MediaSourcePipeline_DownloadWaitForStop(MediaSourcePipelineWrapper* p) { return Get(p).WaitForStop(); }

        public static void MediaSourcePipeline_ResetPlaybackCriticalPerformances(MediaSourcePipelineWrapper* p) { }
        public static void MediaSourcePipeline_ResetDownloadCriticalPerformances(MediaSourcePipelineWrapper* p) { }
        public static void MediaSourcePipeline_DetachAllNativeEventHandlers(MediaSourcePipelineWrapper* p) { Get(p).Detach(); }

        public static MediaSourceStatus MediaSourcePipeline_GetStatus(MediaSourcePipelineWrapper* p) { return Get(p).Status; }
        public static uint MediaSourcePipeline_GetLastError(MediaSourcePipelineWrapper* p) { return Get(p).LastError; }
        public static bool MediaSourcePipeline_IsPlaying(MediaSourcePipelineWrapper* p) { return Get(p).Status == MediaSourceStatus.Playing; }
        public static bool MediaSourcePipeline_IsPausing(MediaSourcePipelineWrapper* p) { return Get(p).Status == MediaSourceStatus.Pausing; }
        public static bool MediaSourcePipeline_IsPaused(MediaSourcePipelineWrapper* p) { return Get(p).Status == MediaSourceStatus.Paused; }
        public static bool MediaSourcePipeline_IsStarting(MediaSourcePipelineWrapper* p) { return Get(p).Status == MediaSourceStatus.Starting; }
        public static bool MediaSourcePipeline_IsStopping(MediaSourcePipelineWrapper* p) { return Get(p).Status == MediaSourceStatus.Stopping; }
        public static bool MediaSourcePipeline_IsStopped(MediaSourcePipelineWrapper* p) { return (Get(p).Status & MediaSourceStatus.Stopped) != 0; }
        public static bool MediaSourcePipeline_IsFaulted(MediaSourcePipelineWrapper* p) { return Get(p).Status == MediaSourceStatus.Faulted; }
        public static bool MediaSourcePipeline_IsStoppedEndStream(MediaSourcePipelineWrapper* p) { return Get(p).Status == MediaSourceStatus.StoppedEndStream; }
        public static bool MediaSourcePipeline_IsEndOfStream(MediaSourcePipelineWrapper* p) { return Get(p).IsEndOfStream; }
        public static bool MediaSourcePipeline_IsInDownload(MediaSourcePipelineWrapper* p) { return Get(p).IsInDownload; }
        public static bool MediaSourcePipeline_IsPauseSupported(MediaSourcePipelineWrapper* p) { return Get(p).IsRecorded; }
        public static bool MediaSourcePipeline_IsTrickPlaySupported(MediaSourcePipelineWrapper* p) { return Get(p).IsRecorded; }
        public static bool MediaSourcePipeline_IsFrameStepByStepSupported(MediaSourcePipelineWrapper* p) { return Get(p).IsRecorded; }
        public static bool MediaSourcePipeline_IsSeekToSingleFrameSupported(MediaSourcePipelineWrapper* p) { return Get(p).IsRecorded; }
        public static bool MediaSourcePipeline_HasMultipleMediaSources(MediaSourcePipelineWrapper* p) { return Get(p).HasMultipleMediaSources; }
    }
}
