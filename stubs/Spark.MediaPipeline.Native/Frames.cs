// Stand-in for the native decoders and format writers: frames from image files, the archive store, a node's recording or a plain frame; writers for files, image folders and the archive.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Spark.Archive;
using Spark.Interop.MediaData;
using MediaPixelFormats = Spark.Media.PixelFormats;

namespace Spark.Interop.MediaSources.Helpers
{
    internal class Frame
    {
        public uint Index;
        public uint Width, Height, Stride;
        public MediaPixelFormats PixelFormat;
        public DateTime UtcTime;
        public double NormalPlayTime;
        public byte[] Data;

        public static uint BytesPerPixel(MediaPixelFormats format)
        {
            switch (format)
            {
                case MediaPixelFormats.Gray8: return 1;
                case MediaPixelFormats.Gray16: return 2;
                case MediaPixelFormats.Bgra32:
                case MediaPixelFormats.Bgr32: return 4;
                case MediaPixelFormats.Rgb48: return 6;
                default: return 3;
            }
        }

        /// <summary>
        /// Scanline size, rounded up to 16 bytes as the managed frame buffers expect.
        /// </summary>
        public static uint CalculateStride(uint width, MediaPixelFormats format)
        {
            return (width * BytesPerPixel(format) + 15) & ~15u;
        }

        public static Frame Create(uint index, uint width, uint height, MediaPixelFormats format, DateTime utcTime, double normalPlayTime)
        {
            uint stride = CalculateStride(width, format);
            return new Frame
            {
                Index = index, Width = width, Height = height, Stride = stride, PixelFormat = format,
                UtcTime = utcTime, NormalPlayTime = normalPlayTime, Data = new byte[checked(stride * height)]
            };
        }

        /// <summary>
        /// Writes one pixel given as 8-bit blue, green, red.
        /// </summary>
        public void SetPixel(uint x, uint y, byte b, byte g, byte r)
        {
            long o = y * Stride + x * BytesPerPixel(PixelFormat);
            switch (PixelFormat)
            {
                case MediaPixelFormats.Gray8:
                    Data[o] = (byte)((r * 77 + g * 150 + b * 29) >> 8);
                    break;
                case MediaPixelFormats.Gray16:
                    Data[o] = 0;
                    Data[o + 1] = (byte)((r * 77 + g * 150 + b * 29) >> 8);
                    break;
                case MediaPixelFormats.Rgb24:
                    Data[o] = r; Data[o + 1] = g; Data[o + 2] = b;
                    break;
                case MediaPixelFormats.Bgra32:
                case MediaPixelFormats.Bgr32:
                    Data[o] = b; Data[o + 1] = g; Data[o + 2] = r; Data[o + 3] = 255;
                    break;
                case MediaPixelFormats.Rgb48:
                    Data[o + 1] = r; Data[o + 3] = g; Data[o + 5] = b;
                    break;
                default:
                    Data[o] = b; Data[o + 1] = g; Data[o + 2] = r;
                    break;
            }
        }
    }

    internal interface IFrameSource
    {
        uint Width { get; }
        uint Height { get; }
        double Fps { get; }
        double Duration { get; }

        /// <summary>
        /// Number of frames, or 0 when the source has no end.
        /// </summary>
        uint Count { get; }

        /// <summary>
        /// The frame at the index, or null past the end.
        /// </summary>
        Frame Get(uint index);
    }

    /// <summary>
    /// Plain gray frames of the requested size, timed from the start time at the frame rate.
    /// </summary>
    internal class PlainFrames : IFrameSource
    {
        private readonly MediaPixelFormats format;
        private readonly DateTime start;
        private readonly uint count;

        public PlainFrames(uint width, uint height, double fps, MediaPixelFormats format, DateTime? startTime, DateTime? stopTime, bool bounded)
        {
            Width = width;
            Height = height;
            Fps = fps;
            this.format = format;
            start = (startTime ?? DateTime.UtcNow).ToUniversalTime();
            if (stopTime.HasValue)
            {
                count = (uint)Math.Max(1, Math.Floor((stopTime.Value.ToUniversalTime() - start).TotalSeconds * fps) + 1);
            }
            else
            {
                count = bounded ? (uint)fps : 0;
            }
        }

        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public double Fps { get; private set; }
        public double Duration { get { return count / Fps; } }
        public uint Count { get { return count; } }

        public Frame Get(uint index)
        {
            if (count > 0 && index >= count)
            {
                return null;
            }
            var frame = Frame.Create(index, Width, Height, format, start.AddSeconds(index / Fps), index / Fps);
            for (uint y = 0; y < Height; y++)
                for (uint x = 0; x < Width; x++)
                    frame.SetPixel(x, y, 128, 128, 128);
            return frame;
        }
    }

    /// <summary>
    /// A node's recording: blank frames of the given size at the frame rate through each recorded interval, timed in it.
    /// </summary>
    internal class RecordedFrames : IFrameSource
    {
        private readonly List<Tuple<DateTime, DateTime>> intervals;
        private readonly uint[] firstIndexes;
        private readonly MediaPixelFormats format;
        private readonly uint count;

        public RecordedFrames(List<Tuple<DateTime, DateTime>> intervals, uint width, uint height, double fps, MediaPixelFormats format)
        {
            this.intervals = intervals;
            this.format = format;
            Width = width;
            Height = height;
            Fps = fps;
            firstIndexes = new uint[intervals.Count];
            for (int i = 0; i < intervals.Count; i++)
            {
                firstIndexes[i] = count;
                count += (uint)Math.Ceiling((intervals[i].Item2 - intervals[i].Item1).TotalSeconds * fps);
            }
        }

        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public double Fps { get; private set; }
        public double Duration { get { return count / Fps; } }
        public uint Count { get { return count; } }

        public Frame Get(uint index)
        {
            if (index >= count)
            {
                return null;
            }
            int at = Array.BinarySearch(firstIndexes, index);
            if (at < 0)
            {
                at = ~at - 1;
            }
            var time = intervals[at].Item1.AddSeconds((index - firstIndexes[at]) / Fps);
            return Frame.Create(index, Width, Height, format, time, (time - intervals[0].Item1).TotalSeconds);
        }
    }

    /// <summary>
    /// The pixels of image files, one frame per file.
    /// </summary>
    internal class ImageFrames : IFrameSource
    {
        private readonly string[] files;
        private readonly MediaPixelFormats format;
        private readonly DateTime start;

        public ImageFrames(string[] files, double fps, MediaPixelFormats format, DateTime? startTime)
        {
            this.files = files;
            this.format = format;
            Fps = fps;
            start = (startTime ?? DateTime.UtcNow).ToUniversalTime();
            using (var first = new Bitmap(files[0]))
            {
                Width = (uint)first.Width;
                Height = (uint)first.Height;
            }
        }

        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public double Fps { get; private set; }
        public double Duration { get { return files.Length / Fps; } }
        public uint Count { get { return (uint)files.Length; } }

        public Frame Get(uint index)
        {
            if (index >= files.Length)
            {
                return null;
            }
            using (var bitmap = new Bitmap(files[index]))
            {
                var frame = Frame.Create(index, (uint)bitmap.Width, (uint)bitmap.Height, format, start.AddSeconds(index / Fps), index / Fps);
                var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                try
                {
                    var row = new byte[data.Stride];
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, data.Stride);
                        for (int x = 0; x < bitmap.Width; x++)
                            frame.SetPixel((uint)x, (uint)y, row[x * 3], row[x * 3 + 1], row[x * 3 + 2]);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                return frame;
            }
        }
    }

    /// <summary>
    /// The frames a stream recorded into the archive store, between the start and stop times.
    /// </summary>
    internal class ArchiveFrames : IFrameSource
    {
        private readonly List<SparkArchiveStore.Record> records;

        public ArchiveFrames(string archivePath, Guid streamUid, DateTime? startTime, DateTime? stopTime, MediaPixelFormats format)
        {
            records = SparkArchiveStore.Find(archivePath, streamUid,
                startTime.HasValue ? startTime.Value.ToUniversalTime() : DateTime.MinValue,
                stopTime.HasValue ? stopTime.Value.ToUniversalTime() : DateTime.MaxValue).ToList();
            Fps = Pipeline.DEFAULT_FPS;
            if (records.Count > 0)
            {
                Width = records[0].Width;
                Height = records[0].Height;
            }
        }

        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public double Fps { get; private set; }
        public double Duration { get { return records.Count / Fps; } }
        public uint Count { get { return (uint)records.Count; } }

        public Frame Get(uint index)
        {
            if (index >= records.Count)
            {
                return null;
            }
            var frame = SparkArchiveStore.Read(records[(int)index]);
            frame.Index = index;
            frame.NormalPlayTime = (frame.UtcTime - records[0].UtcTime).TotalSeconds;
            return frame;
        }
    }

    /// <summary>
    /// Writes the downloaded frames as the format parameters ask.
    /// </summary>
    public abstract class FrameWriter : IDisposable
    {
        internal static FrameWriter Create(FormatParameters format, Guid streamUid)
        {
            switch (format.FormatType)
            {
                case FormatsType.SparkArchive:
                    return new ArchiveWriter(format.Filename, streamUid);
                case FormatsType.SparkSingleImageFile:
                case FormatsType.SparkImageFilesSequence:
                case FormatsType.SparkBinaryImageFilesSequence:
                    var images = format as SparkSingleImageFilesFormatParameters;
                    return new ImageFilesWriter(format.Filename, images != null ? images.SingleImageFilenamePattern : SparkSingleImageFilesFormatParameters.DEFAULT_IMAGE_FILENAME_PATTERN);
                default:
                    return new StreamFileWriter(format.Filename);
            }
        }

        internal abstract void Write(Frame frame);

        public virtual void Dispose() { }

        private static readonly List<StreamFileWriter> openWriters = new List<StreamFileWriter>();

        /// <summary>
        /// True when a file under the folder is being written.
        /// </summary>
        public static bool IsOpen(string folder)
        {
            lock (openWriters)
            {
                return openWriters.Any(w => w.IsUnder(folder));
            }
        }

        /// <summary>
        /// Closes the files being written under the folder.
        /// </summary>
        public static void Close(string folder)
        {
            List<StreamFileWriter> writers;
            lock (openWriters)
            {
                writers = openWriters.Where(w => w.IsUnder(folder)).ToList();
            }
            writers.ForEach(w => w.Dispose());
        }

        /// <summary>
        /// Expands a printf-like file name pattern (%u, %d, %0Nu) with the frame index.
        /// </summary>
        public static string ExpandFilenamePattern(string pattern, uint index)
        {
            return System.Text.RegularExpressions.Regex.Replace(pattern, "%(0?)([0-9]*)[ud]", m =>
            {
                int width = m.Groups[2].Value.Length > 0 ? int.Parse(m.Groups[2].Value) : 0;
                return m.Groups[1].Value == "0" ? index.ToString().PadLeft(width, '0') : index.ToString().PadLeft(width);
            });
        }

        /// <summary>
        /// Frames as a sequence of (width, height, stride, format, ticks, data length, data) records after a header.
        /// </summary>
        private class StreamFileWriter : FrameWriter
        {
            private readonly BinaryWriter writer;
            private readonly string path;
            private bool closed;

            public StreamFileWriter(string filename)
            {
                path = Path.GetFullPath(filename);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                writer = new BinaryWriter(File.Create(path));
                writer.Write(System.Text.Encoding.ASCII.GetBytes("SPKFRAMES1"));
                lock (openWriters)
                {
                    openWriters.Add(this);
                }
            }

            public bool IsUnder(string folder)
            {
                return path.StartsWith(Path.GetFullPath(folder), StringComparison.OrdinalIgnoreCase);
            }

            internal override void Write(Frame frame)
            {
                if (closed)
                {
                    throw new IOException("The file was closed: " + path);
                }
                writer.Write(frame.Width);
                writer.Write(frame.Height);
                writer.Write(frame.Stride);
                writer.Write((int)frame.PixelFormat);
                writer.Write(frame.UtcTime.Ticks);
                writer.Write(frame.Data.Length);
                writer.Write(frame.Data);
            }

            public override void Dispose()
            {
                lock (openWriters)
                {
                    openWriters.Remove(this);
                    if (closed)
                    {
                        return;
                    }
                    closed = true;
                }
                writer.Dispose();
            }
        }

        /// <summary>
        /// One 24-bit bitmap file per frame, named by frame index.
        /// </summary>
        private class ImageFilesWriter : FrameWriter
        {
            private readonly string folder;
            private readonly string pattern;

            public ImageFilesWriter(string folder, string pattern)
            {
                this.folder = folder;
                this.pattern = pattern;
                Directory.CreateDirectory(folder);
            }

            internal override void Write(Frame frame)
            {
                using (var bitmap = new Bitmap((int)frame.Width, (int)frame.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                {
                    uint bpp = Frame.BytesPerPixel(frame.PixelFormat);
                    for (int y = 0; y < frame.Height; y++)
                        for (int x = 0; x < frame.Width; x++)
                        {
                            long o = y * frame.Stride + x * bpp;
                            byte v = frame.Data[o];
                            bitmap.SetPixel(x, y, bpp >= 3 ? Color.FromArgb(frame.Data[o + 2], frame.Data[o + 1], v) : Color.FromArgb(v, v, v));
                        }
                    string file = Path.Combine(folder, ExpandFilenamePattern(pattern, frame.Index));
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    bitmap.Save(file, extension == ".png" ? ImageFormat.Png : extension == ".bmp" ? ImageFormat.Bmp : ImageFormat.Jpeg);
                }
            }
        }

        private class ArchiveWriter : FrameWriter
        {
            private readonly string archivePath;
            private readonly Guid streamUid;

            public ArchiveWriter(string archivePath, Guid streamUid)
            {
                this.archivePath = archivePath;
                this.streamUid = streamUid;
            }

            internal override void Write(Frame frame)
            {
                SparkArchiveStore.Append(archivePath, streamUid, frame);
            }
        }
    }
}
