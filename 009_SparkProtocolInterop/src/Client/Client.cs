/*
 * Wraps native client objects (network entities, blacklist rules, authorities and nodes) in
 * disposable managed classes that each hold one native pointer. The public constructors of the
 * first three allocate a native block of size 24 with Module1.@new, run the matching Module1
 * construct call on it and keep the pointer it returns. The internal constructors adopt an
 * existing pointer instead. Dispose(bool) hands release of the native side to CDTOR. Node also
 * ties together a Client, packet bookkeeping state and feature flag constants, and lets
 * subscribers answer incoming packets through an event whose handlers return a reply.
 */
using System.Runtime.InteropServices;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Spark.Protocol.cppWrapper.Client;
using System.Threading;
using System.Collections.Generic;
namespace Spark.Protocol.Interop.Client
{
    using Packet = Spark.Protocol.Interop.Packet.Tcp.Packet;

    public partial class NetworkEntity : IDisposable
    {
        #region Members
        //internal fields
        internal unsafe Spark.Protocol.cppWrapper.Client.NetworkEntity* m_entity;
        #endregion

        #region Public methods
        public unsafe NetworkEntity()
        {
            // create the new native object
            Spark.Protocol.cppWrapper.Client.NetworkEntity* entity = (Spark.Protocol.cppWrapper.Client.NetworkEntity*)Module1.@new(24ul);
            // The flag stays false only if the construct call throws, and then the finally block
            // deletes the block; both branches set it, so a successful or null allocation never
            // reaches delete.
            bool constructed = false;
            try
            {
                if (entity != null)
                {
                    m_entity = Module1.ConstructNetworkEntity(entity);
                    constructed = true;
                }
                else
                {
                    // A null allocation leaves the wrapper holding a null pointer instead of
                    // throwing.
                    m_entity = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(entity, 24ul);
                }
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Adopts the given native pointer as is, with no allocation and no construct call.
        /// </summary>
        internal unsafe NetworkEntity(Spark.Protocol.cppWrapper.Client.NetworkEntity* entity)
        {
            m_entity = entity;
        }
        /// <summary>
        /// Same as the pointer overload; IntPtr.Zero gives a null m_entity.
        /// </summary>
        internal unsafe NetworkEntity(IntPtr handle)
        {
            m_entity = (Spark.Protocol.cppWrapper.Client.NetworkEntity*)handle.ToPointer();
        }
        #endregion

        #region Destructing
        #region From interface IDisposable
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // native resource
            CDTOR();
        }
        public void Dispose()
        {
            // this calls the protected derived method
            this.Dispose(true);
            // tell the GC that the Finalize process no longer needs to be run for this object.
            System.GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
    }
    public partial class BlacklistRule : IDisposable
    {
        #region Members
        //internal fields
        internal unsafe Spark.Protocol.cppWrapper.Client.BlacklistRule* m_rule;
        #endregion

        #region Public methods
        /// <summary>
        /// Same allocate, construct and delete-on-throw sequence as NetworkEntity, using
        /// ConstructBlacklistRule; a null allocation again leaves m_rule null.
        /// </summary>
        public unsafe BlacklistRule()
        {
            // create the new native object
            Spark.Protocol.cppWrapper.Client.BlacklistRule* rule = (Spark.Protocol.cppWrapper.Client.BlacklistRule*)Module1.@new(24ul);
            bool constructed = false;
            try
            {
                if (rule != null)
                {
                    m_rule = Module1.ConstructBlacklistRule(rule);
                    constructed = true;
                }
                else
                {
                    m_rule = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(rule, 24ul);
                }
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Wraps an existing rule pointer without allocating or constructing anything.
        /// </summary>
        internal unsafe BlacklistRule(Spark.Protocol.cppWrapper.Client.BlacklistRule* rule)
        {
            m_rule = rule;
        }
        internal unsafe BlacklistRule(IntPtr handle)
        {
            m_rule = (Spark.Protocol.cppWrapper.Client.BlacklistRule*)handle.ToPointer();
        }
        #endregion

        #region Destructing
        #region From interface IDisposable
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // native resource
            CDTOR();
        }
        public void Dispose()
        {
            // this calls the protected derived method
            this.Dispose(true);
            // tell the GC that the Finalize process no longer needs to be run for this object.
            System.GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
    }
    public partial class NetworkAuthority : IDisposable
    {
        #region Members
        //internal fields
        internal unsafe Spark.Protocol.cppWrapper.Client.NetworkAuthority* m_authority;
        #endregion

        #region Public methods
        /// <summary>
        /// Same allocate, construct and delete-on-throw sequence as the other wrappers, using
        /// ConstructNetworkAuthority.
        /// </summary>
        public unsafe NetworkAuthority()
        {
            // create the new native object
            Spark.Protocol.cppWrapper.Client.NetworkAuthority* authority = (Spark.Protocol.cppWrapper.Client.NetworkAuthority*)Module1.@new(24ul);
            bool constructed = false;
            try
            {
                if (authority != null)
                {
                    m_authority = Module1.ConstructNetworkAuthority(authority);
                    constructed = true;
                }
                else
                {
                    m_authority = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(authority, 24ul);
                }
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Wraps an existing authority pointer without allocating; the IntPtr overload below only
        /// converts the handle first.
        /// </summary>
        internal unsafe NetworkAuthority(Spark.Protocol.cppWrapper.Client.NetworkAuthority* authority)
        {
            m_authority = authority;
        }
        internal unsafe NetworkAuthority(IntPtr handle)
        {
            m_authority = (Spark.Protocol.cppWrapper.Client.NetworkAuthority*)handle.ToPointer();
        }
        #endregion

        #region Destructing
        #region From interface IDisposable
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // native resource
            CDTOR();
        }
        public void Dispose()
        {
            // this calls the protected derived method
            this.Dispose(true);
            // tell the GC that the Finalize process no longer needs to be run for this object.
            System.GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
    }
    public partial class Node : IDisposable
    {
        #region Members
        //internal fields
        internal unsafe Spark.Protocol.cppWrapper.Client.Node* m_node;
        /// <summary>
        /// Assigned in the public constructor after the chained pointer constructor has run.
        /// </summary>
        internal Client m_client;

        /// <summary>
        /// Readonly, so only a constructor can assign it; Dispose(true) disposes it, so it must not
        /// be used after that.
        /// </summary>
        internal readonly Mutex m_tcppackets_mtx;
        /// <summary>
        /// Keyed by Guid; each entry pairs a packet with a DateTime.
        /// </summary>
        internal Dictionary<Guid, Tuple<Packet, DateTime>> m_tcppackets;

        internal bool m_timeoutpackets_flag;
        internal bool m_timeoutpackets_busy;
        internal Timer m_timeoutpackets_timer;

        private ReceiveTcpPacketCallback m_onreceivepacket_callback;
        private GCHandle m_onreceivepacket_callback_handle;
        #endregion

        #region Enumerations
        /// <summary>
        /// Each value is a distinct single bit, so they combine with OR into one ulong:
        /// Authentication | Events gives 0x001 | 0x004 = 0x005, and (mask &amp; Feature.Events) !=
        /// 0 tests one feature.
        /// </summary>
        public class Feature
        {
            public const ulong None = 0x000;
            public const ulong Authentication = 0x001;
            public const ulong Licensing = 0x002;
            public const ulong Events = 0x004;
            public const ulong Directory = 0x008;
            public const ulong System = 0x010;
            public const ulong Analytics = 0x020;
            public const ulong Recording = 0x040;
            public const ulong Streaming = 0x080;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Chains to the pointer constructor first and only then stores client; if anything before
        /// the flag is set throws, the finally block disposes the half-built node.
        /// </summary>
        public unsafe Node(IntPtr handle, Client client)
            : this((Spark.Protocol.cppWrapper.Client.Node*)handle.ToPointer(), client)
        {
            bool constructed = false;
            try
            {
                m_client = client;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The base version returns no packet; a derived class overrides it to produce a reply.
        /// </summary>
        public virtual Packet ReceivePacket(Packet packet)
        {
            return null;
        }
        #endregion

        #region Events
        public delegate Packet OnReceivePacketHandler(object sender, Packet packet);
        private OnReceivePacketHandler m_onreceivepacket_handler;
        /// <summary>
        /// Synchronized accessors lock on this instance, so concurrent add and remove calls cannot
        /// overwrite each other's Combine or Remove result.
        /// </summary>
        public event OnReceivePacketHandler OnReceivePacket
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_onreceivepacket_handler = (OnReceivePacketHandler)System.Delegate.Combine(m_onreceivepacket_handler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_onreceivepacket_handler = (OnReceivePacketHandler)System.Delegate.Remove(m_onreceivepacket_handler, value);
            }
        }
        [SpecialName()]
        protected Packet raise_OnReceivePacket(object sender, Packet packet)
        {
            // Copying to a local means a handler removed on another thread after the null check
            // cannot turn the call into a null reference.
            OnReceivePacketHandler handler = m_onreceivepacket_handler;
            if (handler != null)
            {
                // With several handlers the multicast call returns only the last handler's packet;
                // earlier return values are discarded.
                return handler(sender, packet);
            }
            // No subscribers yields null.
            return null;
        }
        #endregion

        #region Destructing
        #region From interface IDisposable
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Explicit disposal releases the native side and then the mutex, with finally making
            // sure the mutex is disposed even when CDTOR throws; the other path calls only CDTOR
            // and leaves the managed mutex alone.
            if (disposing)
            {
                try
                {
                    // native resource
                    CDTOR();
                }
                finally
                {
                    m_tcppackets_mtx.Dispose();
                }
            }
            else
            {
                // native resource
                CDTOR();
            }
        }
        public void Dispose()
        {
            // this calls the protected derived method
            this.Dispose(true);
            // tell the GC that the Finalize process no longer needs to be run for this object.
            System.GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
    }
}
