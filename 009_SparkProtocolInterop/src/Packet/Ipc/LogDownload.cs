/*
 * Wraps a log download request that reports progress through five events. The public constructor
 * builds the native packet from an id, a scope and a time range, passing each timestamp through
 * Convert.ToFileTime. The event accessors store handlers in protected delegate fields, and the
 * public raise_ methods invoke those fields. NeedsAnswer always returns true, and AnswerTimeouts
 * always reads false.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;
    using boost.uuids;

    public class LogDownload : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogDownload((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownload*)packet); }

        // Nested Types
        public enum LogScope
        {
            /// <summary>
            /// The cast to type_t passes these numbers through unchanged, so editing them changes
            /// what the native packet receives.
            /// </summary>
            Audit = 2,
            System = 1,
            Unspecified = 0
        }

        public event Spark.Protocol.Interop.LogInitHandler OnInit
        {
            add
            {
                this.m_oninit_event += value;
            }
            remove
            {
                this.m_oninit_event -= value;
            }
        }

        public event Spark.Protocol.Interop.LogFailedHandler OnFailed
        {
            add
            {
                this.m_onfailed_event += value;
            }
            remove
            {
                this.m_onfailed_event -= value;
            }
        }

        public event Spark.Protocol.Interop.LogEntryHandler OnEntry
        {
            add
            {
                // m_onentry_size counts add calls minus remove calls, not attached handlers.
                // Removing a handler that was never added still decrements it, and adding null
                // still increments it.
                this.m_onentry_size++;
                this.m_onentry_event += value;
            }
            remove
            {
                this.m_onentry_size--;
                this.m_onentry_event -= value;
            }
        }

        public event Spark.Protocol.Interop.LogChunkHandler OnChunk
        {
            add
            {
                this.m_onchunk_event += value;
            }
            remove
            {
                this.m_onchunk_event -= value;
            }
        }

        public event Spark.Protocol.Interop.LogCompleteHandler OnComplete
        {
            add
            {
                this.m_oncomplete_event += value;
            }
            remove
            {
                this.m_oncomplete_event -= value;
            }
        }

        // Fields
        protected Spark.Protocol.Interop.LogInitHandler m_oninit_event;
        protected Spark.Protocol.Interop.LogFailedHandler m_onfailed_event;
        /// <summary>
        /// Changed only by the OnEntry accessors; the other events keep no count.
        /// </summary>
        protected int m_onentry_size;
        protected Spark.Protocol.Interop.LogEntryHandler m_onentry_event;
        protected Spark.Protocol.Interop.LogChunkHandler m_onchunk_event;
        protected Spark.Protocol.Interop.LogCompleteHandler m_oncomplete_event;

        // Methods
        unsafe internal LogDownload(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownload* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe public LogDownload(Guid uid, LogScope type, DateTime begin, DateTime end) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) null)
        {
            var constructed = false;
            // Set explicitly here, while the internal constructor relies on the int default of
            // zero.
            this.m_onentry_size = 0;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.LogDownload*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.LogDownload* packet;
                try
                {
                    uuid uuid;
                    if (block != null)
                    {
                        // The id, the scope and both timestamps are converted inside the guarded
                        // branch, so a failure in ToUid or ToFileTime still frees the block.
                        uuid = Spark.Protocol.Interop.Convert.ToUid(uid);
                        packet = global::Module1.ConstructLogDownload(block, uuid,
                                                                             (Spark.Protocol.Packet.Ipc.LogDownload.type_t
                                                                              ) type,
                                                                             Spark.Protocol.Interop.Convert.
                                                                                 ToFileTime(begin),
                                                                             Spark.Protocol.Interop.Convert.
                                                                                 ToFileTime(end));
                        constructed = true;
                    }
                    else
                    {
                        packet = null;
                        constructed = true;
                    }
                }
                finally
                {
                    if (!constructed)
                    {
                        global::Module1.delete((void*) block, 0x18L);
                    }
                }
                this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet;
                completed = true;
            }
            finally
            {
                if (!completed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Each raise_ method checks its field for null first, so raising with no subscriber does
        /// nothing. An exception thrown by one handler reaches the caller and skips the handlers
        /// after it in the list.
        /// </summary>
        public void raise_OnChunk(object sender, string chunk)
        {
            if (this.m_onchunk_event != null)
            {
                this.m_onchunk_event(sender, chunk);
            }
        }

        public void raise_OnComplete(object sender)
        {
            if (this.m_oncomplete_event != null)
            {
                this.m_oncomplete_event(sender);
            }
        }

        /// <summary>
        /// Forwards one entry's timestamp and text to every OnEntry handler.
        /// </summary>
        public void raise_OnEntry(object sender, DateTime timestamp, string entry)
        {
            if (this.m_onentry_event != null)
            {
                this.m_onentry_event(sender, timestamp, entry);
            }
        }

        public void raise_OnFailed(object sender)
        {
            if (this.m_onfailed_event != null)
            {
                this.m_onfailed_event(sender);
            }
        }

        public void raise_OnInit(object sender)
        {
            if (this.m_oninit_event != null)
            {
                this.m_oninit_event(sender);
            }
        }

        /// <summary>
        /// Returns true for every instance regardless of state.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool NeedsAnswer()
        {
            return true;
        }

        /// <summary>
        /// The getter always returns false and the setter discards its value, so assigning true has
        /// no effect on later reads.
        /// </summary>
        public override bool AnswerTimeouts
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }
    }
}
