// Stand-in for the native Spark protocol stack: the client functions 009 calls through NativeMethods, and the log level.
using System;
using System.Collections.Generic;
using boost.uuids;

namespace Spark.Protocol.cppWrapper
{
    public static unsafe class NativeMethods
    {
        private static readonly object s_store_lock = new object();
        private static readonly Dictionary<Guid, NativeClient> s_stored_clients = new Dictionary<Guid, NativeClient>();
        private static readonly Dictionary<Guid, Guid> s_stored_keys = new Dictionary<Guid, Guid>();

        public static void* @new(ulong size) { return NativeHeap.New(size); }
        public static void delete(void* block, ulong size) { NativeHeap.Delete(block); }
        public static Common.Element* ConstructElement(Common.Element* block) { return (Common.Element*)NativeHeap.Set(block, new NativeElement()); }
        public static Common.Resource* ConstructResource(Common.Resource* block) { return (Common.Resource*)NativeHeap.Set(block, new NativeElement()); }

        // the client: constructed, given its callbacks, started, sent packets, finalized
        public static Client.Client* Spark_Protocol_Client_Stdlib_Client_Construct(Client.Client* block, uuid client_uid, string username, string password)
        {
            var client = new NativeClient(block, client_uid.g, username, password);
            lock (s_store_lock) s_stored_clients[client_uid.g] = client;
            return (Client.Client*)NativeHeap.Set(block, client);
        }
        public static void Spark_Protocol_Client_Stdlib_Client_SetCallback(Client.Client* client, string name, Delegate callback) { Of(client).Callbacks[name] = callback; }
        public static bool Spark_Protocol_Client_Stdlib_Client_Start(Client.Client* client, string host, ushort port) { return Of(client).Start(host, port); }
        public static bool Spark_Protocol_Client_Stdlib_Client_Send(Client.Client* client, Packet.Ipc.Packet* packet) { return Of(client).Send(NativePacket.Of(packet)); }
        public static void Spark_Protocol_Client_Stdlib_Client__Finalize(Client.Client* client) { var c = Of(client); if (c != null) c.Stop(); }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsRunning(Client.Client* client) { return Of(client).Running; }
        public static ushort Spark_Protocol_Client_Stdlib_Client_GetPort(Client.Client* client) { return Of(client).Port; }
        public static void Spark_Protocol_Client_Stdlib_Client_SetPort(Client.Client* client, ushort port) { Of(client).Port = port; }
        public static bool Spark_Protocol_Client_Stdlib_Client_GetNotifyChanges(Client.Client* client) { return Of(client).NotifyChanges; }
        public static void Spark_Protocol_Client_Stdlib_Client_SetNotifyChanges(Client.Client* client, bool value) { Of(client).NotifyChanges = value; }
        public static bool Spark_Protocol_Client_Stdlib_Client_GetStreaming(Client.Client* client) { return Of(client).Streaming; }
        public static void Spark_Protocol_Client_Stdlib_Client_SetStreaming(Client.Client* client, bool value) { Of(client).Streaming = value; }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsDecoding(Client.Client* client, uuid player) { return Of(client).Decoding.Contains(player.g); }
        public static void Spark_Protocol_Client_Stdlib_Client_Decode(Client.Client* client, uuid player, bool value) { if (value) Of(client).Decoding.Add(player.g); else Of(client).Decoding.Remove(player.g); }
        public static int Spark_Protocol_Client_Stdlib_Client_Ips(Client.Client* client, uuid player) { return 0; }
        public static bool Spark_Protocol_Client_Stdlib_Client_HasResources(Client.Client* client) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_CommitChanges(Client.Client* client) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_DiscardChanges(Client.Client* client) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_HasPendingLocalChanges(Client.Client* client) { return false; }
        public static bool Spark_Protocol_Client_Stdlib_Client_HasLocalChanges(Client.Client* client) { return false; }
        public static bool Spark_Protocol_Client_Stdlib_Client_StartSubModules(Client.Client* client) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_StartSubModule(Client.Client* client, uuid module) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_StopSubModules(Client.Client* client) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_StopSubModule(Client.Client* client, uuid module) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_UnmapSubModule(Client.Client* client, uuid module) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_DestroySubModule(Client.Client* client, uuid module) { return Of(client).Connected; }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsNodeAlive(Client.Client* client, uuid node) { return Of(client).IsNode(node.g, false); }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsNodeConnected(Client.Client* client, uuid node) { return Of(client).IsNode(node.g, true); }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsNodeReady(Client.Client* client, uuid node) { return Of(client).IsNode(node.g, true); }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsNodeSchemaAvailable(Client.Client* client, uuid node) { return Of(client).IsNode(node.g, true); }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsNodeConfigAvailable(Client.Client* client, uuid node) { return Of(client).IsNode(node.g, true); }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsNodePrivilegesAvailable(Client.Client* client, uuid node) { return Of(client).IsNode(node.g, true); }
        public static bool Spark_Protocol_Client_Stdlib_Client_IsNodeStatusesAvailable(Client.Client* client, uuid node) { return Of(client).IsNode(node.g, true); }
        public static object Spark_Protocol_Client_Stdlib_Client_GetNodeField(Client.Client* client, uuid node, string field) { var c = Of(client); return c != null ? c.NodeField(node.g, field) : null; }
        public static Spark.Protocol.Client.Client.NetworkConnectionStatus Spark_Protocol_Client_Stdlib_Client_NetworkGetStatus(Client.Client* client) { return Of(client).Status; }

        // players
        public static Client.Player* Spark_Protocol_Client_Player_Construct(Client.Player* block, Client.Client* client, uuid stream) { return (Client.Player*)NativeHeap.Set(block, new NativePlayer(Of(client), stream.g)); }
        public static void Spark_Protocol_Client_Player_SetCallback(Client.Player* player, string name, Delegate callback) { NativeHeap.Get<NativePlayer>(player).Callbacks[name] = callback; }
        public static bool Spark_Protocol_Client_Player_Play(Client.Player* player) { return NativeHeap.Get<NativePlayer>(player).Play(); }
        public static bool Spark_Protocol_Client_Player_Stop(Client.Player* player) { var p = NativeHeap.Get<NativePlayer>(player); return p != null && p.Stop(); }

        // stored clients and keys
        public static bool Spark_Protocol_Client_Stdlib_Client_IsStored(uuid client) { lock (s_store_lock) return s_stored_clients.ContainsKey(client.g); }
        public static bool Spark_Protocol_Client_Stdlib_Client_Unstore(uuid client) { lock (s_store_lock) return s_stored_clients.Remove(client.g); }
        /// <summary>The stored client of the uid, through which the media pipeline plays the node's streams and reads its recordings; null when none.</summary>
        public static NativeClient StoredClient(Guid client) { NativeClient stored; lock (s_store_lock) return s_stored_clients.TryGetValue(client, out stored) ? stored : null; }
        public static bool Spark_Protocol_Client_Stdlib_Client_Cleanup() { lock (s_store_lock) { s_stored_clients.Clear(); s_stored_keys.Clear(); } return true; }
        public static bool Spark_Protocol_Client_Stdlib_Client_StoreKey(uuid key, uuid client) { lock (s_store_lock) { if (!s_stored_clients.ContainsKey(client.g)) return false; s_stored_keys[key.g] = client.g; return true; } }
        public static bool Spark_Protocol_Client_Stdlib_Client_UnstoreKey(uuid key) { lock (s_store_lock) return s_stored_keys.Remove(key.g); }
        public static void Spark_Protocol_Client_Stdlib_Client_UnstoreKeys(uuid client)
        {
            lock (s_store_lock)
                foreach (var key in new List<Guid>(s_stored_keys.Keys))
                    if (s_stored_keys[key] == client.g) s_stored_keys.Remove(key);
        }

        // packets
        public static uuid Spark_Protocol_Packet_Ipc_Packet_GetType(Packet.Ipc.Packet* packet) { var p = NativePacket.Of(packet); return new uuid { g = p != null ? p.Type : Guid.Empty }; }
        public static uuid Spark_Protocol_Packet_Ipc_Packet_GetUid(Packet.Ipc.Packet* packet) { var p = NativePacket.Of(packet); return new uuid { g = p != null ? p.Uid : Guid.Empty }; }
        public static uuid Spark_Protocol_Packet_Ipc_Packet_GetRequest(Packet.Ipc.Packet* packet) { var p = NativePacket.Of(packet); return new uuid { g = p != null ? p.RequestUid : Guid.Empty }; }
        public static object Spark_Protocol_Packet_Ipc_Packet_GetField(Packet.Ipc.Packet* packet, string field) { var p = NativePacket.Of(packet); return p != null ? p[field] : null; }

        // callbacks of modules and packets
        public static void Spark_Protocol_Common_Module_SetCallback(Common.Module* module, string name, Delegate callback) { var m = NativeHeap.Get<NativeModule>(module); if (m != null) m.Callbacks[name] = callback; }
        public static void Spark_Protocol_Packet_Ipc_Packet_SetCallback(Packet.Ipc.Packet* packet, string name, Delegate callback) { var p = NativePacket.Of(packet); if (p != null) p.Callbacks[name] = callback; }

        // network configurations: identity at the block's start, authentication 64 bytes on; each part's other values kept beside it
        public static network_configuration_t.authentication_t* Spark_Protocol_Common_NetworkConfiguration_Authentication(network_configuration_t* configuration) { return configuration == null ? null : (network_configuration_t.authentication_t*)((byte*)configuration + 64); }
        public static object Spark_Protocol_Common_Configuration_GetField(void* part, string field) { var f = NativeHeap.Get<Dictionary<string, object>>(part); object v; return f != null && f.TryGetValue(field, out v) ? v : null; }
        public static void Spark_Protocol_Common_Configuration_SetField(void* part, string field, object value)
        {
            var f = NativeHeap.Get<Dictionary<string, object>>(part);
            if (f == null) NativeHeap.Set(part, f = new Dictionary<string, object>());
            f[field] = value;
        }
        public static void Spark_Protocol_Common_Configuration_Copy(void* to, void* from, ulong size)
        {
            if (to == null || from == null) return;
            for (ulong i = 0; i < size; i++) ((byte*)to)[i] = ((byte*)from)[i];
            var f = NativeHeap.Get<Dictionary<string, object>>(from);
            if (f != null) NativeHeap.Set(to, new Dictionary<string, object>(f));
        }

        // certificates
        public static Certificate* Spark_Protocol_Certificate_Open(Certificate* block, string filename) { return (Certificate*)NativeHeap.Set(block, new NativeCertificate(filename)); }
        public static string Spark_Protocol_Certificate_GetFilename(Certificate* certificate) { var c = NativeHeap.Get<NativeCertificate>(certificate); return c != null ? c.Filename : null; }
        public static string Spark_Protocol_Certificate_GetName(Certificate* certificate) { var c = NativeHeap.Get<NativeCertificate>(certificate); return c != null ? c.Name : null; }
        public static string Spark_Protocol_Certificate_GetMetadata(Certificate* certificate) { var c = NativeHeap.Get<NativeCertificate>(certificate); return c != null ? c.Metadata : null; }

        public static void Spark_Protocol_Packet_Ipc_Packet_SetField(Packet.Ipc.Packet* packet, string field, object value) { var p = NativePacket.Of(packet); if (p != null) p.Fields[field] = value; }

        private static NativeClient Of(Client.Client* client) { return NativeHeap.Get<NativeClient>(client); }
    }

    /// <summary>The log level of the native stack.</summary>
    public static class Protocol
    {
        private static int s_level = 200;
        public static int Log_GetLevel() { return s_level; }
        public static void Log_SetLevel(int level) { s_level = level; }
    }

    /// <summary>A module of a node: its uid in the block's first bytes, its callbacks here.</summary>
    public sealed class NativeModule : NativeObject
    {
        public readonly Dictionary<string, Delegate> Callbacks = new Dictionary<string, Delegate>();
    }

    /// <summary>An element's or resource's values.</summary>
    public sealed class NativeElement : NativeObject
    {
        public readonly List<string> Values = new List<string>();
    }
}

/// <summary>Wire ids of the TCP network packets (the stand-in's own values).</summary>
public static class Globals
{
    public static readonly boost.uuids.uuid NET_ADD = Spark.Protocol.cppWrapper.NativePacket.WireId(1001);
    public static readonly boost.uuids.uuid NET_ADD_ANSWER = Spark.Protocol.cppWrapper.NativePacket.WireId(1002);
    public static readonly boost.uuids.uuid NET_DELETE = Spark.Protocol.cppWrapper.NativePacket.WireId(1003);
    public static readonly boost.uuids.uuid NET_DELETE_ANSWER = Spark.Protocol.cppWrapper.NativePacket.WireId(1004);
    public static readonly boost.uuids.uuid NET_BLACK = Spark.Protocol.cppWrapper.NativePacket.WireId(1005);
    public static readonly boost.uuids.uuid NET_BLACK_ANSWER = Spark.Protocol.cppWrapper.NativePacket.WireId(1006);
    public static readonly boost.uuids.uuid NET_UNBLACK = Spark.Protocol.cppWrapper.NativePacket.WireId(1007);
    public static readonly boost.uuids.uuid NET_UNBLACK_ANSWER = Spark.Protocol.cppWrapper.NativePacket.WireId(1008);
}

namespace Spark.Protocol.Packet.Ipc
{
    public struct NetConfigure
    {
        public enum request_type_t { read = 0, write }
        public enum write_type_t { none = 0 }
        public enum write_flags_t { none = 0 }
    }
    public struct NetDownload { public enum ContentType { none = 0 } }
    public struct LogDownload { public enum type_t { none = 0 } }
}
