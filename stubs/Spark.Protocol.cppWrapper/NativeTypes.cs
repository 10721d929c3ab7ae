// Stand-in for the native Spark protocol stack: the opaque native types 009 holds by pointer (first 8 bytes: handle of the stand-in's state).
using System;
using System.Runtime.InteropServices;

namespace Spark.Protocol.cppWrapper
{
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct Certificate { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Client
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct BlacklistRule { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 176)] public struct Client { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetworkAuthority { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetworkEntity { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Node { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Player { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Common
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Element { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Module { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Privilege { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Resource { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SessionInfo { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Status { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Token { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Logger
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Client { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Module
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Module { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packet.Ipc
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Authenticate { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AuthenticateAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct CreateResource { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct CreateResourceAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DeleteResource { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DeleteResourceAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DownloadFile { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DownloadFileAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DownloadSdk { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DownloadSdkAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct InterModulePacket { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LinkTokens { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogDownload { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogDownloadAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogDownloadComplete { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogDownloadFile { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogDownloadFileAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogDownloadStep { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogEnumFiles { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogEnumFilesAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogGetLevel { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogGetLevelAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogSetLevel { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct LogSetLevelAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetAdd { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetAddAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetBlack { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetBlackAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetConfigure { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetConfigureAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetDelete { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetDeleteAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetDownload { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetDownloadAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetInvite { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetInviteAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetRestore { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetRestoreAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetUnblack { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetUnblackAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetUpload { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetUploadAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Packet { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct RevokeTokens { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetResource { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetResourceAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SyncTokenPrivileges { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct UnlinkTokens { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Update { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct UploadFile { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct UploadFileAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packet.Tcp
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetAdd { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetBlack { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetDelete { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct NetUnblack { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Packet { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.Alarms
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AlarmAckAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AlarmAckRequest { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AlarmAssignAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AlarmAssignRequest { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AlarmBeingManaged { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AlarmBeingManagedAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct AlarmStatus { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct UserAlarmsQueryRequest { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.Device
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ExportConfiguration { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ExportConfigurationAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct FirmwareUpgrade { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct FirmwareUpgradeAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct FirmwareUpgradeStatus { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct FirmwareUpgradeStatusAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetDateAndTime { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetDateAndTimeAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetDnsSettings { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetDnsSettingsAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetNetworkInterfaces { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetNetworkInterfacesAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetNetworkProtocols { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetNetworkProtocolsAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetNtpSettings { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct GetNtpSettingsAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ImportConfiguration { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ImportConfigurationAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetDateAndTime { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetDateAndTimeAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetDnsSettings { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetDnsSettingsAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetNetworkInterface { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetNetworkInterfaceAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetNetworkProtocols { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetNetworkProtocolsAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetNtpSettings { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct SetNtpSettingsAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Download { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DownloadAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.Events
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct EventsHistoryQueryAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct EventsHistoryQueryRequest { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.FileTransfer
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Download { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct DownloadAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Upload { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct UploadAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.License
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct HostIdAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct HostIdRequest { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Upload { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct UploadAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.PTZ
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct FocusOperation { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct IrisOperation { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct MoveOperation { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OperationResult { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct PresetOperation { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct TourOperation { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ZoomOperation { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.Recording
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ArchiveDataErase { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ArchiveDataEraseAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct RecordingAction { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct RecordingActionAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct RecordingSize { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct RecordingSizeAnswer { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct RecordingTimestamps { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct RecordingTimestampsAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.Streaming.Live
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct StreamAction { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct StreamActionAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Packets.Streaming.Playback
{
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct StreamAction { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct StreamActionAnswer { public IntPtr handle; }
}
namespace Spark.Protocol.cppWrapper.Streams { internal static class StreamsNamespace { } }
namespace boost.uuids
{
    [StructLayout(LayoutKind.Sequential)] public struct uuid { public Guid g; }
}
namespace std
{
    /// <summary>Native string: the handle holds the stand-in's managed string.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)] public struct NativeString { public IntPtr handle; }
}
namespace Spark.Protocol.Client
{
    public enum authenticateresult_t { authenticated = 0, refused, failed, timeout }
    public struct Client { public enum NetworkConnectionStatus { Disconnected = 0, Connecting, Reconnecting, Connected, Disconnecting } }
}
namespace Spark.Protocol.Client.SDK
{
    public struct Player
    {
        public enum Status { Stopped = 0, Playing, Paused }
        public enum ErrorCode { None = 0 }
    }
}
namespace Spark.Protocol.Packets.Alarms { public enum opresult_details_t { none = 0 } }
namespace Spark.Protocol.Packets.Device
{
    public enum opresult_details_t { none = 0 }
    public enum datetime_result_t { ok = 0 }
    public enum dns_result_t { ok = 0 }
    public enum ntp_result_t { ok = 0 }
}
namespace Spark.Protocol.Packets.Events { internal static class EventsNamespace { } }
namespace Spark.Protocol.Packets.FileTransfer
{
    public enum download_details_t { download_details_unknown = 0 }
    public enum upload_details_t { none = 0 }
}
namespace Spark.Protocol.Packets.License
{
    public enum hostid_details_t { none = 0 }
    public enum upload_details_t { none = 0 }
}
namespace Spark.Protocol.Packets.PTZ
{
    public enum preset_operation_type { none = 0 }
    public enum tour_operation_type { none = 0 }
    public enum focus_operation_type { none = 0 }
    public enum iris_operation_type { none = 0 }
    public enum zoom_operation_type { none = 0 }
    public enum operation_result { none = 0 }
}
namespace Spark.Protocol.Packets.Recording { public struct RecordingAction { public enum ActionType { none = 0 } } }
namespace Spark.Protocol.Packets.Streaming { public enum OperationResult { none = 0 } }
namespace Spark.Protocol.Packets.Streaming.Live { public struct StreamAction { public enum ActionType { none = 0 } } }
namespace Spark.Protocol.Packets.Streaming.Playback { public struct StreamAction { public enum ActionType { none = 0 } } }

/// <summary>Native packet record handed to the packet factories (a packet block).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)] public struct Record093 { public IntPtr handle; }
/// <summary>Native module transfer record (gateway).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)] public struct Record031 { public IntPtr handle; }
/// <summary>Native session transfer record (gateway).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)] public struct Record047 { public IntPtr handle; }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct CppRecord16Item93 { public IntPtr handle; }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct CppRecord16Item94 { public IntPtr handle; }
public enum licensetype_t { none = 0 }
[StructLayout(LayoutKind.Sequential, Size = 88)] public struct commitresult_t { public IntPtr handle; }
[StructLayout(LayoutKind.Sequential, Size = 168)] public struct network_invitation_configuration_t { public IntPtr handle; }
[StructLayout(LayoutKind.Sequential, Size = 280)] public struct network_configuration_t
{
    public IntPtr handle;
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct identity_t { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct authentication_t { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct modules_t { public IntPtr handle; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct network_t { public IntPtr handle; }
}
