// Stand-in for the native Spark protocol stack: a player of a stream on the node, delivering decoded (blank BGR32) frames while it plays.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace Spark.Protocol.cppWrapper
{
    public sealed unsafe class NativePlayer
    {
        public const ushort Width = 64, Height = 48;
        public static readonly TimeSpan FrameInterval = TimeSpan.FromMilliseconds(40);

        private readonly NativeClient m_client;
        private Timer m_timer;
        public readonly Guid Stream;
        public readonly Dictionary<string, Delegate> Callbacks = new Dictionary<string, Delegate>();
        public Spark.Protocol.Client.SDK.Player.Status Status;

        public NativePlayer(NativeClient client, Guid stream)
        {
            m_client = client;
            Stream = stream;
        }

        private void Raise(string name, params object[] args)
        {
            Delegate callback;
            if (!Callbacks.TryGetValue(name, out callback)) return;
            try { callback.DynamicInvoke(args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        private void SetStatus(Spark.Protocol.Client.SDK.Player.Status status)
        {
            var old = Status;
            Status = status;
            if (old != status) Raise("status", old, status);
        }

        /// <summary>Plays only over a connected client; frames then arrive every FrameInterval.</summary>
        public bool Play()
        {
            if (m_client == null || !m_client.Connected) return false;
            SetStatus(Spark.Protocol.Client.SDK.Player.Status.Playing);
            if (m_timer == null) m_timer = new Timer(_ => Frame(), null, TimeSpan.Zero, FrameInterval);
            return true;
        }

        private void Frame()
        {
            if (Status != Spark.Protocol.Client.SDK.Player.Status.Playing) return;
            uint stride = Width * 4u, size = stride * Height;
            var data = Marshal.AllocHGlobal((int)size);
            try
            {
                for (uint i = 0; i < size; i++) ((byte*)data)[i] = 0;
                Raise("videoframe", (ulong)DateTime.UtcNow.ToFileTimeUtc(), data, size, (ushort)stride, Width, Height, 0u, 0u, (uint)Width, (uint)Height);
            }
            finally
            {
                Marshal.FreeHGlobal(data);
            }
        }

        public bool Stop()
        {
            if (m_timer != null) m_timer.Dispose();
            m_timer = null;
            SetStatus(Spark.Protocol.Client.SDK.Player.Status.Stopped);
            return true;
        }
    }
}
