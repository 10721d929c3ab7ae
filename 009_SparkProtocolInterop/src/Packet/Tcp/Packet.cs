/*
 * Wraps a pointer to a native TCP packet and adds managed reply handling on top of it. Defines
 * builds a fresh type-to-Guid table for the eight message kinds. Listeners subscribe through
 * OnAnswer. RaiseAnswer marks the incoming reply as managed, runs the listeners and returns
 * whether the reply is still marked, so any handler can clear the mark. NeedsAnswer reports
 * whether any listener is attached, reply timeouts start enabled at five seconds, and
 * Dispose(bool) releases the native packet on either path, after the managed release when disposing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Spark.Protocol.Interop;

namespace Spark.Protocol.Interop.Packet.Tcp
{
    public partial class Packet : IDisposable
    {
        #region Definitions
        /// <summary>
        /// Native packet pointer handed in by the constructor and stored as given.
        /// </summary>
        internal unsafe Spark.Protocol.cppWrapper.Packet.Tcp.Packet* m_packet;
        protected AnswerHandler m_onanswer_event; // holds OnAnswer event handlers
        protected bool m_answer_timeouts;
        protected TimeSpan m_answer_timeout;
        /// <summary>
        /// RaiseAnswer sets this to true on a reply before handlers run; a handler may reset it
        /// through Managed to report the reply as not taken.
        /// </summary>
        protected bool m_managed;
        #endregion
        #region Dictionary
        // maps managed type -> C++/CLI guid
        public static Dictionary<System.Type, System.Guid> Defines()
        {
            // A new dictionary is built on every call, so callers may change it freely; Add throws
            // on a repeated key, so each message type may appear only once.
            Dictionary<Type, Guid> dict = new Dictionary<Type, Guid>();
            Guid _new, _new_answer, _delete, _delete_answer, _black, _black_answer, _unblack, _unblack_answer;
            _new = Convert.ToGuid(Globals.NET_ADD);
            dict.Add(typeof(NetAdd), _new);
            _new_answer = Convert.ToGuid(Globals.NET_ADD_ANSWER);
            dict.Add(typeof(NetAddAnswer), _new_answer);
            _delete = Convert.ToGuid(Globals.NET_DELETE);
            dict.Add(typeof(NetDelete), _delete);
            _delete_answer = Convert.ToGuid(Globals.NET_DELETE_ANSWER);
            dict.Add(typeof(NetDeleteAnswer), _delete_answer);
            _black = Convert.ToGuid(Globals.NET_BLACK);
            dict.Add(typeof(NetBlack), _black);
            _black_answer = Convert.ToGuid(Globals.NET_BLACK_ANSWER);
            dict.Add(typeof(NetBlackAnswer), _black_answer);
            _unblack = Convert.ToGuid(Globals.NET_UNBLACK);
            dict.Add(typeof(NetUnblack), _unblack);
            _unblack_answer = Convert.ToGuid(Globals.NET_UNBLACK_ANSWER);
            dict.Add(typeof(NetUnblackAnswer), _unblack_answer);

            return dict;

        }
        #endregion
        #region Constructor/Destructor
        internal unsafe Packet(Spark.Protocol.cppWrapper.Packet.Tcp.Packet* packet)
        {
            // Replies time out by default after five seconds, until changed through AnswerTimeouts
            // and AnswerTimeout.
            m_answer_timeouts = true;
            m_answer_timeout = TimeSpan.FromSeconds(5);
            m_managed = false;
            m_packet = packet;
        }
        public event Spark.Protocol.Interop.Packet.Tcp.AnswerHandler OnAnswer
        {
            add
            {
                // Combining with a null list yields just value, and removing the last handler
                // leaves null, which NeedsAnswer reads as no listener.
                m_onanswer_event = (AnswerHandler)Delegate.Combine(m_onanswer_event, value);
            }
            remove
            {
                m_onanswer_event = (AnswerHandler)Delegate.Remove(m_onanswer_event, value);
            }
        }

        public void raise_OnAnswer(object sender, Spark.Protocol.Interop.Packet.Tcp.Packet answer)
        {
            // Copying to a local keeps the null check and the call on the same list, even if a
            // handler is removed in between.
            AnswerHandler handler = m_onanswer_event;
            if (handler != null)
            {
                handler(sender, answer);
            }
        }


        [return: System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual System.Boolean RaiseAnswer(Spark.Protocol.Interop.Packet.Tcp.Packet answer)
        {
            // The reply is presumed handled before listeners run; any handler can set Managed to
            // false to refuse it.
            if (answer != null)
            {
                answer.m_managed = true;
            }
            AnswerHandler handler = m_onanswer_event;
            if (handler != null)
            {
                handler(this, answer);
            }
            // The returned value reflects whatever the last handler left, for example false if one
            // handler cleared it and none set it again.
            if (answer != null)
            {
                return answer.m_managed; // may be false !
            }
            // With a null reply there is nothing to refuse, so the result is true; no listeners
            // with a non-null reply also gives true.
            return true;
        }


        [return: System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool NeedsAnswer() { return m_onanswer_event != null; }// true if an answer handler has been registered

        public virtual TimeSpan AnswerTimeout
        {
            get
            {
                return m_answer_timeout;
            }
            set
            {
                m_answer_timeout = value;
            }
        }
        public virtual bool AnswerTimeouts
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_answer_timeouts;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_answer_timeouts = value;
            }
        }
        public bool Managed
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return m_managed;
            }
            [param: MarshalAsAttribute(UnmanagedType.U1)]
            set
            {
                m_managed = value;
            }
        }
        #endregion

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
        {
            // Dispose() passes true and runs the managed path, then the native release; false
            // runs the native release only.
            if (disposing)
            {
                this.ReleaseManaged();
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        private void ReleaseManaged()
        {
        }


        // Idisposable
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already run, so finalization is suppressed for this object.
            GC.SuppressFinalize(this);
        }
    }
}
