// Stand-in for the native Spark archive store: an archive is a folder holding one file per recorded frame, by stream and time; mount state and callbacks per archive slot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Spark.Interop.MediaSources.Helpers;
using MediaPixelFormats = Spark.Media.PixelFormats;

namespace Spark.Archive
{
    /// <summary>
    /// Native slot of one archive object: holds a GCHandle to it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ArchiveHandleSlot
    {
        public IntPtr Handle;
    }

    public unsafe delegate void NativeSparkArchiveMountedAndEnabledCallbackDelegate(ArchiveHandleSlot* instance);

    public unsafe delegate void NativeSparkArchiveMountPercentageCallbackDelegate(ArchiveHandleSlot* instance, ushort percentage);

    /// <summary>
    /// The archive store and its slots.
    /// </summary>
    public static unsafe class SparkArchiveStore
    {
        private const string INFO_FILE = "archive.info";
        private const string FRAME_EXTENSION = ".frm";

        private static readonly object sync = new object();
        private static readonly Dictionary<IntPtr, string> slots = new Dictionary<IntPtr, string>();
        private static readonly HashSet<IntPtr> silentSlots = new HashSet<IntPtr>();
        private static readonly HashSet<string> mounting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static IntPtr currentSlot;
        private static NativeSparkArchiveMountedAndEnabledCallbackDelegate mountedCallback;
        private static NativeSparkArchiveMountPercentageCallbackDelegate percentageCallback;

        internal class Record
        {
            public string File;
            public DateTime UtcTime;
            public uint Width, Height;
            public long Size;
        }

        public static void SetCallbacks(NativeSparkArchiveMountedAndEnabledCallbackDelegate mounted, NativeSparkArchiveMountPercentageCallbackDelegate percentage)
        {
            lock (sync)
            {
                mountedCallback = mounted;
                percentageCallback = percentage;
            }
        }

        public static void Initialize(ArchiveHandleSlot* slot, string archivePath)
        {
            lock (sync)
            {
                slots[(IntPtr)slot] = archivePath;
            }
        }

        public static void SetCurrentInstance(ArchiveHandleSlot* slot)
        {
            lock (sync)
            {
                currentSlot = (IntPtr)slot;
            }
        }

        public static void TurnOffEventHandling(ArchiveHandleSlot* slot)
        {
            lock (sync)
            {
                silentSlots.Add((IntPtr)slot);
            }
        }

        /// <summary>
        /// Forgets the slot, frees its handle and the slot itself.
        /// </summary>
        public static void TurnOff(ArchiveHandleSlot* slot)
        {
            if (slot == null)
            {
                return;
            }
            lock (sync)
            {
                slots.Remove((IntPtr)slot);
                silentSlots.Remove((IntPtr)slot);
                if (currentSlot == (IntPtr)slot)
                {
                    currentSlot = IntPtr.Zero;
                }
            }
            if (slot->Handle != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(slot->Handle).Free();
                slot->Handle = IntPtr.Zero;
            }
            Marshal.FreeHGlobal((IntPtr)slot);
        }

        public static void TurnOffHolder()
        {
            lock (sync)
            {
                mountedCallback = null;
                percentageCallback = null;
                currentSlot = IntPtr.Zero;
            }
        }

        public static bool IsMounted(string archivePath)
        {
            return File.Exists(Path.Combine(archivePath, INFO_FILE));
        }

        public static bool IsMounting(string archivePath)
        {
            lock (sync)
            {
                return mounting.Contains(archivePath);
            }
        }

        /// <summary>
        /// Creates the archive folder and its settings file, reporting progress to every slot open on the archive.
        /// </summary>
        public static uint Mount(string archivePath, ulong minFreeBytesToLeaveOnDisk, uint dataFileSize, ushort pathDepth, ushort filesPerFolder, bool preallocatedSpace)
        {
            lock (sync)
            {
                if (!mounting.Add(archivePath))
                {
                    return Spark.Interop.MediaData.ReturnCodes.ERROR_OPERATION_NOT_VALID;
                }
            }
            try
            {
                Directory.CreateDirectory(archivePath);
                var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(archivePath)));
                if ((ulong)drive.AvailableFreeSpace < minFreeBytesToLeaveOnDisk)
                {
                    return Spark.Interop.MediaData.ReturnCodes.ERROR_OUT_OF_MEMORY;
                }
                RaisePercentage(archivePath, 50);
                File.WriteAllLines(Path.Combine(archivePath, INFO_FILE), new[]
                {
                    "MinFreeBytesToLeaveOnDisk=" + minFreeBytesToLeaveOnDisk,
                    "DataFileSize=" + dataFileSize,
                    "PathDepth=" + pathDepth,
                    "FilesPerFolder=" + filesPerFolder,
                    "PreallocatedSpace=" + preallocatedSpace
                });
                RaisePercentage(archivePath, 100);
            }
            catch (IOException)
            {
                return Spark.Interop.MediaData.ReturnCodes.ERROR_INDEX_FILE_OPEN_FAILED;
            }
            catch (UnauthorizedAccessException)
            {
                return Spark.Interop.MediaData.ReturnCodes.ERROR_INDEX_FILE_OPEN_FAILED;
            }
            finally
            {
                lock (sync)
                {
                    mounting.Remove(archivePath);
                }
            }
            RaiseMounted(archivePath);
            return Spark.Interop.MediaData.ReturnCodes.SUCCESS;
        }

        public static void Unmount(string archivePath)
        {
            string info = Path.Combine(archivePath, INFO_FILE);
            if (File.Exists(info))
            {
                File.Delete(info);
            }
        }

        private static IEnumerable<IntPtr> SlotsOf(string archivePath)
        {
            lock (sync)
            {
                return slots.Where(s => !silentSlots.Contains(s.Key) && string.Equals(s.Value, archivePath, StringComparison.OrdinalIgnoreCase))
                    .Select(s => s.Key).ToList();
            }
        }

        private static void RaisePercentage(string archivePath, ushort percentage)
        {
            var callback = percentageCallback;
            if (callback != null)
            {
                foreach (var slot in SlotsOf(archivePath))
                    callback((ArchiveHandleSlot*)slot, percentage);
            }
        }

        private static void RaiseMounted(string archivePath)
        {
            var callback = mountedCallback;
            if (callback != null)
            {
                foreach (var slot in SlotsOf(archivePath))
                    callback((ArchiveHandleSlot*)slot);
            }
        }

        #region Frames

        /// <summary>
        /// Characters the store adds below the archive folder: the stream folder (32) and the frame file (19 + 4), each after a separator.
        /// The stand-in keeps no extra folder levels, whatever the path depth.
        /// </summary>
        public static int AdditionalPathLength(int pathDepth)
        {
            return 1 + 32 + 1 + 19 + FRAME_EXTENSION.Length;
        }

        private static string StreamFolder(string archivePath, Guid streamUid)
        {
            return Path.Combine(archivePath, streamUid.ToString("N"));
        }

        internal static void Append(string archivePath, Guid streamUid, Frame frame)
        {
            string folder = StreamFolder(archivePath, streamUid);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, frame.UtcTime.ToUniversalTime().Ticks.ToString("D19") + FRAME_EXTENSION);
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write(frame.Width);
                writer.Write(frame.Height);
                writer.Write(frame.Stride);
                writer.Write((int)frame.PixelFormat);
                writer.Write(frame.Data);
            }
        }

        internal static IEnumerable<Record> Find(string archivePath, Guid streamUid, DateTime utcBegin, DateTime utcEnd)
        {
            string folder = StreamFolder(archivePath, streamUid);
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<Record>();
            }
            return Directory.GetFiles(folder, "*" + FRAME_EXTENSION)
                .Select(f => new { File = f, Ticks = long.Parse(Path.GetFileNameWithoutExtension(f)) })
                .Where(f => f.Ticks >= utcBegin.Ticks && f.Ticks <= utcEnd.Ticks)
                .OrderBy(f => f.Ticks)
                .Select(f =>
                {
                    using (var reader = new BinaryReader(File.OpenRead(f.File)))
                    {
                        return new Record
                        {
                            File = f.File, UtcTime = new DateTime(f.Ticks, DateTimeKind.Utc),
                            Width = reader.ReadUInt32(), Height = reader.ReadUInt32(), Size = reader.BaseStream.Length
                        };
                    }
                }).ToList();
        }

        internal static Frame Read(Record record)
        {
            using (var reader = new BinaryReader(File.OpenRead(record.File)))
            {
                var frame = new Frame
                {
                    Width = reader.ReadUInt32(), Height = reader.ReadUInt32(), Stride = reader.ReadUInt32(),
                    PixelFormat = (MediaPixelFormats)reader.ReadInt32(), UtcTime = record.UtcTime
                };
                frame.Data = reader.ReadBytes((int)(frame.Stride * frame.Height));
                return frame;
            }
        }

        /// <summary>
        /// The recorded ranges of a stream between two times; frames closer than the filter join one range.
        /// </summary>
        public static List<Tuple<DateTime, DateTime>> FindRanges(string archivePath, Guid streamUid, DateTime begin, DateTime end, TimeSpan filter)
        {
            var ranges = new List<Tuple<DateTime, DateTime>>();
            foreach (var record in Find(archivePath, streamUid, begin.ToUniversalTime(), end.ToUniversalTime()))
            {
                if (ranges.Count > 0 && record.UtcTime - ranges[ranges.Count - 1].Item2 <= filter)
                {
                    ranges[ranges.Count - 1] = Tuple.Create(ranges[ranges.Count - 1].Item1, record.UtcTime);
                }
                else
                {
                    ranges.Add(Tuple.Create(record.UtcTime, record.UtcTime));
                }
            }
            return ranges;
        }

        public static ulong GetRangeSize(string archivePath, Guid streamUid, DateTime begin, DateTime end)
        {
            return (ulong)Find(archivePath, streamUid, begin.ToUniversalTime(), end.ToUniversalTime()).Sum(r => r.Size);
        }

        #endregion
    }
}
