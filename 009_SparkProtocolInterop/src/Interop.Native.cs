/*
 * Release of the native objects the managed wrappers hold: each wrapper hands its native block back
 * to the native heap and forgets it, so a second release finds nothing to free.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public partial class Element
    {
        private unsafe void DestroyNative()
        {
            if (m_element != null) Spark.Protocol.cppWrapper.NativeMethods.delete(m_element, 24ul);
            m_element = null;
        }

        public partial class ValuesList
        {
            internal ValuesList(Element owner)
            {
                m_owner = owner;
            }

            internal override unsafe System.Collections.Generic.List<string> getObjects()
            {
                var element = Spark.Protocol.cppWrapper.NativeHeap.Get<Spark.Protocol.cppWrapper.NativeElement>(m_owner.m_element);
                return element != null ? new System.Collections.Generic.List<string>(element.Values) : new System.Collections.Generic.List<string>();
            }

            internal override unsafe bool setObjects(System.Collections.Generic.List<string> objects)
            {
                var element = Spark.Protocol.cppWrapper.NativeHeap.Get<Spark.Protocol.cppWrapper.NativeElement>(m_owner.m_element);
                if (element == null) return false;
                element.Values.Clear();
                element.Values.AddRange(objects);
                return true;
            }
        }
    }

    public partial class Resource
    {
        private unsafe void DestroyNative()
        {
            if (m_resource != null) Spark.Protocol.cppWrapper.NativeMethods.delete(m_resource, 24ul);
            m_resource = null;
        }
    }

    public partial class Privilege
    {
        private unsafe void DestroyNative()
        {
            if (m_privilege != null) Module1.delete(m_privilege, 24ul);
            m_privilege = null;
        }
    }

    public partial class SessionInfo
    {
        private unsafe void DestroyNative()
        {
            if (m_sessioninfo != null) Module1.delete(m_sessioninfo, 24ul);
            m_sessioninfo = null;
        }
    }

    public partial class Status
    {
        private unsafe void DestroyNative()
        {
            if (m_status != null) Module1.delete(m_status, 24ul);
            m_status = null;
        }
    }

    public partial class Token
    {
        private unsafe void DestroyNative()
        {
            if (m_token != null) Module1.delete(m_token, 24ul);
            m_token = null;
        }
    }
}

namespace Spark.Protocol.Interop.Client.Common
{
    public partial class Element
    {
        private void DisposeManaged()
        {
            m_client = null;
        }

        private void DisposeUnmanaged()
        {
        }
    }

    public partial class Resource
    {
        private void DisposeManaged()
        {
            m_client = null;
        }

        private void DisposeUnmanaged()
        {
        }
    }
}

namespace Spark.Protocol.Interop.Logger
{
    public partial class Client
    {
        private unsafe void DestroyNative()
        {
            if (m_client != null) Module1.delete(m_client, 24ul);
            m_client = null;
        }
    }
}

namespace Spark.Protocol.Interop.Module
{
    public partial class Module
    {
        private unsafe void DeallocModule()
        {
            if (m_module != null) Module1.delete(m_module, 24ul);
            m_module = null;
        }
    }
}

namespace Spark.Protocol.Interop.Packet.Ipc
{
    public partial class Packet
    {
        private unsafe void DoDestroy()
        {
            if (m_packet != null) Module1.delete(m_packet, 24ul);
            m_packet = null;
        }
    }
}

namespace Spark.Protocol.Interop.Packet.Tcp
{
    public partial class Packet
    {
        private unsafe void ReleaseNative()
        {
            if (m_packet != null) Module1.delete(m_packet, 24ul);
            m_packet = null;
        }
    }

    public class NetAddAnswer : NetAdd
    {
        internal unsafe NetAddAnswer(Spark.Protocol.cppWrapper.Packet.Tcp.NetAdd* packet) : base(packet) { }
    }

    public class NetDeleteAnswer : NetDelete
    {
        internal unsafe NetDeleteAnswer(Spark.Protocol.cppWrapper.Packet.Tcp.NetDelete* packet) : base(packet) { }
    }

    public class NetBlackAnswer : NetBlack
    {
        internal unsafe NetBlackAnswer(Spark.Protocol.cppWrapper.Packet.Tcp.NetBlack* packet) : base(packet) { }
    }

    public class NetUnblackAnswer : NetUnblack
    {
        internal unsafe NetUnblackAnswer(Spark.Protocol.cppWrapper.Packet.Tcp.NetUnblack* packet) : base(packet) { }
    }
}

namespace Spark.Protocol.Interop
{
    public partial class Certificate
    {
        /// <summary>Opens the certificate file.</summary>
        public unsafe Certificate(string filename)
        {
            var block = (Spark.Protocol.cppWrapper.Certificate*)Module1.@new(16ul);
            this._certificate = Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Certificate_Open(block, filename);
        }

        public unsafe string Filename
        {
            get { return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Certificate_GetFilename(this._certificate); }
        }

        public unsafe string Name
        {
            get { return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Certificate_GetName(this._certificate); }
        }

        /// <summary>The certificate's metadata as name/value pairs (its only reader, 014's certificate details, lists them so); the native side reports them as "name=value" items separated by commas.</summary>
        public unsafe System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> Metadata
        {
            get
            {
                var metadata = Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Certificate_GetMetadata(this._certificate) ?? string.Empty;
                var pairs = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
                foreach (var item in metadata.Split(','))
                {
                    var pair = item.Split(new[] { '=' }, 2);
                    if (pair.Length == 2) pairs.Add(new System.Collections.Generic.KeyValuePair<string, string>(pair[0].Trim(), pair[1].Trim()));
                }

                return pairs;
            }
        }
    }
}

namespace Spark.Protocol.Interop.Common
{
    public partial class Module
    {
        internal unsafe Module(Spark.Protocol.cppWrapper.Common.Module* module)
        {
            m_module = module;
            InstallCallbacks();
        }

        public unsafe System.Guid Uid
        {
            get { return m_module != null ? Spark.Protocol.Interop.Convert.ToGuid(*(boost.uuids.uuid*)m_module) : System.Guid.Empty; }
        }

        private unsafe void Install(string name, System.Delegate callback, ref System.Runtime.InteropServices.GCHandle handle)
        {
            handle = System.Runtime.InteropServices.GCHandle.Alloc(callback);
            Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_Module_SetCallback(m_module, name, callback);
        }

        private unsafe void InstallCallbacks()
        {
            if (m_module == null) return;
            Install("moduleappear", m_onmoduleappear_callback = new OnModuleAppearCallback(InternalOnModuleAppearCallback), ref m_onmoduleappear_callback_handle);
            Install("moduleexpire", m_onmoduleexpire_callback = new OnModuleExpireCallback(InternalOnModuleExpireCallback), ref m_onmoduleexpire_callback_handle);
            Install("resourceappear", m_onresourceappear_callback = new OnResourceAppearCallback(InternalOnResourceAppearCallback), ref m_onresourceappear_callback_handle);
            Install("resourcechanging", m_onresourcechanging_callback = new OnResourceChangeCallback(InternalOnResourceChangingCallback), ref m_onresourcechanging_callback_handle);
            Install("resourcechange", m_onresourcechange_callback = new OnResourceChangeCallback(InternalOnResourceChangeCallback), ref m_onresourcechange_callback_handle);
            Install("resourceexpire", m_onresourceexpire_callback = new OnResourceExpireCallback(InternalOnResourceExpireCallback), ref m_onresourceexpire_callback_handle);
            Install("privilegeappear", m_onprivilegeappear_callback = new OnPrivilegeAppearCallback(InternalOnPrivilegeAppearCallback), ref m_onprivilegeappear_callback_handle);
            Install("privilegechange", m_onprivilegechange_callback = new OnPrivilegeChangeCallback(InternalOnPrivilegeChangeCallback), ref m_onprivilegechange_callback_handle);
            Install("privilegeexpire", m_onprivilegeexpire_callback = new OnPrivilegeExpireCallback(InternalOnPrivilegeExpireCallback), ref m_onprivilegeexpire_callback_handle);
            Install("statusappear", m_onstatusappear_callback = new OnStatusAppearCallback(InternalOnStatusAppearCallback), ref m_onstatusappear_callback_handle);
            Install("statuschange", m_onstatuschange_callback = new OnStatusChangeCallback(InternalOnStatusChangeCallback), ref m_onstatuschange_callback_handle);
            Install("statusexpire", m_onstatusexpire_callback = new OnStatusExpireCallback(InternalOnStatusExpireCallback), ref m_onstatusexpire_callback_handle);
        }

        private unsafe void DestroyNative()
        {
            if (m_module != null) Spark.Protocol.cppWrapper.NativeMethods.delete(m_module, 24ul);
            m_module = null;
        }
    }
}

namespace Spark.Protocol.Interop.Packets.Device
{
    public partial class FirmwareUpgrade
    {
        private unsafe void Install(string name, System.Delegate callback, ref System.Runtime.InteropServices.GCHandle handle)
        {
            handle = System.Runtime.InteropServices.GCHandle.Alloc(callback);
            Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_SetCallback(m_packet, name, callback);
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        internal bool InstallCallbacks()
        {
            Install("started", m_onstarted_callback = new OnStartedCallback(InternalOnStartedCallback), ref m_onstarted_callback_handle);
            Install("progress", m_onprogress_callback = new OnProgressCallback(InternalOnProgressCallback), ref m_onprogress_callback_handle);
            Install("completed", m_oncompleted_callback = new OnCompletedCallback(InternalOnCompletedCallback), ref m_oncompleted_callback_handle);
            Install("aborted", m_onaborted_callback = new OnAbortedCallback(InternalOnAbortedCallback), ref m_onaborted_callback_handle);
            return true;
        }
    }
}
