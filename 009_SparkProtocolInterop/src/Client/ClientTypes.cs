using System;
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Client
{
    /// <summary>State of the client's network connection (native values in the same order).</summary>
    public enum ConnectionStatus
    {
        Disconnected,
        Connecting,
        Reconnecting,
        Connected,
        Disconnecting
    }

    /// <summary>Outcome of a node's authentication (native authenticateresult_t values in the same order).</summary>
    public enum AuthenticateResult
    {
        Authenticated,
        Refused,
        Failed,
        Timeout
    }

    /// <summary>State of a player (native Player.Status values in the same order).</summary>
    public enum PlayerStatus
    {
        Stopped,
        Playing,
        Paused
    }

    /// <summary>Player error (native Player.ErrorCode values in the same order).</summary>
    public enum ErrorCode
    {
        None
    }

    /// <summary>Counters a player reports.</summary>
    public class Statistics
    {
        public ulong Frames;
        public ulong Bytes;
    }

    /// <summary>A module of a node as the client sees it.</summary>
    public class Module : Spark.Protocol.Interop.Common.Module
    {
        internal unsafe Module(Spark.Protocol.cppWrapper.Common.Module* module) : base(module) { }
    }

    // the native client's callbacks
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnAliveCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnDeadCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnConnectedCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnDisconnectedCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnSchemaCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnConfigCallback(boost.uuids.uuid node_uid, Spark.Protocol.cppWrapper.Common.Module** modules, int count);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnPrivilegesCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnStatusesCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnAcquiredTokensCallback(Spark.Protocol.cppWrapper.Common.Token** added, int added_count, Spark.Protocol.cppWrapper.Common.Token** removed, int removed_count);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnAcquiredPrivilegesCallback(Spark.Protocol.cppWrapper.Common.Privilege** added, int added_count, Spark.Protocol.cppWrapper.Common.Privilege** removed, int removed_count);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnNetworkEntitiesCallback(Spark.Protocol.cppWrapper.Client.NetworkEntity** entities, int count);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnCommitResultCallback(boost.uuids.uuid node_uid, boost.uuids.uuid* uids, commitresult_t** results, int count);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool ReceiveIpcPacketCallback(Record093* packet);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool AuthenticateCallback(boost.uuids.uuid node_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool AuthenticateResultCallback(boost.uuids.uuid node_uid, Spark.Protocol.Client.authenticateresult_t result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnVideoFrameCallback(boost.uuids.uuid player_uid, ulong frame_timestamp, byte* decoded_data, uint decoded_size, ushort decoded_stride, ushort decoded_width, ushort decoded_height, uint source_geometry_x, uint source_geometry_y, uint source_geometry_width, uint source_geometry_height);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnDecodeErrorCallback(boost.uuids.uuid player_uid, ulong frame_timestamp, uint decode_error);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnConnectionStatusCallback(Spark.Protocol.Client.Client.NetworkConnectionStatus oldstatus, Spark.Protocol.Client.Client.NetworkConnectionStatus newstatus);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnResourcesUpdateCallback(boost.uuids.uuid node_uid);

    // the native player's callbacks
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnPlayerRawMediaBufferCallback(void* buffer, ulong size);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnPlayerVideoFrameCallback(ulong frame_timestamp, byte* decoded_data, uint decoded_size, ushort decoded_stride, ushort decoded_width, ushort decoded_height, uint source_geometry_x, uint source_geometry_y, uint source_geometry_width, uint source_geometry_height);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnPlayerTextFrameCallback(ulong frame_timestamp, std.NativeString* text_frame);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnPlayerDecodeErrorCallback(ulong frame_timestamp, uint decode_error);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnPlayerStatusCallback(Spark.Protocol.Client.SDK.Player.Status oldstatus, Spark.Protocol.Client.SDK.Player.Status newstatus);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnPlayerStatisticsCallback(ulong frames, ulong bytes);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnPlayerErrorCallback(Spark.Protocol.Client.SDK.Player.ErrorCode error);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnPlayerDecimationStatusCallback([MarshalAs(UnmanagedType.U1)] bool status);
}

namespace Spark.Protocol.Interop.Client
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool ReceiveTcpPacketCallback(Spark.Protocol.cppWrapper.Packet.Tcp.Packet* packet);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public unsafe delegate void OnLogCallback(int level, std.NativeString* str);
}

namespace Spark.Protocol.Interop.Module
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnChangesBeginCallback(boost.uuids.uuid session_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnChangesEndCallback(boost.uuids.uuid session_uid);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnAcquireLicenseStatusChangeCallback(boost.uuids.uuid session_uid, licensetype_t license_type, int count, int unavailable);
}

namespace Spark.Protocol.Interop.Packets.Device
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnStartedCallback();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnProgressCallback(int progress);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnCompletedCallback();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnAbortedCallback();
}
