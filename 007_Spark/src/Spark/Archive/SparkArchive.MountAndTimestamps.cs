using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Spark.Archive
    {
    public delegate void SparkArchiveMountPercentageEventHandler(object sender, SparkArchiveMountPercentageEventArgs e);

    public class SparkArchiveMountPercentageEventArgs : EventArgs
        {
        public SparkArchiveMountPercentageEventArgs(UInt16 percentage)
            {
            Percentage = percentage;
            }

        public UInt16 Percentage { get; private set; }
        }

    /// <summary>
    /// One recorded range of a stream.
    /// </summary>
    public class TimestampRange
        {
        public DateTime Begin { get; set; }

        public DateTime End { get; set; }
        }

    /// <summary>
    /// The recorded ranges of a stream found between <see cref="Begin"/> and <see cref="End"/>.
    /// </summary>
    public class TimestampsResult
        {
        public DateTime Begin { get; set; }

        public DateTime End { get; set; }

        public List<TimestampRange> Timestamps { get; set; }
        }

    public partial class SparkArchive
        {
        public bool IsArchiveMounted
            {
            get { return SparkArchiveStore.IsMounted(archivePath); }
            }

        public bool IsArchiveMounting
            {
            get { return SparkArchiveStore.IsMounting(archivePath); }
            }

        public string GetArchivePath()
            {
            return archivePath;
            }

        /// <summary>
        /// Mounts (creates or opens) the archive; OnArchiveMountPercentage reports the progress and OnArchiveMountedAndEnabled the end.
        /// </summary>
        public void MountArchive(UInt64 minFreeBytesToLeaveOnDisk, UInt32 dataFileSize, UInt16 pathDepth, UInt16 numberOfFilesPerFolder, Boolean preallocatedSpace)
            {
            uint errorCode;
            lock (archiveHolderObjectLock)
                {
                errorCode = SparkArchiveStore.Mount(archivePath, minFreeBytesToLeaveOnDisk, dataFileSize, pathDepth, numberOfFilesPerFolder, preallocatedSpace);
                }
            if (errorCode != Spark.Interop.MediaData.ReturnCodes.SUCCESS)
                {
                throw new InvalidOperationException(String.Format("MountArchive() - failed to mount the archive {0}, error code = {1}", archivePath, errorCode));
                }
            }

        public void UnmountArchive()
            {
            lock (archiveHolderObjectLock)
                {
                SparkArchiveStore.Unmount(archivePath);
                archiveMountedEvent.Reset();
                }
            }

        /// <summary>
        /// Finds the recorded ranges of a stream; frames closer than the filter (at least <see cref="MinimumFindFilter"/>) join one range.
        /// </summary>
        public TimestampsResult FindTimestamps(Guid streamUid, DateTime begin, DateTime end, TimeSpan filter)
            {
            if (filter < MinimumFindFilter)
                {
                filter = MinimumFindFilter;
                }
            var result = new TimestampsResult { Begin = begin, End = end, Timestamps = new List<TimestampRange>() };
            foreach (var range in SparkArchiveStore.FindRanges(archivePath, streamUid, begin, end, filter))
                {
                result.Timestamps.Add(new TimestampRange { Begin = range.Item1, End = range.Item2 });
                }
            return result;
            }

        /// <summary>
        /// Bytes the stream recorded between two times.
        /// </summary>
        public UInt64 GetRangeSize(Guid streamUid, DateTime begin, DateTime end)
            {
            return SparkArchiveStore.GetRangeSize(archivePath, streamUid, begin, end);
            }

        #region Native hooks

        private unsafe void InitializeUnsafe(ArchiveHandleSlot* instance)
            {
            lock (typeof(SparkArchive))
                {
                if (nativeOnSparkArchiveMountedCallbackDelegate == null)
                    {
                    nativeOnSparkArchiveMountedCallbackDelegate = new NativeSparkArchiveMountedAndEnabledCallbackDelegate(NativeOnArchiveMountedAndEnabled);
                    nativeOnSparkArchiveMountedCallbackDelegateHandle = GCHandle.Alloc(nativeOnSparkArchiveMountedCallbackDelegate);
                    nativeOnSparkArchiveMountPercentageCallbackDelegate = new NativeSparkArchiveMountPercentageCallbackDelegate(NativeOnArchiveMountPercentage);
                    nativeOnSparkArchiveMountPercentageCallbackDelegateHandle = GCHandle.Alloc(nativeOnSparkArchiveMountPercentageCallbackDelegate);
                    SparkArchiveStore.SetCallbacks(nativeOnSparkArchiveMountedCallbackDelegate, nativeOnSparkArchiveMountPercentageCallbackDelegate);
                    }
                }
            SparkArchiveStore.Initialize(instance, archivePath);
            }

        private unsafe void SetCurrentInstanceUnsafe(ArchiveHandleSlot* instance)
            {
            SparkArchiveStore.SetCurrentInstance(instance);
            }

        private unsafe void TurnOffEventHandlingUnsafe(ArchiveHandleSlot* instance)
            {
            SparkArchiveStore.TurnOffEventHandling(instance);
            }

        private unsafe void TurnOffUnsafe(ArchiveHandleSlot* instance)
            {
            SparkArchiveStore.TurnOff(instance);
            this.currentInstance = null;
            }

        internal static void TurnOffHolderUnsafe()
            {
            lock (typeof(SparkArchive))
                {
                SparkArchiveStore.TurnOffHolder();
                if (nativeOnSparkArchiveMountedCallbackDelegateHandle.IsAllocated)
                    {
                    nativeOnSparkArchiveMountedCallbackDelegateHandle.Free();
                    }
                if (nativeOnSparkArchiveMountPercentageCallbackDelegateHandle.IsAllocated)
                    {
                    nativeOnSparkArchiveMountPercentageCallbackDelegateHandle.Free();
                    }
                nativeOnSparkArchiveMountedCallbackDelegate = null;
                nativeOnSparkArchiveMountPercentageCallbackDelegate = null;
                }
            }

        private static unsafe SparkArchive FromSlot(ArchiveHandleSlot* instance)
            {
            if (instance == null || instance->Handle == IntPtr.Zero)
                {
                return null;
                }
            return GCHandle.FromIntPtr(instance->Handle).Target as SparkArchive;
            }

        private static unsafe void NativeOnArchiveMountedAndEnabled(ArchiveHandleSlot* instance)
            {
            SparkArchive archive = FromSlot(instance);
            if (archive != null)
                {
                archive.archiveMountedEvent.Set();
                archive.FireOnArchiveMountedAndEnabled();
                }
            }

        private static unsafe void NativeOnArchiveMountPercentage(ArchiveHandleSlot* instance, UInt16 percentage)
            {
            SparkArchive archive = FromSlot(instance);
            if (archive != null)
                {
                archive.FireOnArchiveMountPercentage(percentage);
                }
            }

        #endregion
        }
    }
