/*
 * Declares the contracts a client uses to browse and change a remote system's nodes, modules and
 * resources: devices and their inputs, disks, licenses, events with alarms and schedules, folders,
 * and map layers with the elements placed on them. Most entity interfaces extend IEntity and
 * IDisposable, so each carries a Uid, a parent Uid, a name and a connection flag, and can be
 * walked through its Entities. State that can change remotely is exposed as a read-only property
 * paired with a change event. Child objects are made through Create or Add methods on their
 * parent. Remote operations return Tasks of result objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Device contract that combines identity, settings, child collections, live status flags with
    /// their change events, and asynchronous maintenance commands. It inherits IEntity, so it has
    /// both the string Id below and a Guid Uid.
    /// </summary>
    public interface IDevice: IResource, IEntity, IDisposable
    {
        /// <summary>
        /// String identifier kept separate from the Guid Uid inherited from IEntity; no member here
        /// converts one into the other.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Description的get方法获取的是设备描述，Description的set方法设置的是设备描述
        /// </summary>
        /// <exception cref="EntityException"></exception>
        string Description { get; set; }

        /// <summary>
        /// Vendor的get方法获取的是设备制造商，Vendor的set方法设置的是设备制造商
        /// </summary>
        /// <exception cref="EntityException"></exception>
        string Vendor { get; set; }

        /// <summary>
        /// Model的get方法获取的是设备型号，Model的set方法设置的是设备型号
        /// </summary>
        /// <exception cref="EntityException"></exception>
        string Model { get; set; }

        /// <summary>
        /// 设备型号的名称
        /// </summary>
        string ModelName { get; }

        /// <summary>
        /// 厂商编码
        /// </summary>
        string ProductCode { get; }

        /// <summary>
        /// 序列号
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// 硬件版本
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Get-only, but IDeviceAuthentication has settable Username and Password, so credentials
        /// are changed by editing the returned object rather than replacing it.
        /// </summary>
        IDeviceAuthentication Authentication { get; }

        /// <summary>
        /// Read the same way as Authentication: the address and port are changed through setters on
        /// the returned IDeviceIp object.
        /// </summary>
        IDeviceIp Ip { get; }

        /// <summary>
        /// Enumeration paired with a parameterless factory on the next line; the factory takes no
        /// details, so anything that describes the new input comes from the object it returns.
        /// </summary>
        IEnumerable<IVideoInput> VideoInputs { get; }
        IVideoInput CreateVideoInput();

        /// <summary>
        /// IDevice holds a collection of IDevice, so devices can nest to any depth, and code that
        /// walks this tree has to recurse.
        /// </summary>
        IEnumerable<IDevice> Devices { get; }
        IDevice CreateDevice();

        /// <summary>
        /// Inputs集合访问接口，返回可以访问的数字量输入（主要为了方便做事件配置）
        /// </summary>
        IEnumerable<IAuxInput> AuxInputs { get; }

        /// <summary>
        /// 新建Input，外部主要用来新建IPC设备端的数字量输入，即在DirectoryService上新建出Input，设备的数字量输入目前只能来自设备（通过DeviceBridge能力域获取）。
        /// </summary>
        /// <returns></returns>
        IAuxInput CreateAuxInput();
        /// <summary>
        /// Output counterpart of AuxInputs, with the same enumeration-plus-parameterless-factory
        /// shape.
        /// </summary>
        IEnumerable<IAuxOutput> AuxOutputs { get; }
        IAuxOutput CreateAuxOutput();

        /// <summary>
        /// Lets callers test for PTZ support without enumerating PtzControllers.
        /// </summary>
        bool HasPtzControllers { get; }
        IEnumerable<IPtzController> PtzControllers { get; }

        /// <summary>
        /// Separate from the IsConnected flag and OnIsConnectedChanged event inherited from
        /// IEntity. The two flags have different events, so a handler subscribed to one is not
        /// notified about the other.
        /// </summary>
        bool IsDeviceConnected { get; }

        /// <summary>
        /// BooleanStatusEventHandler is used for the connected flag, while
        /// OnDeviceUnavailableStatusChanged below uses a plain EventHandler.
        /// </summary>
        event BooleanStatusEventHandler OnDeviceConnectedStatusChanged;

        bool IsDeviceUnavailable { get; }

        /// <summary>
        /// A plain EventHandler carries no new value, so handlers must read IsDeviceUnavailable
        /// again to learn the current state.
        /// </summary>
        event EventHandler OnDeviceUnavailableStatusChanged;

        bool IsLicensed { get; }

        /// <summary>
        /// Change event for IsLicensed, using the same boolean-status handler shape as the
        /// connected flag.
        /// </summary>
        event BooleanStatusEventHandler OnLicensedStatusChanged;

        /// <summary>
        /// Synchronous lookup, unlike the Task-based device commands below. It returns recorder
        /// nodes rather than modules.
        /// </summary>
        IEnumerable<IRecorderNode> FindRelatedRecorders();

        /// <summary>
        /// The optional flag defaults to false. Passing true selects the forced request to the
        /// device that the parameter names.
        /// </summary>
        Task<DeviceConfigurationOptionsResult> GetConfigurationOptions(bool forceRequestToDevice = false);

        /// <summary>
        /// 重启设备
        /// </summary>
        /// <returns></returns>
        Task<DeviceCommandResult> Reboot();

        /// <summary>
        /// 更新固件
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        Task<DeviceFirmwareUpgradeStatusCommandResult> FirmwareUpgrade(string filename);

        /// <summary>
        /// 恢复默认
        /// </summary>
        /// <param name="factoryType"></param>
        /// <returns></returns>
        Task<DeviceCommandResult> FactoryDefault(DeviceFactoryDefaultsType factoryType);

        /// <summary>
        /// 获取时间设置
        /// </summary>
        /// <returns></returns>
        Task<DeviceGetDateAndTimeResult> GetDateAndTime();

        /// <summary>
        /// 更改设备时间设置
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="syncType">synchronization type, manually or ntp</param>
        /// <returns></returns>
        Task<DeviceSetDateAndTimeResult> SetDateAndTime(DateTime dateTime, SyncType syncType);

        /// <summary>
        /// 获取 ntp 服务器设置
        /// </summary>
        /// <returns></returns>
        Task<DeviceGetNtpSettingsResult> GetNtpSettings();

        /// <summary>
        /// 设置 ntp 服务器
        /// </summary>
        /// <param name="ntpServers"> ntp服务器信息</param>
        /// <returns></returns>
        Task<DeviceSetNtpSettingsResult> SetNtpSettings(List<String> ntpServers);

        /// <summary>
        /// 获取设备网络设置
        /// </summary>
        /// <returns></returns>
        Task<DeviceGetNetworkSettingsResult> GetNetworkSettings();

        /// <summary>
        /// 更改网络设置
        /// </summary>
        /// <param name="interfaceID">网卡 MAC 地址</param>
        /// <param name="deviceNetworkInterface"></param>
        /// <returns></returns>
        Task<DeviceResult> SetNetworkSettings(string interfaceID, DeviceNetworkInterface deviceNetworkInterface);

        /// <summary>
        /// 获取 DNS 服务器设置
        /// </summary>
        /// <returns></returns>
        Task<DeviceGetDnsSettingsResult> GetDnsSettings();

        /// <summary>
        /// 更改 DNS 服务器设置
        /// </summary>
        /// <param name="useDhcp"></param>
        /// <param name="dnsServers"></param>
        /// <returns></returns>
        Task<DeviceSetDnsSettingsResult> SetDnsSettings(bool useDhcp, List<string> dnsServers);

        /// <summary>
        /// 获取网络协议设置
        /// </summary>
        /// <returns></returns>
        Task<DeviceGetNetworkProtocolsSettingsResult> GetNetworkProtocolsSettings();

        /// <summary>
        /// 更改网络协议设置
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        Task<DeviceCommandResult> SetNetworkProtocolsSettings(Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo> values);

        /// <summary>
        /// 备份设备配置（备份到文件）
        /// </summary>
        /// <returns></returns>
        Task<DeviceBackupConfigurationResult> BackupConfiguration();

        /// <summary>
        /// 导入配置
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        Task<DeviceCommandResult> ImportConfiguration(string filename);

        /// <summary>
        /// Progress is reported through this event and not through the Task returned by
        /// FirmwareUpgrade. Subscribe before starting the upgrade; a handler added later does not
        /// receive progress raised earlier.
        /// </summary>
        event OnFirmwareUpgradeProgressEventHandler OnFirmwareUpgradeProgress;

        /// <summary>
        /// Raised at the end of an upgrade. Its plain EventHandler carries no outcome, so any
        /// result has to come from the FirmwareUpgrade Task's result object.
        /// </summary>
        event EventHandler OnFirmwareUpgradeCompleted;
    }

    /// <summary>
    /// Mutable credential holder reached through IDevice.Authentication. Both values are plain
    /// strings with public setters.
    /// </summary>
    public interface IDeviceAuthentication
    {
        string Username { get; set; }
        string Password { get; set; }
    }

    /// <summary>
    /// Module that owns the device list and exposes discovery. Discovery is driven by the protocols
    /// that GetDiscoveryProtocols returns and can be stopped with AbortDiscovery.
    /// </summary>
    public interface IDeviceBridgeModule: IModule, IEntity, IDisposable
    {
        /// <summary>
        /// Top-level device collection of the bridge; each IDevice may hold further devices in its
        /// own Devices property.
        /// </summary>
        IEnumerable<IDevice> Devices { get; }
        /// <summary>
        /// Creates a device directly from vendor, model, credentials and address. The port is
        /// optional and defaults to 0 when omitted.
        /// </summary>
        IDevice CreateDevice(string vendor, string model, string username, string password, string ip, ushort port = 0);
        
        /// <summary>
        /// 获取设备发现协议，每个协议包含了添加该协议设备时需要提供的信息
        /// </summary>
        /// <returns></returns>
        Task<ProtocolsResult> GetDiscoveryProtocols();

        /// <summary>
        /// 设备发现，根据设备发现协议返回指定协议的设备
        /// </summary>
        /// <param name="protocols">指定的发现协议</param>
        /// <param name="iterationType">发现模式（增量式和一次性）</param>
        /// <param name="maxItemNumber">最大的发现设备数</param>
        /// <param name="timeoutSecs">超时时间，单位为秒</param>
        /// <returns></returns>
        Task<DiscoveryResult> Discovery(IEnumerable<DiscoveryProtocol> protocols, DiscoveryIterationType iterationType, uint maxItemNumber, uint timeoutSecs);

        /// <summary>
        /// 中断设备发现
        /// </summary>
        /// <returns></returns>
        Task<CommandResult> AbortDiscovery();

        /// <summary>
        /// 请求支持的设备型号
        /// </summary>
        /// <returns></returns>
        Task<SupportedDevicesResult> GetSupportedDevices();
    }

    /// <summary>
    /// Address holder reached through IDevice.Ip. Port is a ushort, so it can hold 0 to 65535.
    /// </summary>
    public interface IDeviceIp
    {
        string IpAddress { get; set; }
        ushort Port { get; set; }
    }

    /// <summary>
    /// Root of the directory tree. It exposes the top-level folders, quads, map folders, map layers
    /// and entity references, and the same Find and Create shape repeats one level down in IFolder
    /// and IMapFolder.
    /// </summary>
    public interface IDirectoryServiceModule: IModule, IEntity, IDisposable
    {
        IEnumerable<IEntityReference> EntityReferences { get; }

        IEnumerable<IFolder> Folders { get; }
        /// <summary>
        /// Lookup by Uid at this root level; IFolder.FindFolder offers the same lookup inside a
        /// folder.
        /// </summary>
        IFolder FindFolder(Guid uid);
        IFolder CreateFolder(string name);

        IEnumerable<IQuad> Quads { get; }
        IQuad FindQuad(Guid quadUid);
        /// <summary>
        /// Returns a single quad without a Uid, unlike FindQuad.
        /// </summary>
        IQuad FindFirstQuad();
        /// <summary>
        /// Rows and columns are UInt16. For example, 2 rows and 3 columns give a 2-by-3 layout of
        /// six cells in the given format.
        /// </summary>
        IQuad CreateQuad(string name, UInt16 rows, UInt16 columns, QuadFormats format);

        IEnumerable<IMapFolder> MapFolders { get; }
        IMapFolder FindMapFolder(Guid uid);
        IMapFolder CreateMapFolder(string name);

        IEnumerable<IMapLayer> MapLayers { get; }
        IMapLayer FindMapLayer(Guid mapLayerUid);
        IMapLayer FindFirstMapLayer();
        /// <summary>
        /// Overload that takes a background file and its image format; the name-only overload
        /// follows it.
        /// </summary>
        IMapLayer CreateMapLayer(string name, string fileName, ImageFileFormats format);
        IMapLayer CreateMapLayer(string name);                                          //< For Map cluster. 由于使用了cluster粒度的地图文件，IO传感器字段增以来该方法来创建地图图层

        /// <summary>
        /// Two independent privilege flags, one for configuration access and one for maps access,
        /// each with its own change event.
        /// </summary>
        bool IsConfigClientAccessPrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnConfigClientAccessPrivilegeChanged;

        bool IsMapsClientAccessPrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnMapsClientAccessPrivilegeChanged;
    }

    /// <summary>
    /// Node that aggregates five modules. Callers reach authentication, directory, event manager,
    /// license and system services through this one object.
    /// </summary>
    public interface IDirectoryServiceNode: INode, IEntity, IDisposable
    {
        /// <summary>
        /// Each module property here is get-only; a module is read from the node rather than
        /// assigned to it.
        /// </summary>
        IAuthenticationModule AuthenticationModule { get; }
        IDirectoryServiceModule DirectoryServiceModule { get; }
        IEventManagerModule EventManagerModule { get; }
        ILicenseModule LicenseModule { get; }
        ISystemModule SystemModule { get; }
    }

    /// <summary>
    /// Storage resource with fixed facts (size, type, paths) and two live values, the online flag
    /// and the free space, which change through events.
    /// </summary>
    public interface IDisk: IResource, IEntity, IDisposable
    {
        string Id { get; }
        string FileSystem { get; }
        string Path { get; }
        bool IsReadOnly { get; }
        string RemotePath { get; }
        bool IsRemovable { get; }
        string SerialNumber { get; }
        /// <summary>
        /// Total capacity in a UInt64. Subtracting FreeSize gives used space; for example, 500
        /// units total with 120 free leaves 380 used.
        /// </summary>
        UInt64 Size { get; }
        DiskTypes DiskType { get; }

        bool IsOnline { get; }
        event BooleanStatusEventHandler OnIsOnlineStatusChanged;

        UInt64 FreeSize { get; }
        /// <summary>
        /// Free space is reported through an unsigned-status event, matching the UInt64 type of
        /// FreeSize.
        /// </summary>
        event UnsignedStatusEventHandler OnFreeSizeStatusChanged;
    }

    /// <summary>
    /// Base contract for the entity tree. Identity comes from Uid, and a ParentUid plus the
    /// Entities collection link an entity to its parent and its children.
    /// </summary>
    public interface IEntity: IDisposable
    {
        Guid Uid { get; }
        /// <summary>
        /// ClientUid and Client tie the entity to the client SDK instance it came from.
        /// </summary>
        Guid ClientUid { get; }
        IClientSdk Client { get; }

        /// <summary>
        /// The parent is given only as a Guid, so reaching the parent object takes a lookup by that
        /// Uid.
        /// </summary>
        Guid ParentUid { get; }

        /// <summary>
        /// Name is settable, while DisplayName below is get-only and chosen according to the
        /// entity's language setting.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 展示实体名称，会根据实体语言类型设置展示相应的名称
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Type is a plain string, and Is tests a type string. Callers compare types through these
        /// two members rather than through a shared enum.
        /// </summary>
        string Type { get; }
        bool Is(string type);

        /// <summary>
        /// Connection flag shared by all entities; it has its own change event,
        /// OnIsConnectedChanged.
        /// </summary>
        bool IsConnected { get; }
        event EntityEventHandler OnIsConnectedChanged;

        /// <summary>
        /// Child entities; walking this property from a root node visits the whole tree.
        /// </summary>
        IEnumerable<IEntity> Entities { get; }

        /// <summary>
        /// Marks entities built from an IEntityReference rather than from a direct entity, which
        /// links this flag to the reference interface below.
        /// </summary>
        bool IsCreatedFromEntityReference { get; }
    }

    /// <summary>
    /// Points at another entity by TargetUid, with the target's category and type given as well.
    /// References can contain further references through EntityReferences.
    /// </summary>
    public interface IEntityReference: IResource, IEntity, IDisposable
    {
        Guid TargetUid { get; }

        EntityReferenceCategories TargetCategory { get; }
        string TargetType { get; }
        /// <summary>
        /// Extra string key-value data carried with the reference. It is exposed as a sequence of
        /// pairs, so callers cannot index into it by key.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> Values { get; }

        IEnumerable<IEntityReference> EntityReferences { get; }
    }

    /// <summary>
    /// Module for the EvaPerimeter server: module and server settings, analytics streams, server
    /// status, and license transfer.
    /// </summary>
    public interface IEvaPerimeterModule: IModule, IEntity, IDisposable
    {
        IEvaPerimeterModuleSettings ModuleSettings { get; }
        IEvaPerimeterServerSettings ServerSettings { get; }

        IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamsPerimeter { get; }

        /// <summary>
        /// A new analytics stream is tied to an existing video stream through that stream's Uid.
        /// </summary>
        IAnalyticsStreamPerimeter CreateAnalyticsStreamPerimeter(Guid sourceVideoStreamUid);

        EvaPerimeterServerStatus ServerStatus { get; }

        /// <summary>
        /// Generic enum-status event that reports EvaPerimeterServerStatus changes.
        /// </summary>
        event EnumStatusEventHandler<EvaPerimeterServerStatus> OnServerStatusChanged;

        /// <summary>
        /// 下载EvaPerimeter授权文件
        /// </summary>
        /// <returns></returns>
        Task<DownloadLicenseResult> DownloadLicenseFile();

        /// <summary>
        /// 上传EvaPerimeter授权文件
        /// </summary>
        /// <param name="srcFilename"></param>
        /// <returns></returns>
        Task<UploadLicenseResult> UploadLicenseFile(string srcFilename);

        /// <summary>
        /// 上传EvaPerimeter授权文件
        /// </summary>
        /// <param name="srcFileContent"></param>
        /// <returns></returns>
        Task<UploadLicenseResult> UploadLicenseFile(Stream srcFileContent);

        /// <summary>
        /// 上传EvaPerimeter授权文件
        /// </summary>
        /// <param name="srcFileContent"></param>
        /// <returns></returns>
        Task<UploadLicenseResult> UploadLicenseFile(byte[] srcFileContent);

        /// <summary>
        /// Both parameter queries are asynchronous, like the license transfers above.
        /// </summary>
        Task<EvaPerimeterServerConnectionParametersResult> GetServerConnectionParameters();
        Task<EvaPerimeterStreamConstraintsResult> GetAnalyticsStreamConstraints();
    }

    public interface IEvaPerimeterModuleSettings: IResource, IEntity, IDisposable
    {
        /// <summary>
        /// Ip and Authentication are get-only here. In IEvaPerimeterServerAuthentication both
        /// credential values are get-only as well, unlike the settable IDeviceAuthentication.
        /// </summary>
        IEvaPerimeterServerIp Ip { get; }
        IEvaPerimeterServerAuthentication Authentication { get; }

        string Version { get; }
    }

    public interface IEvaPerimeterNode: INode, IEntity, IDisposable
    {
        IEvaPerimeterModule EvaPerimeterModule { get; }
        ISystemModule SystemModule { get; }
        IEnumerable<IDevice> FindRelatedDevices();
    }

    public interface IEvaPerimeterServerAuthentication
    {
        string Username { get; }
        string Password { get; }
    }

    public interface IEvaPerimeterServerIp
    {
        /// <summary>
        /// Holds two ports, Port and PublicPort, next to a PublicAddress. All of them are settable,
        /// and UInt16 limits each port to 0 to 65535.
        /// </summary>
        UInt16 Port { get; set; }
        string PublicAddress { get; set; }
        UInt16 PublicPort { get; set; }
    }

    /// <summary>
    /// Read-only license facts. The channel counts are Int32; for example, TotalChannels 16 with
    /// UsedChannels 10 leaves 6 channels free.
    /// </summary>
    public interface IEvaPerimeterServerLicense
    {
        bool IsTrial { get; }
        DateTime ExpirationDate { get; }
        /// <summary>
        /// UInt16 day count kept next to ExpirationDate. The member name is spelled as declared and
        /// must be used that way.
        /// </summary>
        UInt16 ExpirationWarningDaysThreashold { get; }
        Int32 TotalChannels { get; }
        Int32 UsedChannels { get; }

        string Serial { get; }
        string Customer { get; }
        string Issuer { get; }
    }

    /// <summary>
    /// Server-side settings: version, license, whether authentication is enabled, and two license
    /// states that each have a change event.
    /// </summary>
    public interface IEvaPerimeterServerSettings: IResource, IEntity, IDisposable
    {
        string Version { get; }
        IEvaPerimeterServerLicense License { get; }

        bool AuthenticationEnabled { get; }

        bool IsLicenseAboutToExpire { get; }
        event BooleanStatusEventHandler OnLicenseAboutToExpireStatusChanged;

        EvaPerimeterLicenseStatus LicenseStatus { get; }
        event EnumStatusEventHandler<EvaPerimeterLicenseStatus> OnLicenseStatusChanged;
    }

    /// <summary>
    /// Event definition: alarm settings, an Expression and a ClientExpression, a mode and a
    /// scheduler, plus many live status flags that each have a change event.
    /// </summary>
    public interface IEvent: IResource, IEntity, IDisposable
    {
        IEventAlarm Alarm { get; }

        /// <summary>
        /// Two settable expression strings are kept side by side; this contract does not link them.
        /// </summary>
        string ClientExpression { get; set; }
        string Expression { get; set; }

        IEventMode Mode { get; }

        IEventScheduler Scheduler { get; } 

        /// <summary>
        /// Copies settings from another event and reports success as a bool instead of throwing.
        /// </summary>
        bool CopyFrom(IEvent src);

        bool Status { get; }
        event BooleanStatusEventHandler OnEventStatusChanged;

        AlarmStatusType AlarmStatus { get; }
        event EnumStatusEventHandler<AlarmStatusType> OnAlarmStatusChanged;

        /// <summary>
        /// The Guid of who assigned the event comes with its own event; the Assigned flag below has
        /// a separate boolean event.
        /// </summary>
        Guid AssignedBy{ get; }
        event GuidStatusEventHandler OnAssignedByStatusChanged;

        /// <summary>
        /// The same pairing as AssignedBy: a Guid for who manages the event, plus a separate
        /// Managed flag.
        /// </summary>
        Guid ManagedBy { get; }
        event GuidStatusEventHandler OnManagedByStatusChanged;

        bool Alarmed { get; }
        event BooleanStatusEventHandler OnAlarmedStatusChanged;

        bool Assigned { get; }
        event BooleanStatusEventHandler OnAssignedStatusChanged;

        bool Managed { get; }
        event BooleanStatusEventHandler OnManagedStatusChanged;

        /// <summary>
        /// Like IsDeviceUnavailable, its change event uses a plain EventHandler, so handlers must
        /// read NotEvaluable again.
        /// </summary>
        bool  NotEvaluable{ get; }
        event EventHandler OnNotEvaluableStatusChanged;
        
        /// <summary>
        /// Per-event privilege flags, each followed by its own change event. IEventManagerModule
        /// declares flags with the same names.
        /// </summary>
        bool IsAssignAlarmPrivilegeAcquired { get; }
        bool IsManualTriggerPrivilegeAcquired { get; }

        event PrivilegeChangedEventHandler OnAssignAlarmPrivilegeChanged;
        event PrivilegeChangedEventHandler OnManualTriggerPrivilegeChanged;

        /// <summary>
        /// Triggers the alarm asynchronously; the outcome arrives in the ActivateAlarm result.
        /// </summary>
        Task<ActivateAlarmResult> ActivateAlarm();
    }

    /// <summary>
    /// Alarm settings of an event. Resources and targets are kept as two parallel lists with Add,
    /// Remove and Clear methods.
    /// </summary>
    public interface IEventAlarm
    {
        IEventAlarmAcknowledge Acknowledge { get; }                                 // Alarm acknowledgment settings

        bool AcousticFeedback { get; set; }

        bool AllowManualTrigger { get; set; }                                       // Whether or not a user can activate the event via the event webpage
                                                                                    // and close it via the alarm list

        string Category { get; set; }

        string Description { get; set; }

        bool IsAlarm { get; set; }

        /// <summary>
        /// Plain int priority; this contract sets no range on it.
        /// </summary>
        int Priority { get; set; }

        IEnumerable<IEventAlarmResource> Resources { get; }
        /// <summary>
        /// Items are added by Guid and removed by passing back the object that AddResource
        /// returned. Remove and Clear report the outcome as a bool.
        /// </summary>
        IEventAlarmResource AddResource(Guid eventAlarmResourceUid);
        bool RemoveResource(IEventAlarmResource eventAlarmResource);
        bool ClearResources();

        IEnumerable<IEventAlarmTarget> Targets { get; }                             // 警示添加的目标集合
        IEventAlarmTarget AddTarget(Guid eventAlarmTargetUid);                      // 添加警示目标
        bool RemoveTarget(IEventAlarmTarget eventAlarmTarget);                      // 移除警示目标
        bool ClearTargets();                                             // 清除所有警示目标
    }

    /// <summary>
    /// Acknowledgement settings: a comment flag, an auto-acknowledge block, and a list of steps.
    /// </summary>
    public interface IEventAlarmAcknowledge
    {
        bool UserCommentRequired { get; set; }

        IEventAlarmAcknowledgeAutoAck AutoAck { get; }                 // Auto acknowledge the alarm when the associated event expression becomes false

        IEnumerable<IEventAlarmAcknowledgeStep> Steps { get; }
        /// <summary>
        /// Each step stores its text and a rejectFailure flag. RemoveStep takes the object that
        /// AddStep returned.
        /// </summary>
        IEventAlarmAcknowledgeStep AddStep(string content, bool rejectFailure);
        bool ClearSteps();
        bool RemoveStep(IEventAlarmAcknowledgeStep eventAlarmAcknowledgeStep);
    }

    /// <summary>
    /// Auto-acknowledge settings: an on/off switch plus a timeout.
    /// </summary>
    public interface IEventAlarmAcknowledgeAutoAck
    {
        bool Enabled { get; set; }
        /// <summary>
        /// Int32 value in seconds; for example, 300 means five minutes.
        /// </summary>
        Int32 Time { get; set; }                                        // Timeout in seconds
    }

    public interface IEventAlarmAcknowledgeStep
    {
        string Content { get; set; }

        bool RejectFailure { get; set; }
    }

    /// <summary>
    /// Holds only a settable Uid that identifies the resource.
    /// </summary>
    public interface IEventAlarmResource
    {
        Guid Uid { get; set; }
    }

    /// <summary>
    /// 警示目标
    /// </summary>
    public interface IEventAlarmTarget
    {
        /// <summary>
        /// Like IEventAlarmResource, a target is only a settable Uid.
        /// </summary>
        Guid Uid { get; set; }
    }

    /// <summary>
    /// Central alarm and event service. It creates and finds events, turns alarm statuses into
    /// alarms, queries alarms by id, date range or resource, and reports privileges.
    /// </summary>
    public interface IEventManagerModule: IModule, IEntity, IDisposable
    {
        IActionRepository ActionRepository { get; }
        IAlarmsCategoriesRepository AlarmsCategoriesRepository { get; }

        IEnumerable<IEvent> Events { get; }
        IEvent CreateEvent();

        /// <summary>
        /// Two searches by resource: one matches events whose expression contains the resource, the
        /// other matches events related to it. FindActionsWithRelatedResource does the same for
        /// actions.
        /// </summary>
        IEnumerable<IEvent> FindEventsWithResourceInExpression(Guid resourceUid);
        IEnumerable<IEvent> FindEventsWithRelatedResource(Guid resourceUid);
        IEnumerable<IAction> FindActionsWithRelatedResource(Guid resourceUid);

        /// <summary>
        /// Synchronous conversion from a status object to an alarm, unlike the asynchronous queries
        /// that follow.
        /// </summary>
        IAlarm GetAlarmFromAlarmStatus(IAlarmStatus status);
        Task<AlarmsResult> GetAlarms(AlarmsQueryRequestParameters parameters);
        /// <summary>
        /// Alarm ids are Int64, unlike the Guid Uids used for entities.
        /// </summary>
        Task<AlarmResult> GetAlarmById(Int64 alarmId);
        /// <summary>
        /// Date-range queries take begin and end DateTime values.
        /// </summary>
        Task<AlarmsResult> GetAssignedActiveAlarms(DateTime begin, DateTime end);
        Task<AlarmsResult> GetAssignedActiveAlarmsByResourceUid(Guid resourceUid);
        Task<AlarmsResult> GetAssignedAlarms(DateTime begin, DateTime end);
        Task<AlarmLogsResult> GetAlarmsLog(AlarmsLogQueryRequestParameters parameters);

        /// <summary>
        /// Module-wide alarm status event. IEvent has its own per-event OnAlarmStatusChanged.
        /// </summary>
        event OnAlarmStatusChangedEventHandler OnAlarmStatusChanged;

        /// <summary>
        /// Get alarm ONLY when the related event triggered. 
        /// Event will be created as (Edge, No Log, Scheduler(false)).
        /// events will be found when events is null.
        /// </summary>
        /// <param name="isForwardDirection"></param>
        /// <param name="now"></param>
        /// <param name="resourceGuid"></param>
        /// <param name="events"></param>
        /// <returns></returns>
        Task<AlarmResult> GetNearbyAlarmForResource(bool isForwardDirection, DateTime now, Guid resourceGuid, IEnumerable<IEvent> events = null);

        /// <summary>
        /// 是否获得了事件配置权限
        /// </summary>
        bool IsConfigPrivilegeAcquired { get; }

        /// <summary>
        /// 是否获得了警示强制清除权限
        /// </summary>
        bool IsForceAlarmClosurePrivilegeAcquired { get; }

        /// <summary>
        /// 是否获得了警示指派权限
        /// </summary>
        bool IsAssignAlarmPrivilegeAcquired { get; }

        /// <summary>
        /// 是否获得了手动触发警示权限
        /// </summary>
        bool IsManualTriggerPrivilegeAcquired { get; }

        /// <summary>
        /// Change events for the four privilege flags above, listed in the same order.
        /// </summary>
        event PrivilegeChangedEventHandler OnConfigPrivilegeChanged;
        event PrivilegeChangedEventHandler OnForceAlarmClosurePrivilegeChanged;
        event PrivilegeChangedEventHandler OnAssignAlarmPrivilegeChanged;
        event PrivilegeChangedEventHandler OnManualTriggerPrivilegeChanged;
    }

    /// <summary>
    /// Pairs a mode type with an Int32 Time value.
    /// </summary>
    public interface IEventMode
    {
        Int32 Time { get; set; }
        EventModeType Type { get; set; }
    }

    /// <summary>
    /// Names one status of one resource, given as a Guid plus a status name.
    /// </summary>
    public interface IEventReference
    {
        Guid ResourceUid { get; set; }
        string StatusName { get; set; }
    }

    /// <summary>
    /// Scheduling nests three levels: a scheduler has Days, each day has Intervals with Begin and
    /// End, and each interval holds action Uids.
    /// </summary>
    public interface IEventScheduler: IScheduler
    {
        IEnumerable<IEventSchedulerDay> Days { get; }
        /// <summary>
        /// Days are created by DayNames value.
        /// </summary>
        IEventSchedulerDay CreateDay(DayNames dayName);
    }

    public interface IEventSchedulerDay: ISchedulerDay
    {
        IEnumerable<IEventSchedulerDayInterval> Intervals { get; }
        IEventSchedulerDayInterval CreateInterval();
        /// <summary>
        /// Creates an interval with given bounds; for example, 08:00 to 18:00 is new
        /// TimeSpan(8,0,0) to new TimeSpan(18,0,0). The parameterless overload leaves the bounds to
        /// be set through IInterval.
        /// </summary>
        IEventSchedulerDayInterval CreateInterval(TimeSpan begin, TimeSpan end);
        bool RemoveInterval(IEventSchedulerDayInterval interval);
    }

    public interface IEventSchedulerDayInterval: IInterval
    {
        IEnumerable<IEventSchedulerDayIntervalAction> Actions { get; }
        /// <summary>
        /// Actions are stored by Uid only. QueryIntervalActions resolves them into IAction objects.
        /// </summary>
        IEventSchedulerDayIntervalAction AddAction(Guid uid);
        bool RemoveAction(IEventSchedulerDayIntervalAction eventSchedulerDayIntervalAction);
        bool ClearAction();

        IEnumerable<IAction> QueryIntervalActions();
    }

    public interface IEventSchedulerDayIntervalAction
    {
        Guid Uid { get; set; }
    }
    
    /// <summary>
    /// Export container. Items are added as copies of existing nodes, modules or resources,
    /// statuses and privileges are copied from a source to the copy, and the result is written out
    /// with Serialize.
    /// </summary>
    public interface IExportData: IDisposable
    {
        /// <summary>
        /// Sets the client id, name and description of the export.
        /// </summary>
        void Identify(Guid clientId, string name, string description);

        IEnumerable<INode> Nodes { get; }
        INode GetNode(Guid uid);
        /// <summary>
        /// Generic filters over the same collections. GetNode&lt;TNode&gt; fetches by Uid with the
        /// result typed as the requested interface.
        /// </summary>
        IEnumerable<TNode> GetNodes<TNode>() where TNode: INode;
        TNode GetNode<TNode>(Guid uid) where TNode: INode;

        IEnumerable<IModule> Modules { get; }
        IModule GetModule(Guid uid);
        IEnumerable<TModule> GetModules<TModule>() where TModule: IModule;
        TModule GetModule<TModule>(Guid uid) where TModule: IModule;

        IEnumerable<IResource> Resources { get; }
        IResource GetResource(Guid uid);
        IEnumerable<TResource> GetResources<TResource>() where TResource: IResource;
        TResource GetResource<TResource>(Guid uid) where TResource: IResource;

        /// <summary>
        /// Returns the active authentication, directory service and event manager modules.
        /// </summary>
        IAuthenticationModule GetActiveAuthenticationModule();
        IDirectoryServiceModule GetActiveDirectoryServiceModule();
        IEventManagerModule GetActiveEventManagerModule();

        /// <summary>
        /// Each Add method returns the new item, which then serves as the dst argument of the Copy
        /// methods below.
        /// </summary>
        INode AddNodeFromExistingOne(INode node);
        IModule AddModuleFromExistingOne(IModule module);
        IResource AddResourceFromExistingOne(IResource resource);

        /// <summary>
        /// Statuses and privileges are copied in separate calls, with overloads for modules and for
        /// resources. Copying one does not copy the other.
        /// </summary>
        void CopyStatuses(IModule src, IModule dst);
        void CopyPrivileges(IModule src, IModule dst);
        void CopyStatuses(IResource src, IResource dst);
        void CopyPrivileges(IResource src, IResource dst);

        /// <summary>
        /// Writes the collected data to the named file.
        /// </summary>
        void Serialize(string filename);
    }

    /// <summary>
    /// Archive that has to be mounted before use. Mount and Unmount switch IsMounted.
    /// </summary>
    public interface IExportedArchive: IArchive, IResource, IEntity, IDisposable
    {
        /// <summary>
        /// 加载并挂载归档
        /// </summary>
        void Mount();

        /// <summary>
        /// 卸载归档
        /// </summary>
        void Unmount();
        bool IsMounted { get; }

        /// <summary>
        /// 获取归档文件的路径，只有在归档导出完全成功之后调用才有意义，否则返回空字符串
        /// </summary>
        string GetArchivePath();
    }

    /// <summary>
    /// Folders nest through Folders and CreateFolder. Quads can be created inside a folder, and
    /// there is an access privilege with its own change event.
    /// </summary>
    public interface IFolder: IResource, IEntity, IDisposable
    {
        IEnumerable<IFolder> Folders { get; }
        IFolder FindFolder(Guid uid);
        IFolder CreateFolder(string name);

        IEnumerable<IQuad> Quads { get; }
        IQuad CreateQuad(string name, UInt16 rows, UInt16 columns, QuadFormats format);

        bool IsAccessPrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
    }

    /// <summary>
    /// Input with a string Id and a settable Description.
    /// </summary>
    public interface IInput: IResource, IEntity, IDisposable
    {
        string Id { get; }

        /// <summary>
        /// Description的get方法获取的是input描述，Description的set方法设置的是input描述
        /// </summary>
        /// <exception cref="EntityException"></exception>
        string Description { get; set; }
    }

    /// <summary>
    /// Time-of-day bounds held as TimeSpan values.
    /// </summary>
    public interface IInterval
    {
        TimeSpan Begin { get; set; }
        TimeSpan End { get; set; }
    }

    /// <summary>
    /// License facts with total and used counts, a list of clients, and expired and expiring flags
    /// that each have a change event.
    /// </summary>
    public interface ILicense: IResource, IEntity, IDisposable
    {
        LicenseTypes LicenseType { get; }
        /// <summary>
        /// Total and Used are UInt64; for example, Total 64 with Used 40 leaves 24 free.
        /// </summary>
        UInt64 Total { get; }
        UInt64 Used { get; }
        bool IsTrial { get; }
        DateTime ExpirationDate { get; }
        string SerialNumber { get; }
        string Customer { get; }
        string Issuer { get; }

        /// <summary>
        /// Each client reports its own Used count next to the license-wide Used value.
        /// </summary>
        IEnumerable<ILicenseClient> LicenseClients { get; }

        bool IsExpired { get; }
        event BooleanStatusEventHandler OnIsExpiredStatusChanged;

        bool IsExpiring { get; }
        event BooleanStatusEventHandler OnIsExpiringStatusChanged;
    }

    public interface ILicenseClient
    {
        Guid Uid { get; }
        UInt64 Used { get; }
    }

    /// <summary>
    /// Module for license files: the license list, provider settings, a service-availability flag,
    /// and download and upload.
    /// </summary>
    public interface ILicenseModule: IModule, IEntity, IDisposable
    {
        IEnumerable<ILicense> Licenses { get; }
        ILicenseProviderSettings LicenseProviderSettings { get; }

        bool IsLicenseServiceAvailable { get; }
        event BooleanStatusEventHandler OnLicenseServiceAvailableChanged;

        /// <summary>
        /// 下载授权文件
        /// </summary>
        /// <returns></returns>
        Task<DownloadLicenseResult> DownloadLicenseFile();

        /// <summary>
        /// 上传授权文件
        /// </summary>
        /// <param name="srcFilename"></param>
        /// <param name="dstFilename"></param>
        /// <returns></returns>
        Task<UploadLicenseResult> UploadLicenseFile(string srcFilename, string dstFilename, bool overwriteExisting = false);

        /// <summary>
        /// 上传授权文件
        /// </summary>
        /// <param name="srcfileContent"></param>
        /// <param name="dstFilename"></param>
        /// <returns></returns>
        Task<UploadLicenseResult> UploadLicenseFile(Stream srcfileContent, string dstFilename, bool overwriteExisting = false);

        /// <summary>
        /// 上传授权文件
        /// </summary>
        /// <param name="srcfileContent"></param>
        /// <param name="dstFilename"></param>
        /// <returns></returns>
        Task<UploadLicenseResult> UploadLicenseFile(Byte[] srcfileContent, string dstFilename, bool overwriteExisting = false);
    }

    /// <summary>
    /// Provider settings: two paths, the provider kind and a UInt16 port, all settable.
    /// </summary>
    public interface ILicenseProviderSettings: IResource, IEntity, IDisposable
    {
        string Path { get; set; }
        string LicensesPath { get; set; }
        LicenseProviders Provider { get; set; }
        UInt16 Port { get; set; }
    }

    /// <summary>
    /// Stream tied to a device, given both as a Uid and as an object, with a live privilege and
    /// links to recorded streams.
    /// </summary>
    public interface ILiveStream: IStream, IResource, IEntity, IDisposable
    {
        Guid RelatedDeviceUid { get; }
        IDevice RelatedDevice { get; }

        bool IsLivePrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnLivePrivilegeChanged;

        IEnumerable<IRecordedStream> RecordedStreams { get; }
        /// <summary>
        /// Picks one stream from RecordedStreams instead of leaving the choice to the caller.
        /// </summary>
        IRecordedStream SelectBestRecordedStream();
        /// <summary>
        /// Players come from CreateLivePlayer and are handed back through ReleasePlayer on the same
        /// stream.
        /// </summary>
        Players.ILivePlayer CreateLivePlayer(Players.LivePlayerParameters parameters);
        void ReleasePlayer(Players.ILivePlayer player);
    }

    /// <summary>
    /// Map element linked to a sensor by a settable SensorID. It inherits both device placement and
    /// a field-of-view shape.
    /// </summary>
    public interface IMapCIAS: IResource, IEntity, IDisposable, IMapDevice, IMapDeviceFOV
    {
        Guid SensorID { get; set; }
    }

    /// <summary>
    /// Adds a sensor type on top of IMapCIAS.
    /// </summary>
    public interface IMapCIASWidget: IResource, IEntity, IDisposable, IMapDevice, IMapCIAS, IMapDeviceFOV
    {
        CIASSensorType SensorType { get; set; }
    }

    /// <summary>
    /// Common map element: alias, position, size, rotation, angle, grip, label, alarm fields and an
    /// access privilege.
    /// </summary>
    public interface IMapDevice: IResource, IEntity, IDisposable
    {
        string Alias { get; set; }    // Map element alias 
        Point Position { get; set; }    // Hit point 
        /// <summary>
        /// The size is measured from the centre, so Size(20,10) covers 40 by 20 in total.
        /// </summary>
        Size Size { get; set; }    // The size of the MapDevice, measured as the distance between the center point and the edges along the X and Y axis.
        /// <summary>
        /// Because the range is -360 to 360, -90 and 270 give the same orientation.
        /// </summary>
        Int16 RotationAngle { get; set; }    // Count in degree, range -360 ~ 360 
        /// <summary>
        /// An AngularSize of 360 is a full circle, while 90 draws a quarter-circle sector.
        /// </summary>
        UInt16 AngularSize { get; set; }		// Count in degree, range 10 ~360, means angular size, default is 360
        UInt16 GripSize { get; set; }   // Size of the grip size.
        IMapLabel Label { get; }
        /// <summary>
        /// The alarm fields have setters and come with OnSetAlarmStatus, so the alarm display state
        /// is written onto the element.
        /// </summary>
        bool IsAlarmed { get; set; }    // If device is alarmming,
        bool IsAlarmedLive { get; set; }     // If device is alarming at current time. Used to reduce exchange of data.
        Int32 NumActiveAlarms { get; set; }     // Number of currently active alarms associated to the device. Used to reduce exchange of data.
        DateTime? LastAlarmDatetime { get; set; }     // Date-time of the next or last alarm. Used to reduce exchange of data.

        event ResourceAlarmEventHandler OnSetAlarmStatus;

        bool IsAccessPrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
    }

    /// <summary>
    /// Adds an IMapShape to a map device to describe its field of view.
    /// </summary>
    public interface IMapDeviceFOV: IMapDevice, IResource, IEntity, IDisposable
    {
        IMapShape Shape { get; }
    }

    /// <summary>
    /// Map folders nest like IFolder. Layers can be made either from an image file or by name only.
    /// </summary>
    public interface IMapFolder: IResource, IEntity, IDisposable
    {
        IEnumerable<IMapFolder> MapFolders { get; }
        IMapFolder FindMapFolder(Guid uid);
        IMapFolder CreateMapFolder(string name);

        IEnumerable<IMapLayer> MapLayers { get; }
        IMapLayer FindMapLayer(Guid uid);
        IMapLayer CreateMapLayer(string name, string fileName, ImageFileFormats format);
        IMapLayer CreateMapLayer(string name);                                          //< For Map cluster. 由于使用了cluster粒度的地图文件，IO传感器字段增以来该方法来创建地图图层

        bool IsAccessPrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
    }

    /// <summary>
    /// Links a map element to an auxiliary output through a settable Guid.
    /// </summary>
    public interface IMapIOSensor: IMapDevice, IResource, IEntity, IDisposable
    {
        Guid AuxOutputID { get; set; }
    }

    /// <summary>
    /// Text element with font, colour, position and rotation settings.
    /// </summary>
    public interface IMapLabel
    {
        string Alias { get; set; }    // Map element alias
        string Text { get; set; }     // Text
        string FontFamilyName { get; set; }    // Font name, attached
        bool Bold { get; set; }       // Bold
        bool Italic { get; set; }     // Italic
        bool Underlined { get; set; } // Underlined
        bool Outlined { get; set; }   // Outlined
        UInt16 FontSize { get; set; }    // Font size
        /// <summary>
        /// Uses the WPF media Color type, the same Color that IMapShape reaches through its using
        /// directive.
        /// </summary>
        System.Windows.Media.Color ForegroundColor { get; set; }    // Foreground color
        Point Position { get; set; }   // Hit point
        /// <summary>
        /// Rotation here ranges 0 to 360, while IMapDevice allows -360 to 360.
        /// </summary>
        Int16 RotationAngle { get; set; }    // Count in degree, range 0 ~ 360 
        UInt16 AngularSize { get; set; }		// Count in degree, range 10 ~360, means angular size, default is 360
        UInt16 GripSize { get; set; }   // Size of the grip size.
    }

    /// <summary>
    /// Map layer that holds a background image, its sizes, and lists of placed elements, each with
    /// a Create and Remove method pair.
    /// </summary>
    public interface IMapLayer: IResource, IEntity, IDisposable
    {
        string BkImagePath { get; set; }
        ImageFileFormats Format { get; set; }
        /// <summary>
        /// The image sizes and the canvas sizes are separate UInt16 pairs, each capped at 65535.
        /// </summary>
        UInt16 ImageHeight { get; set; }
        UInt16 ImageWidth { get; set; }
        Byte[] BkImageHash { get; set; }  // Used to detect changes in images.
        UInt16 CanvasHeight { get; set; }		// Used by Map Editor.
        UInt16 CanvasWidth { get; set; }		// Used by Map Editor.

        IEnumerable<IMapCIASWidget> CIASWidgets { get; }
        IEnumerable<IMapCIASRadar> CIASRadars { get; }
        IEnumerable<IMapCIASBarrier> CIASBarriers { get; }
        IEnumerable<IMapCIASSioux> CIASSiouxs { get; }
        IEnumerable<IMapVideoCam> VideoCams { get; }
        IEnumerable<IMapLabel> Labels { get; }
        IEnumerable<IMapLayerReference> MapLayerReferences { get; }
        IEnumerable<IMapIOSensor> IOSensors { get; }

        /// <summary>
        /// Each factory takes the element's source Uid and name; labels instead take an alias, a
        /// text and a position. Remove methods take back the created object and return a bool.
        /// </summary>
        IMapLabel CreateLabel(string @alias, string text, Point position);
        IMapCIASWidget CreateCIASWidget(Guid sourceID, string name, CIASSensorType sensortype);
        IMapCIASRadar CreateCIASRadar(Guid sourceID, string name);
        IMapCIASBarrier CreateCIASBarrier(Guid sourceID, string name);
        IMapCIASSioux CreateCIASSioux(Guid sourceID, string name);
        IMapVideoCam CreateVideoCam(Guid sourceID, string name);
        /// <summary>
        /// References to other layers are created by name only; their target is set later through
        /// MapLayerRefID.
        /// </summary>
        IMapLayerReference CreateMapLayerReference(string name);
        IMapIOSensor CreateIOSensor(Guid sensorUid, string name);

        bool RemoveLabel(IMapLabel label);
        bool RemoveCIASWidget(IMapCIASWidget ciasWidget);
        bool RemoveCIASBarrier(IMapCIASBarrier ciasBarrier);
        bool RemoveCIASRadar(IMapCIASRadar ciasRadar);
        bool RemoveCIASSioux(IMapCIASSioux ciasSioux);
        bool RemoveVideoCam(IMapVideoCam videocam);
        bool RemoveMapLayerReference(IMapLayerReference maplayerreference);
        bool RemoveIOSensor(IMapIOSensor sensor);

        /// <summary>
        /// 上传背景图片
        /// </summary>
        /// <returns></returns>
        Task<UploadImageResult> UploadBkg();

        /// <summary>
        /// 下载背景图片
        /// </summary>
        /// <returns></returns>
        Task<DownloadImageResult> DownloadBkg(string filename);

        bool IsAccessPrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
    }

    /// <summary>
    /// Element that points to another map layer through MapLayerRefID, with its own label, shape
    /// and alarm flag.
    /// </summary>
    public interface IMapLayerReference: IResource, IEntity, IDisposable
    {
        Guid MapLayerRefID { get; set; }    // Reference to a MapLayer
        UInt16 GripSize { get; set; }   // Size of the grip size.
        IMapLabel Label { get; }
        IMapShape Shape { get; }
        bool IsAlarmed { get; set; }             // Used in alarm-acknowledge

        event ResourceAlarmEventHandler OnSetAlarmStatus;

        bool IsAccessPrivilegeAcquired { get; }
        event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
    }

    /// <summary>
    /// Shape style and geometry: pen, fill, angular size, opacity and a vertex list.
    /// </summary>
    public interface IMapShape
    {
        Color PenColor { get; set; }		// Direction line property
        UInt16 PenSize { get; set; }		// Direction line property
        Color FillColor { get; set; }     // Direction line property
        UInt16 AngularSize { get; set; }		// Count in degree, range 10 ~360, means angular size, default is 360
        /// <summary>
        /// Opacity is a percentage, so the default 50 draws at half opacity.
        /// </summary>
        UInt16 Opacity { get; set; }		// Count in percentage, range 0 ~100, used for Field of View map element, the default is 50.

        IEnumerable<IMapVertex> Vertexes { get; }

        /// <summary>
        /// Vertices use Int16 coordinates, from -32768 to 32767. RemoveAllVertex empties the list
        /// in one call.
        /// </summary>
        IMapVertex CreateVertex(Int16 x, Int16 y);
        Boolean RemoveVertex(IMapVertex vertex);
        Boolean RemoveAllVertex();
    }

    public interface IMapVertex
    {
        Int16 PointX { get; set; }
        Int16 PointY { get; set; }
    }

    /// <summary>
    /// Video camera on a map, linked to its source through SourceID and carrying a field-of-view
    /// shape.
    /// </summary>
    public interface IMapVideoCam: IResource, IEntity, IDisposable, IMapDevice, IMapDeviceFOV
    {
        Guid SourceID { get; set; }
    }
}
