// Stand-in for the native pipeline's local live source: the frames the protocol client's player of the stream delivers (the source's Url names the client, its Uid the stream).
using System;
using System.Threading;
using Spark.Protocol.cppWrapper;
using MediaPixelFormats = Spark.Media.PixelFormats;

namespace Spark.Interop.MediaSources.Helpers
{
    internal sealed unsafe class LiveFrames : IFrameSource, IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        private readonly NativePlayer player;
        private readonly MediaPixelFormats format;
        private readonly AutoResetEvent arrived = new AutoResetEvent(false);
        private Frame latest;

        private LiveFrames(NativePlayer player, MediaPixelFormats format)
        {
            this.player = player;
            this.format = format;
            player.Callbacks["videoframe"] = new Action<ulong, IntPtr, uint, ushort, ushort, ushort, uint, uint, uint, uint>(OnVideoFrame);
        }

        /// <summary>The playing player of the stream over the client, or null when there is no client or it cannot play.</summary>
        public static LiveFrames Open(NativeClient client, Guid stream, MediaPixelFormats format)
        {
            if (client == null) return null;
            var player = new NativePlayer(client, stream);
            var frames = new LiveFrames(player, format);
            return player.Play() ? frames : null;
        }

        public uint Width { get { return NativePlayer.Width; } }
        public uint Height { get { return NativePlayer.Height; } }
        public double Fps { get { return 1000.0 / NativePlayer.FrameInterval.TotalMilliseconds; } }
        public double Duration { get { return 0; } }
        public uint Count { get { return 0; } }

        private void OnVideoFrame(ulong time, IntPtr data, uint size, ushort stride, ushort width, ushort height, uint x, uint y, uint w, uint h)
        {
            var frame = Frame.Create(0, width, height, format, DateTime.FromFileTimeUtc((long)time), 0);
            var pixels = (byte*)data;
            for (uint row = 0; row < height; row++)
                for (uint column = 0; column < width; column++)
                {
                    var p = pixels + row * stride + column * 4;
                    frame.SetPixel(column, row, p[0], p[1], p[2]);
                }
            latest = frame;
            arrived.Set();
        }

        /// <summary>The next frame the player delivers, or null when none comes.</summary>
        public Frame Get(uint index)
        {
            if (!arrived.WaitOne(Wait)) return null;
            var frame = latest;
            frame.Index = index;
            return frame;
        }

        public void Dispose()
        {
            player.Stop();
        }
    }
}
