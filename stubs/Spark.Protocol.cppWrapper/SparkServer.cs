// Stand-in for the Spark servers the native stack talks to: an in-memory node on this machine (listening on 127.0.0.1, port of its own) that authenticates the users of its configuration, announces its module, resource, privilege and status, and answers each request packet with the answer built from the request's fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using boost.uuids;

namespace Spark.Protocol.cppWrapper
{
    public sealed unsafe class SparkServer : IDisposable
    {
        private static readonly object s_lock = new object();
        private static readonly Dictionary<int, SparkServer> s_servers = new Dictionary<int, SparkServer>();
        private static bool s_initialized;

        /// <summary>Request wire id to answer wire id.</summary>
        internal static readonly Dictionary<Guid, Guid> AnswerOf = new Dictionary<Guid, Guid>
        {
            { Module1.AuthenticateId.g, Module1.AuthenticateAnswerId.g }, // Authenticate
            { Module1.CreateResourceId.g, Module1.CreateResourceAnswerId.g }, // CreateResource
            { Module1.SetResourceId.g, Module1.SetResourceAnswerId.g }, // SetResource
            { Module1.DeleteResourceId.g, Module1.DeleteResourceAnswerId.g }, // DeleteResource
            { Module1.NetAddId.g, Module1.NetAddAnswerId.g }, // NetAdd
            { Module1.NetDeleteId.g, Module1.NetDeleteAnswerId.g }, // NetDelete
            { Module1.NetBlackId.g, Module1.NetBlackAnswerId.g }, // NetBlack
            { Module1.NetUnblackId.g, Module1.NetUnblackAnswerId.g }, // NetUnblack
            { Module1.NetInviteId.g, Module1.NetInviteAnswerId.g }, // NetInvite
            { Module1.NetRestoreId.g, Module1.NetRestoreAnswerId.g }, // NetRestore
            { Module1.NetConfigureId.g, Module1.NetConfigureAnswerId.g }, // NetConfigure
            { Module1.NetDownloadId.g, Module1.NetDownloadAnswerId.g }, // NetDownload
            { Module1.NetUploadId.g, Module1.NetUploadAnswerId.g }, // NetUpload
            { Module1.LogEnumFilesId.g, Module1.LogEnumFilesAnswerId.g }, // LogEnumFiles
            { Module1.LogDownloadId.g, Module1.LogDownloadAnswerId.g }, // LogDownload
            { Module1.LogDownloadFileId.g, Module1.LogDownloadFileAnswerId.g }, // LogDownloadFile
            { Module1.LogSetLevelId.g, Module1.LogSetLevelAnswerId.g }, // LogSetLevel
            { Module1.LogGetLevelId.g, Module1.LogGetLevelAnswerId.g }, // LogGetLevel
            { Module1.DownloadFileId.g, Module1.DownloadFileAnswerId.g }, // DownloadFile
            { Module1.UploadFileId.g, Module1.UploadFileAnswerId.g }, // UploadFile
            { Module1.DownloadSdkId.g, Module1.DownloadSdkAnswerId.g }, // DownloadSdk
            { Module1.StreamCreateId.g, Module1.StreamCreateAnswerId.g }, // StreamCreate
            { Module1.StreamDestroyId.g, Module1.StreamDestroyAnswerId.g }, // StreamDestroy
            { Module1.LiveStreamActionId.g, Module1.LiveStreamActionAnswerId.g }, // StreamAction
            { Module1.PlaybackStreamActionId.g, Module1.PlaybackStreamActionAnswerId.g }, // StreamAction
            { Module1.ExportStreamActionId.g, Module1.ExportStreamActionAnswerId.g }, // StreamAction
            { Module1.RecordingTimestampsId.g, Module1.RecordingTimestampsAnswerId.g }, // RecordingTimestamps
            { Module1.RecordingSizeId.g, Module1.RecordingSizeAnswerId.g }, // RecordingSize
            { Module1.RecordingActionId.g, Module1.RecordingActionAnswerId.g }, // RecordingAction
            { Module1.ArchiveDataEraseId.g, Module1.ArchiveDataEraseAnswerId.g }, // ArchiveDataErase
            { Module1.SetAuxStatusId.g, Module1.SetAuxStatusAnswerId.g }, // SetAuxStatus
            { Module1.FileTransferDownloadId.g, Module1.FileTransferDownloadAnswerId.g }, // Download
            { Module1.FileTransferUploadId.g, Module1.FileTransferUploadAnswerId.g }, // Upload
            { Module1.EvaPerimeterCredentialTransferDownloadId.g, Module1.EvaPerimeterCredentialTransferDownloadAnswerId.g }, // Download
            { Module1.EvaPerimeterStreamConstraintsDownloadId.g, Module1.EvaPerimeterStreamConstraintsDownloadAnswerId.g }, // Download
            { Module1.RebootId.g, Module1.RebootAnswerId.g }, // Reboot
            { Module1.RebootStatusId.g, Module1.RebootStatusAnswerId.g }, // RebootStatus
            { Module1.FactoryDefaultsId.g, Module1.FactoryDefaultsAnswerId.g }, // FactoryDefaults
            { Module1.SupportedDevicesId.g, Module1.SupportedDevicesAnswerId.g }, // SupportedDevices
            { Module1.ConfigurationOptionsId.g, Module1.ConfigurationOptionsAnswerId.g }, // ConfigurationOptions
            { Module1.FirmwareUpgradeId.g, Module1.FirmwareUpgradeAnswerId.g }, // FirmwareUpgrade
            { Module1.FirmwareUpgradeStatusId.g, Module1.FirmwareUpgradeStatusAnswerId.g }, // FirmwareUpgradeStatus
            { Module1.GetDateAndTimeId.g, Module1.GetDateAndTimeAnswerId.g }, // GetDateAndTime
            { Module1.SetDateAndTimeId.g, Module1.SetDateAndTimeAnswerId.g }, // SetDateAndTime
            { Module1.GetNtpSettingsId.g, Module1.GetNtpSettingsAnswerId.g }, // GetNtpSettings
            { Module1.SetNtpSettingsId.g, Module1.SetNtpSettingsAnswerId.g }, // SetNtpSettings
            { Module1.GetDnsSettingsId.g, Module1.GetDnsSettingsAnswerId.g }, // GetDnsSettings
            { Module1.SetDnsSettingsId.g, Module1.SetDnsSettingsAnswerId.g }, // SetDnsSettings
            { Module1.ExportConfigurationId.g, Module1.ExportConfigurationAnswerId.g }, // ExportConfiguration
            { Module1.ImportConfigurationId.g, Module1.ImportConfigurationAnswerId.g }, // ImportConfiguration
            { Module1.GetNetworkProtocolsId.g, Module1.GetNetworkProtocolsAnswerId.g }, // GetNetworkProtocols
            { Module1.SetNetworkProtocolsId.g, Module1.SetNetworkProtocolsAnswerId.g }, // SetNetworkProtocols
            { Module1.GetNetworkInterfacesId.g, Module1.GetNetworkInterfacesAnswerId.g }, // GetNetworkInterfaces
            { Module1.SetNetworkInterfaceId.g, Module1.SetNetworkInterfaceAnswerId.g }, // SetNetworkInterface
            { Module1.EventsHistoryQueryRequestId.g, Module1.EventsHistoryQueryAnswerId.g }, // EventsHistoryQueryRequest
            { Module1.AlarmAssignRequestId.g, Module1.AlarmAssignAnswerId.g }, // AlarmAssignRequest
            { Module1.AlarmBeingManagedId.g, Module1.AlarmBeingManagedAnswerId.g }, // AlarmBeingManaged
            { Module1.AlarmAckRequestId.g, Module1.AlarmAckAnswerId.g }, // AlarmAckRequest
            { Module1.UserAlarmsQueryRequestId.g, Module1.UserAlarmsQueryAnswerId.g }, // UserAlarmsQueryRequest
            { Module1.AlarmsHistoryQueryRequestId.g, Module1.AlarmsHistoryQueryAnswerId.g }, // AlarmsHistoryQueryRequest
            { Module1.AlarmsQueryRequestId.g, Module1.AlarmsQueryAnswerId.g }, // AlarmsQueryRequest
            { Module1.ActivateAlarmRequestId.g, Module1.ActivateAlarmAnswerId.g }, // ActivateAlarmRequest
            { Module1.NearbyAlarmForResourceRequestId.g, Module1.NearbyAlarmForResourceAnswerId.g }, // NearbyAlarmForResourceRequest
            { Module1.DiscoveryProtocolsId.g, Module1.DiscoveryProtocolsAnswerId.g }, // DiscoveryProtocols
            { Module1.fpc.g, Module1.fpa.g }, // HostIdRequest
            { Module1.foy.g, Module1.fow.g }, // Upload
            { Module1.DiscoveryId.g, Module1.DiscoveryResultId.g }, // Discovery
            { Module1.PresetOperationId.g, Module1.PTZOperationResultId.g }, // PresetOperation
            { Module1.TourOperationId.g, Module1.PTZOperationResultId.g }, // TourOperation
            { Module1.FocusOperationId.g, Module1.PTZOperationResultId.g }, // FocusOperation
            { Module1.IrisOperationId.g, Module1.PTZOperationResultId.g }, // IrisOperation
            { Module1.ZoomOperationId.g, Module1.PTZOperationResultId.g }, // ZoomOperation
            { Module1.StopOperationId.g, Module1.PTZOperationResultId.g }, // StopOperation
            { Module1.MoveOperationId.g, Module1.PTZOperationResultId.g }, // MoveOperation
        };

        private readonly TcpListener m_listener;
        private readonly string m_usersFile;
        private readonly Dictionary<string, Guid> m_userUids = new Dictionary<string, Guid>();
        /// <summary>The assignee of each event's alarm while it is assigned or managed (none once it is signalled or ended).</summary>
        private readonly Dictionary<Guid, Guid> m_assignees = new Dictionary<Guid, Guid>();
        /// <summary>The alarms the node signalled (each a native record as an alarms query answers it) and their steps in order (as the alarms history answers them).</summary>
        private readonly List<Dictionary<string, object>> m_alarms = new List<Dictionary<string, object>>();
        private readonly List<Dictionary<string, object>> m_alarmSteps = new List<Dictionary<string, object>>();

        public readonly Guid NodeUid = Guid.NewGuid();
        public readonly Guid ModuleUid = Guid.NewGuid();
        public readonly Guid ResourceUid = Guid.NewGuid();
        public readonly Guid VideoInputUid = Guid.NewGuid();
        public readonly Guid VideoStreamUid = Guid.NewGuid();
        public readonly Guid PtzControllerUid = Guid.NewGuid();
        public readonly Guid RecorderModuleUid = Guid.NewGuid();
        public readonly Guid RecordedStreamUid = Guid.NewGuid();
        public readonly Guid EventsModuleUid = Guid.NewGuid();
        public readonly Guid EventUid = Guid.NewGuid();
        public readonly Guid ArchiveUid = Guid.NewGuid();
        public readonly Guid VolumeUid = Guid.NewGuid();
        public readonly Guid AuthenticationModuleUid = Guid.NewGuid();
        public readonly Guid UsersGroupUid = Guid.NewGuid();
        public readonly Guid DirectoryServiceModuleUid = Guid.NewGuid();
        public readonly Guid MapLayerUid = Guid.NewGuid();
        public readonly Guid MapVideoCamUid = Guid.NewGuid();
        public readonly Guid EvaPerimeterModuleUid = Guid.NewGuid();
        /// <summary>Where the node reaches its camera, and the account it uses there.</summary>
        public readonly string CameraAddress = "127.0.0.1";
        public readonly ushort CameraPort = 80;
        public readonly string CameraUsername = "admin";
        public readonly string CameraPassword = "camera";
        /// <summary>The folder of the node's archive volume (mounted: the recordings are stored there).</summary>
        public readonly string VolumePath = Path.Combine(Path.GetTempPath(), "SparkServer", "Volume 1");
        /// <summary>The requests the node received, in order.</summary>
        public readonly List<NativePacket> Received = new List<NativePacket>();
        private readonly List<NativeClient> m_clients = new List<NativeClient>();
        public readonly string Privilege = "view";
        public const string LivePrivilege = "live";
        public const string AssignAlarmPrivilege = "assign_alarm";
        /// <summary>The type a client's node announces: the client's product name.</summary>
        public const string ClientNodeType = "Spark Client";
        public readonly string Status = "online";
        /// <summary>When the node's recordings begin; every stream is recorded in one-minute segments from then on.</summary>
        public readonly DateTime RecordingSince;
        public const long BytesPerSecond = 64 * 1024;
        public static readonly TimeSpan RecordingGap = TimeSpan.FromSeconds(10);

        public int Port { get; private set; }

        /// <summary>What the node tells about itself: name, type, addresses, ports, build.</summary>
        public readonly Dictionary<string, object> NodeFields = new Dictionary<string, object>();

        public static bool Init() { s_initialized = true; return true; }
        public static bool Quit() { var was = s_initialized; s_initialized = false; return was; }

        /// <summary>Starts a node for the users of the configuration file (one "user=password" a line), read at each login.</summary>
        public static SparkServer Start(string usersFile)
        {
            ReadUsers(usersFile);
            return new SparkServer(usersFile);
        }

        private static Dictionary<string, string> ReadUsers(string usersFile)
        {
            var users = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(usersFile))
            {
                var at = line.IndexOf('=');
                if (at > 0 && !line.TrimStart().StartsWith("#")) users[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
            }
            return users;
        }

        /// <summary>The configuration beside this assembly.</summary>
        public static string DefaultUsersFile
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(SparkServer).Assembly.CodeBase).LocalPath), "SparkServer.users"); }
        }

        private SparkServer(string usersFile)
        {
            m_usersFile = usersFile;
            RecordingSince = DateTime.UtcNow.Date.AddDays(-1);
            m_listener = new TcpListener(IPAddress.Loopback, 0);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            NodeFields["name"] = "Recorder";
            NodeFields["type"] = "Spark.Recorder";
            NodeFields["address"] = "127.0.0.1";
            NodeFields["ip"] = "127.0.0.1";
            NodeFields["hostname"] = "localhost";
            NodeFields["port"] = (ushort)Port;
            NodeFields["streaming_port"] = (ushort)Port;
            NodeFields["build"] = 200ul;
            NodeFields["utc_offset"] = TimeSpan.Zero;
            NodeFields["local_offset"] = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            m_listener.BeginAcceptTcpClient(Accept, null);
            lock (s_lock) s_servers[Port] = this;
        }

        private void Accept(IAsyncResult ar)
        {
            try { m_listener.EndAcceptTcpClient(ar).Close(); m_listener.BeginAcceptTcpClient(Accept, null); }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        internal static SparkServer At(string host, ushort port)
        {
            IPAddress address;
            bool local = string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
            if (!local) return null;
            SparkServer server;
            lock (s_lock) return s_servers.TryGetValue(port, out server) ? server : null;
        }

        /// <summary>Whether the user is accepted; null when the node cannot read its users (the authentication fails).</summary>
        internal bool? Authenticates(string username, string password)
        {
            Dictionary<string, string> users;
            try { users = ReadUsers(m_usersFile); }
            catch (IOException) { return null; }
            string expected;
            return username != null && users.TryGetValue(username, out expected) && expected == password;
        }

        /// <summary>The answer to a request (from a client, when known), or null when the node has none for it.</summary>
        internal void* Answer(NativePacket request, NativeClient from = null)
        {
            Guid answerType;
            if (request != null) lock (Received) Received.Add(request);
            if (request == null || !AnswerOf.TryGetValue(request.Type, out answerType)) return null;
            var type = new uuid { g = answerType };
            void* requestBlock = NativeHeap.New(24);
            NativeHeap.Set(requestBlock, request);
            try
            {
                if (request.Type == Module1.RecordingTimestampsId.g) // recording timestamps: the recorded intervals inside the asked range
                {
                    var min = DateTime.FromFileTimeUtc((long)(ulong)request["min"]);
                    var max = DateTime.FromFileTimeUtc((long)(ulong)request["max"]);
                    var filter = request["filter"] != null ? TimeSpan.FromTicks((long)(ulong)request["filter"]) : TimeSpan.Zero;
                    return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result", RecordedIntervals(min, max, filter));
                }
                if (request.Type == Module1.RecordingSizeId.g) // recording size: the bytes recorded inside the asked range
                {
                    var min = DateTime.FromFileTimeUtc((long)(ulong)request["min"]);
                    var max = DateTime.FromFileTimeUtc((long)(ulong)request["max"]);
                    long size = 0;
                    foreach (var interval in RecordedIntervals(min, max, TimeSpan.Zero)) size += (long)(interval.Item2 - interval.Item1).TotalSeconds * BytesPerSecond;
                    return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result", size);
                }
                if (request.Type == Module1.AlarmAssignRequestId.g) // assignment: refused (already assigned) when the alarm already has that assignee
                {
                    lock (m_assignees)
                    {
                        Guid assignee;
                        if (m_assignees.TryGetValue((Guid)request["alarm"], out assignee) && assignee == (Guid)request["assignee"])
                            return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result", false, "details", 5);
                        m_assignees[(Guid)request["alarm"]] = (Guid)request["assignee"];
                    }
                }
                if (request.Type == Module1.AlarmsQueryRequestId.g) // alarms query: the alarms signalled inside the asked range (only the asked key's, when one is asked)
                {
                    var key = request["key"] as long? ?? 0;
                    lock (m_alarms) return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result",
                        m_alarms.Where(a => (key == 0 || (long)a["key"] == key) && Inside((DateTime)a["begin_timestamp"], request)).Select(a => new Dictionary<string, object>(a)).ToList());
                }
                if (request.Type == Module1.UserAlarmsQueryRequestId.g) // a user's alarms: those assigned to the user (003 asks with its client's uid) and not ended, signalled inside the asked range
                {
                    var asked = Clients().Where(c => c.Uid == ((uuid)request["user"]).g).Select(c => UserUid(c.Username)).FirstOrDefault();
                    lock (m_alarms) return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result", m_alarms.Where(a => a.ContainsKey("assignee") && ((KeyValuePair<Guid, string>)a["assignee"]).Key == asked
                        && (int)a["status"] < 16 && Inside((DateTime)a["begin_timestamp"], request)).Select(a => new Dictionary<string, object>(a)).ToList());
                }
                if (request.Type == Module1.AlarmsHistoryQueryRequestId.g) // alarms history: the steps of the asked alarms (events) taken inside the asked range
                {
                    var alarms = request["alarms"] as List<Guid>;
                    lock (m_alarms) return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result",
                        m_alarmSteps.Where(a => (alarms == null || alarms.Count == 0 || alarms.Contains(((KeyValuePair<Guid, string>)a["alarm"]).Key)) && Inside((DateTime)a["timestamp"], request)).ToList());
                }
                // the alarm's steps the client takes: assigned, being managed, acknowledged (or closed otherwise); every client is told the alarm's new status
                var user = from != null ? User(UserUid(from.Username)) : new KeyValuePair<Guid, string>();
                var step = request.Type == Module1.AlarmAssignRequestId.g ? RecordAlarmStep(0, 4, user, User((Guid)request["assignee"]), request["comment"] as string)
                    : request.Type == Module1.AlarmBeingManagedId.g ? RecordAlarmStep(0, 8, user, user, null)
                    : request.Type == Module1.AlarmAckRequestId.g ? RecordAlarmStep(0, Convert.ToInt32(request["type"]), user, new KeyValuePair<Guid, string>(), request["comment"] as string) : null;
                if (step != null) Announce(Clients(), (long)step["key"], (int)step["status"], (DateTime)step["begin_timestamp"], c => step.ContainsKey("assignee") ? (KeyValuePair<Guid, string>)step["assignee"] : new KeyValuePair<Guid, string>());
                if (answerType == Module1.PTZOperationResultId.g) // PTZ operations: done
                    return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result", 1);
                return NativePacket.Answer(NativeHeap.New(24), type, requestBlock, "result", true);
            }
            finally
            {
                NativeHeap.Delete(requestBlock);
            }
        }

        /// <summary>The uid of the node's user of that name (one for each name).</summary>
        public Guid UserUid(string username)
        {
            Guid uid;
            lock (m_userUids) if (!m_userUids.TryGetValue(username, out uid)) m_userUids[username] = uid = Guid.NewGuid();
            return uid;
        }

        /// <summary>The node's user of that uid, as an alarm names it (uid and name).</summary>
        private KeyValuePair<Guid, string> User(Guid uid)
        {
            lock (m_userUids) return new KeyValuePair<Guid, string>(uid, m_userUids.FirstOrDefault(u => u.Value == uid).Key);
        }

        /// <summary>The connected clients: a client is attached once logged in (unless it stopped meanwhile) and detached when it stops.</summary>
        internal void Attach(NativeClient client) { lock (m_clients) if (client.Running) m_clients.Add(client); }

        internal void Detach(NativeClient client) { lock (m_clients) m_clients.Remove(client); }

        internal List<NativeClient> Clients() { lock (m_clients) return new List<NativeClient>(m_clients); }

        /// <summary>Lists the client's user (once) and its session in a client's authentication module; returns the resources added.</summary>
        internal List<IntPtr> AddSession(Common.Module* authentication, string username, Guid clientUid)
        {
            var added = new List<IntPtr>();
            if (NativeModel.Children(authentication, "resources").All(r => ((uuid*)r)->g != UserUid(username)))
                added.Add((IntPtr)NewResource(authentication, UserUid(username), "user", username, AuthenticationModuleUid, "group", UsersGroupUid.ToString("D")));
            added.Add((IntPtr)NewResource(authentication, Guid.NewGuid(), "usersession", username, AuthenticationModuleUid, "session", clientUid.ToString("D"), "group", UsersGroupUid.ToString("D")));
            return added;
        }

        /// <summary>
        /// The node's modules as a client sees them: a device bridge with a camera (its address and account, connected and licensed statuses,
        /// its video input with its video stream, and PTZ controller), a recorder with the camera's recorded stream (recording the
        /// video stream, scheduled to record continuously every day, as RecordedIntervals records; playback and export privileges) and its
        /// archive with a mounted volume, and an events manager with an alarm event (whose alarms the user may assign)
        /// and the alarms categories repository with the event's category. The device bridge also
        /// holds the node's privilege and status. An authentication module lists the client's user, its group
        /// and the session its login opened (the other clients' come as the client sees them, NativeClient.See);
        /// a directory service module stands beside it, with a map layer holding the camera and its four-point field of view
        /// (the user holds maps_access on the module and access on both). A perimeter
        /// analytics module reports its server available and its server settings' licence not available (the
        /// stand-in grants no licence, and has no licence module).
        /// </summary>
        internal List<IntPtr> BuildModules(Guid clientUid, string username)
        {
            var bridge = NewModule(ModuleUid, "Spark.Module.DeviceBridge");
            var device = NewResource(bridge, ResourceUid, "device", "Camera 1", ModuleUid, "id", "1", "vendor", "Spark", "model", "Dome");
            AddElement(device, bridge, Complex("authentication", Value("username", 7, CameraUsername), Value("password", 7, CameraPassword)));
            AddElement(device, bridge, Complex("ip", Value("address", 7, CameraAddress), Value("port", 5, CameraPort.ToString())));
            // the node reaches the camera; its licensing is known (a status the node sets) and grants no licence
            NewStatus(device, ResourceUid, ModuleUid, "connected", 6, "on");
            NewStatus(device, ResourceUid, ModuleUid, "licensed", 6, "off");
            NewResource(bridge, VideoInputUid, "videoinput", "Video input 1", ResourceUid, "id", "1");
            // the video input's stream, as its players deliver it, with the live privilege the user holds on it
            var videoStream = NewResource(bridge, VideoStreamUid, "videostream", "Video stream 1", VideoInputUid, "id", "1", "encoding", "H264");
            var tags = NativeModel.NewElement("tags", 9, "");
            NativeHeap.Get<NativeElement>(tags).Values.Add("high");
            AddElement(videoStream, bridge, (IntPtr)tags);
            AddElement(videoStream, bridge, Complex("resolution", Value("width", 5, NativePlayer.Width.ToString()), Value("height", 5, NativePlayer.Height.ToString())));
            AddElement(videoStream, bridge, Complex("encoder_configuration", Value("bitrate", 5, (BytesPerSecond * 8 / 1024).ToString())));
            AddElement(videoStream, bridge, Value("ips", 5, (1000 / (int)NativePlayer.FrameInterval.TotalMilliseconds).ToString()));
            NativeModel.Add(videoStream, "privileges", NativeModel.New(Guid.NewGuid(), "name", LivePrivilege, "owner", VideoStreamUid, "module", ModuleUid));
            NewResource(bridge, PtzControllerUid, "ptzcontroller", "PTZ 1", ResourceUid, "videoinput", VideoInputUid.ToString("D"));
            NativeModel.Add(bridge, "privileges", NativeModel.New(Guid.NewGuid(), "name", Privilege, "owner", ModuleUid, "module", ModuleUid));
            NativeModel.Add(bridge, "statuses", NativeModel.New(Guid.NewGuid(), "name", Status, "owner", ModuleUid, "module", ModuleUid, "type", 6, "value", "true"));
            var recorder = NewModule(RecorderModuleUid, "Spark.Module.Recorder");
            var archive = NewResource(recorder, ArchiveUid, "archive", "Archive 1", RecorderModuleUid);
            NewStatus(archive, ArchiveUid, RecorderModuleUid, "enabled", 6, "on");
            var volume = NewResource(recorder, VolumeUid, "volume", "Volume 1", ArchiveUid, "path", VolumePath);
            NewStatus(volume, VolumeUid, RecorderModuleUid, "mounted", 6, "on");
            NewStatus(volume, VolumeUid, RecorderModuleUid, "mounting", 4, "100");
            NewStatus(volume, VolumeUid, RecorderModuleUid, "mount_error", 6, "off");
            var recordedStream = NewResource(recorder, RecordedStreamUid, "recordedstream", "Camera 1 recording", RecorderModuleUid, "archive", ArchiveUid.ToString("D"));
            // the recording's source stream: the camera's video stream
            AddElement(recordedStream, recorder, List("streams", Complex("stream", Value("uid", 4, VideoStreamUid.ToString("D")))));
            // the playback and export privileges the user holds on the recording
            foreach (var privilege in new[] { "playback", "export" })
                NativeModel.Add(recordedStream, "privileges", NativeModel.New(Guid.NewGuid(), "name", privilege, "owner", RecordedStreamUid, "module", RecorderModuleUid));
            var trigger = Complex("recording_trigger", Value("trigger", 7, "continuous"),
                Complex("source_event", Value("resource", 7, ""), Value("status_name", 7, "")));
            var interval = Complex("interval", Value("start", 7, "00:00:00.000"), Value("end", 7, "24:00:00.000"), trigger);
            var day = Complex("day", Value("name", 7, "everyday"), List("intervals", interval));
            AddElement(recordedStream, recorder, Complex("scheduler", List("days", day)));
            var events = NewModule(EventsModuleUid, "Spark.Module.EventsManager");
            var evnt = NewResource(events, EventUid, "event", "Motion alarm", EventsModuleUid);
            // the user may assign (forward) alarms: on the event and on the events manager
            NativeModel.Add(evnt, "privileges", NativeModel.New(Guid.NewGuid(), "name", AssignAlarmPrivilege, "owner", EventUid, "module", EventsModuleUid));
            NativeModel.Add(events, "privileges", NativeModel.New(Guid.NewGuid(), "name", AssignAlarmPrivilege, "owner", EventsModuleUid, "module", EventsModuleUid));
            var alarm = NativeModel.NewElement("alarm", 2, "");
            NativeModel.Add(alarm, "elements", NativeModel.NewElement("isalarm", 6, "true"));
            NativeModel.Add(alarm, "elements", NativeModel.NewElement("priority", 5, "1"));
            NativeModel.Add(alarm, "elements", NativeModel.NewElement("category", 7, "Motion"));
            NativeModel.Add(alarm, "elements", NativeModel.NewElement("acoustic_feedback", 6, "false"));
            var acknowledge = NativeModel.NewElement("acknowledge", 2, "");
            NativeModel.Add(acknowledge, "elements", NativeModel.NewElement("steps", 3, ""));
            NativeModel.Add(alarm, "elements", acknowledge);
            NativeModel.Add(evnt, "elements", alarm);
            NativeModel.Adopt(evnt, events);
            // the alarms' categories: the one the alarm event uses
            var categories = NewResource(events, Guid.NewGuid(), "alarms_categories_repository", "Alarms categories", EventsModuleUid);
            AddElement(categories, events, List("Categories", Complex("category", Value("name", 7, "Motion"), Value("type", 7, "system"))));
            var authentication = NewModule(AuthenticationModuleUid, "Spark.Module.Authentication");
            NewResource(authentication, UsersGroupUid, "usersgroup", "Operators", AuthenticationModuleUid);
            AddSession(authentication, username, clientUid);
            var directory = NewModule(DirectoryServiceModuleUid, "Spark.Module.DirectoryService");
            // a quad of two by two tiles, the first showing the camera's video input (its tiles list shaped as a package's config.xml holds it)
            var quad = NewResource(directory, Guid.NewGuid(), "quad", "Camera 1", DirectoryServiceModuleUid, "format", "format16_9");
            AddElement(quad, directory, Value("rows", 5, "2"));
            AddElement(quad, directory, Value("columns", 5, "2"));
            AddElement(quad, directory, List("tiles", Complex("tile", Value("index", 5, "0"), Value("content", 4, VideoInputUid.ToString("D")))));
            // the public maps: a map layer (its image, canvas and a text label) with the camera's video input on it, which the user may access and edit
            NativeModel.Add(directory, "privileges", NativeModel.New(Guid.NewGuid(), "name", "maps_access", "owner", DirectoryServiceModuleUid, "module", DirectoryServiceModuleUid));
            var layer = NewResource(directory, MapLayerUid, "maplayer", "Floor 1", DirectoryServiceModuleUid, "bkimagepath", "Floor 1.png", "bkfilecrc", "", "bkfileimagetype", "PNG",
                "bkimagesizex", "1024", "bkimagesizey", "768", "canvassizex", "1600", "canvassizey", "1200");
            AddElement(layer, directory, List("labels", MapLabel("Entrance", 100, 60)));
            var videocam = NewResource(directory, MapVideoCamUid, "videocam", "Camera 1", MapLayerUid, "sourceid", VideoInputUid.ToString("D"), "aliasname", "Camera 1",
                "positionx", "400", "positiony", "300", "sizex", "50", "sizey", "50", "rotation", "0", "angsize", "0", "gripsize", "0");
            AddElement(videocam, directory, MapLabel("Camera 1", 400, 340));
            // its field of view: the four points of the client's default, from the camera's right edge (points 0 and 3, which the designer locks)
            var shape = Complex("shape", Strings("pensize", "4", "pencolor", "#FFFF00", "bkcolor", "#FFFF00", "angsize", "0", "trasparency", "50"));
            NativeModel.Add((void*)shape, "elements", (void*)List("vertexes", Complex("vertexpoint", Strings("pointx", "450", "pointy", "300")),
                Complex("vertexpoint", Strings("pointx", "850", "pointy", "220")), Complex("vertexpoint", Strings("pointx", "850", "pointy", "410")), Complex("vertexpoint", Strings("pointx", "450", "pointy", "350"))));
            AddElement(videocam, directory, shape);
            foreach (var map in new[] { (IntPtr)layer, (IntPtr)videocam })
                NativeModel.Add((void*)map, "privileges", NativeModel.New(Guid.NewGuid(), "name", "access", "owner", ((uuid*)map)->g, "module", DirectoryServiceModuleUid));
            var eva = NewModule(EvaPerimeterModuleUid, "Spark.Module.EvaPerimeter");
            NewStatus(eva, EvaPerimeterModuleUid, EvaPerimeterModuleUid, "serverstatus", 7, "AVAILABLE");
            var evaSettingsUid = Guid.NewGuid();
            var evaSettings = NewResource(eva, evaSettingsUid, "evaperimeterserversettings", "Perimeter server", EvaPerimeterModuleUid);
            AddElement(evaSettings, eva, Complex("evaperimeterlicense"));
            // the perimeter licence is not available: the stand-in grants no licence
            NewStatus(evaSettings, evaSettingsUid, EvaPerimeterModuleUid, "licensestatus", 7, "NOT_AVAILABLE");
            return new List<IntPtr> { (IntPtr)bridge, (IntPtr)recorder, (IntPtr)events, (IntPtr)authentication, (IntPtr)directory, (IntPtr)eva };
        }

        internal static Common.Module* NewModule(Guid uid, string name)
        {
            var module = (Common.Module*)NativeHeap.New(24);
            *(uuid*)module = new uuid { g = uid };
            var state = new NativeModule();
            state["name"] = name;
            state["description"] = name;
            NativeHeap.Set(module, state);
            return module;
        }

        private static void* NewResource(Common.Module* module, Guid uid, string type, string name, Guid parent, params string[] elements)
        {
            var resource = NativeModel.New(uid, "type", type, "name", name, "parent", parent, "module", ((uuid*)module)->g, "enabled", true);
            for (int i = 0; i + 1 < elements.Length; i += 2) NativeModel.Add(resource, "elements", NativeModel.NewElement(elements[i], 7, elements[i + 1]));
            NativeModel.Add(module, "resources", resource);
            NativeModel.Adopt(resource, module);
            return resource;
        }

        private static IntPtr Value(string name, int type, string value) { return (IntPtr)NativeModel.NewElement(name, type, value); }

        private static IntPtr Complex(string name, params IntPtr[] children) { return Parent(name, 2, children); }

        /// <summary>String elements, one for each name and value.</summary>
        private static IntPtr[] Strings(params string[] elements)
        {
            var values = new IntPtr[elements.Length / 2];
            for (int i = 0; i < values.Length; i++) values[i] = Value(elements[2 * i], 7, elements[2 * i + 1]);
            return values;
        }

        /// <summary>A map label showing the text at x, y, in the elements 003's MapLabel reads.</summary>
        private static IntPtr MapLabel(string text, int x, int y)
        {
            return Complex("label", Strings("alias", text, "text", text, "rotation", "0", "fontfamily", "Arial", "bold", "false", "italic", "false", "underlined", "false",
                "outlined", "false", "pensize", "14", "pencolor", "#000000", "positionx", x.ToString(), "positiony", y.ToString(), "angsize", "0", "gripsize", "0"));
        }

        private static IntPtr List(string name, params IntPtr[] children) { return Parent(name, 3, children); }

        private static IntPtr Parent(string name, int type, IntPtr[] children)
        {
            var element = NativeModel.NewElement(name, type, "");
            foreach (var child in children) NativeModel.Add(element, "elements", (void*)child);
            return (IntPtr)element;
        }

        private static void AddElement(void* resource, Common.Module* module, IntPtr element)
        {
            NativeModel.Add(resource, "elements", (void*)element);
            NativeModel.Adopt(resource, module);
        }

        private static void NewStatus(void* resource, Guid owner, Guid module, string name, int type, string value)
        {
            NativeModel.Add(resource, "statuses", NativeModel.New(Guid.NewGuid(), "name", name, "owner", owner, "module", module, "type", type, "value", value));
        }

        /// <summary>Tells the connected clients that the alarm of the event changed status (2: signaled, 4: assigned, 8: being managed,
        /// 16: acknowledged), signalled now; an assigned or managed alarm is assigned to the client's own user. The node records
        /// the step (taken by the node; assigned to the first client's user, whom an assignment then finds already assigned).</summary>
        public void SignalAlarm(long key, int status)
        {
            var clients = Clients();
            RecordAlarmStep(key, status, new KeyValuePair<Guid, string>(), (status == 4 || status == 8) && clients.Count > 0 ? User(UserUid(clients[0].Username)) : new KeyValuePair<Guid, string>(), null);
            Announce(clients, key, status, DateTime.UtcNow, client => status == 4 || status == 8 ? new KeyValuePair<Guid, string>(UserUid(client.Username), client.Username) : new KeyValuePair<Guid, string>());
        }

        /// <summary>Sends the clients the alarm status packet of the event's alarm of the key: its category, status, signal time, the camera
        /// (described as the node describes an alarm's resource) and the assignee each client is told.</summary>
        private void Announce(List<NativeClient> clients, long key, int status, DateTime signaled, Func<NativeClient, KeyValuePair<Guid, string>> assignee)
        {
            foreach (var client in clients)
                client.Receive(NativePacket.Request(NativeHeap.New(24), Module1.AlarmStatusId, new uuid { g = EventsModuleUid }, new uuid { g = client.Uid },
                    "key", key, "alarm", EventUid, "category", "Motion", "status", status, "signaled", signaled, "resources", AlarmResources(), "assignee", assignee(client)));
        }

        private Dictionary<Guid, string> AlarmResources()
        {
            return new Dictionary<Guid, string> { { ResourceUid, "<resource uid=\"" + ResourceUid.ToString("D") + "\" name=\"Camera 1\"/>" } };
        }

        /// <summary>
        /// Records a step of the alarm of the key (0: the last alarm, of the node's only event): its status, who took it (none: the
        /// node), the assignee and the comment; the alarm's record takes the status (and the assignee, or the end of an acknowledgement),
        /// the event's assignee follows it. Returns a copy of the alarm's record (null when there is no alarm).
        /// </summary>
        private Dictionary<string, object> RecordAlarmStep(long key, int status, KeyValuePair<Guid, string> by, KeyValuePair<Guid, string> assignee, string comment)
        {
            lock (m_alarms)
            {
                var alarm = m_alarms.LastOrDefault(a => key == 0 || (long)a["key"] == key);
                if (alarm == null && key == 0) return null;
                if (alarm == null) m_alarms.Add(alarm = new Dictionary<string, object>
                {
                    { "key", key }, { "alarm", new KeyValuePair<Guid, string>(EventUid, "<alarm uid=\"" + EventUid.ToString("D") + "\" name=\"Motion alarm\"/>") },
                    { "begin_timestamp", DateTime.UtcNow }, { "category", "Motion" }, { "priority", 1 }, { "resources", AlarmResources() },
                    { "targets", new Dictionary<Guid, string>() }, { "actions", new Dictionary<Guid, string>() },
                    { "steps_description", new Dictionary<ushort, string>() }, { "steps_resolution", new Dictionary<ushort, bool>() },
                });
                alarm["status"] = status;
                if (status == 4 || status == 8) alarm["assignee"] = assignee;
                lock (m_assignees) if (status == 4 || status == 8) m_assignees[EventUid] = assignee.Key; else m_assignees.Remove(EventUid);
                if (status >= 16) alarm["end_timestamp"] = DateTime.UtcNow;
                m_alarmSteps.Add(new Dictionary<string, object>
                {
                    { "key", (long)m_alarmSteps.Count + 1 }, { "alarm_ref_key", alarm["key"] }, { "alarm", alarm["alarm"] }, { "status", status },
                    { "timestamp", DateTime.UtcNow }, { "operator", by }, { "assignee", assignee }, { "comment", comment },
                });
                return new Dictionary<string, object>(alarm);
            }
        }

        private static bool Inside(DateTime time, NativePacket request) { return time >= Time(request["begin"]) && time <= Time(request["end"]); }

        /// <summary>A range's bound: a time, or a native file time (a user's alarms query; all ones: the latest).</summary>
        private static DateTime Time(object bound) { return !(bound is ulong) ? (DateTime)bound : (ulong)bound == ulong.MaxValue ? DateTime.MaxValue : DateTime.FromFileTimeUtc((long)(ulong)bound); }

        /// <summary>
        /// Every stream is recorded in one-minute segments followed by a gap of RecordingGap since
        /// RecordingSince; intervals separated by a gap shorter than the filter are joined.
        /// </summary>
        public List<Tuple<DateTime, DateTime>> RecordedIntervals(DateTime min, DateTime max, TimeSpan filter)
        {
            var intervals = new List<Tuple<DateTime, DateTime>>();
            if (min < RecordingSince) min = RecordingSince;
            var now = DateTime.UtcNow;
            if (max > now) max = now;
            var period = TimeSpan.FromMinutes(1) + RecordingGap;
            var start = RecordingSince.AddTicks((min - RecordingSince).Ticks / period.Ticks * period.Ticks);
            for (; start < max && intervals.Count < 100000; start += period)
            {
                var b = start < min ? min : start;
                var e = start.AddMinutes(1) > max ? max : start.AddMinutes(1);
                if (e <= b) continue;
                if (intervals.Count > 0 && b - intervals[intervals.Count - 1].Item2 < filter)
                    intervals[intervals.Count - 1] = Tuple.Create(intervals[intervals.Count - 1].Item1, e);
                else
                    intervals.Add(Tuple.Create(b, e));
            }
            return intervals;
        }

        public void Dispose()
        {
            lock (s_lock) s_servers.Remove(Port);
            m_listener.Stop();
        }
    }

    /// <summary>A native client: its callbacks, its connection to a node and the packets it sends.</summary>
    public sealed unsafe class NativeClient
    {
        private readonly string m_username;
        public string Username { get { return m_username; } }
        private readonly string m_password;
        private SparkServer m_server;
        private TcpClient m_connection;
        private List<IntPtr> m_modules;
        /// <summary>The nodes of the other clients logged in to the node that this client was told of: their name and type.</summary>
        private readonly Dictionary<Guid, Dictionary<string, object>> m_clientNodes = new Dictionary<Guid, Dictionary<string, object>>();

        public readonly Guid Uid;
        public readonly Dictionary<string, Delegate> Callbacks = new Dictionary<string, Delegate>();
        public readonly HashSet<Guid> Decoding = new HashSet<Guid>();
        public ushort Port;
        public bool NotifyChanges;
        public bool Streaming;
        public bool Running;
        public bool Connected;
        public bool Alive;
        public Spark.Protocol.Client.Client.NetworkConnectionStatus Status;

        internal NativeClient(void* block, Guid uid, string username, string password)
        {
            Uid = uid;
            m_username = username;
            m_password = password;
        }

        /// <summary>What the node tells about itself, once it is alive.</summary>
        public object NodeField(Guid node, string field)
        {
            Dictionary<string, object> fields = null;
            if (m_server == null || !Alive) return null;
            lock (m_clientNodes) if (node != m_server.NodeUid && !m_clientNodes.TryGetValue(node, out fields)) return null;
            object value;
            return (fields ?? m_server.NodeFields).TryGetValue(field, out value) ? value : null;
        }

        /// <summary>The recorded intervals of the stream inside the range, as the node answers them; null unless connected to a node recording that stream.</summary>
        public List<Tuple<DateTime, DateTime>> RecordedIntervals(Guid stream, DateTime min, DateTime max)
        {
            // a still frame's range (min == max) holds the one frame at min when min lies inside a recording
            return Connected && stream == m_server.RecordedStreamUid ? m_server.RecordedIntervals(min, max > min ? max : min.AddTicks(1), TimeSpan.Zero) : null;
        }

        public bool IsNode(Guid node, bool connected)
        {
            return m_server != null && node == m_server.NodeUid && (connected ? Connected : Alive);
        }

        private object Raise(string name, params object[] args)
        {
            Delegate callback;
            if (!Running || !Callbacks.TryGetValue(name, out callback) || callback == null) return null;
            try { return callback.DynamicInvoke(args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); return null; }
        }

        private static object NativeString(string value)
        {
            var block = NativeHeap.New(32);
            NativeHeap.Set(block, value);
            return (IntPtr)block;
        }

        private void RaiseOn(NativeModule module, string name, params object[] args)
        {
            Delegate callback;
            if (!Running || !module.Callbacks.TryGetValue(name, out callback)) return;
            try { callback.DynamicInvoke(args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        private void SetStatus(Spark.Protocol.Client.Client.NetworkConnectionStatus status)
        {
            var old = Status;
            Status = status;
            Raise("connectionstatus", old, status);
        }

        /// <summary>Connects to the node listening on host:port of this machine and runs the handshake.</summary>
        public bool Start(string host, ushort port)
        {
            var server = SparkServer.At(host, port);
            if (server == null) return false;
            m_server = server;
            Port = port;
            m_connection = new TcpClient();
            m_connection.Connect(IPAddress.Loopback, port);
            Running = true;
            ThreadPool.QueueUserWorkItem(_ => Handshake());
            return true;
        }

        private void Handshake()
        {
            var node = new uuid { g = m_server.NodeUid };
            SetStatus(Spark.Protocol.Client.Client.NetworkConnectionStatus.Connecting);
            Alive = true;
            Raise("alive", node);
            var proceed = Raise("authenticate", node) as bool? == true;
            var accepted = proceed ? m_server.Authenticates(m_username, m_password) : false;
            Raise("authenticateresult", node, accepted == true ? Spark.Protocol.Client.authenticateresult_t.authenticated
                : accepted == null ? Spark.Protocol.Client.authenticateresult_t.failed : Spark.Protocol.Client.authenticateresult_t.refused);
            if (accepted != true)
            {
                SetStatus(Spark.Protocol.Client.Client.NetworkConnectionStatus.Disconnected);
                return;
            }
            SetStatus(Spark.Protocol.Client.Client.NetworkConnectionStatus.Connected);
            Connected = true;
            Raise("connected", node);
            Raise("schema", node);
            m_server.Attach(this);
            var built = m_modules = m_server.BuildModules(Uid, m_username);
            // the user holds the privileges the node announces on its modules and resources, before their resources appear (the video stream's live privilege, the recorded stream's playback and export, the maps' access, assigning alarms)
            var acquired = new List<IntPtr>();
            foreach (var block in built)
            {
                acquired.AddRange(NativeModel.Children((void*)block, "privileges"));
                foreach (var resource in NativeHeap.Get<NativeModule>((void*)block).Children("resources"))
                    acquired.AddRange(NativeModel.Children((void*)resource, "privileges"));
            }
            var privileges = (Common.Privilege**)NativeHeap.New((ulong)(sizeof(Common.Privilege*) * Math.Max(1, acquired.Count)));
            for (int i = 0; i < acquired.Count; i++) privileges[i] = (Common.Privilege*)acquired[i];
            Raise("acquiredprivileges", (IntPtr)privileges, acquired.Count, (IntPtr)privileges, 0);
            NativeHeap.Delete(privileges);
            // the modules are told (connected) before their resources, which then appear one by one, parents first
            var resources = new List<List<IntPtr>>();
            foreach (var block in built)
            {
                resources.Add(new List<IntPtr>(NativeHeap.Get<NativeModule>((void*)block).Children("resources")));
                NativeHeap.Get<NativeModule>((void*)block).Children("resources").Clear();
            }
            var modules = (Common.Module**)NativeHeap.New((ulong)(sizeof(Common.Module*) * built.Count));
            for (int i = 0; i < built.Count; i++) modules[i] = (Common.Module*)built[i];
            Raise("config", node, (IntPtr)modules, built.Count);
            NativeHeap.Delete(modules);
            for (int i = 0; i < built.Count; i++)
            {
                var each = NativeHeap.Get<NativeModule>((void*)built[i]);
                foreach (var resource in resources[i])
                {
                    NativeModel.Add((void*)built[i], "resources", (void*)resource);
                    var parent = NativeModel.Get((void*)resource, "parent");
                    RaiseOn(each, "resourceappear", new uuid { g = (Guid)parent }, new uuid { g = ((uuid*)resource)->g });
                }
            }
            var state = NativeHeap.Get<NativeModule>((void*)built[0]);
            var owner = new uuid { g = m_server.ModuleUid };
            RaiseOn(state, "privilegeappear", owner, NativeString(m_server.Privilege));
            RaiseOn(state, "statusappear", owner, NativeString(m_server.Status));
            Raise("privileges", node);
            Raise("statuses", node);
            // the clients logged in to the node see each other
            foreach (var other in m_server.Clients())
                if (other != this) { See(other); other.See(this); }
        }

        /// <summary>
        /// Tells this client (once) of another client logged in to the node: the other's node, a client's node whose module is the
        /// client itself (the SDK's client nodes), and its user's session in the authentication module.
        /// </summary>
        internal void See(NativeClient other)
        {
            var authentication = m_modules == null ? IntPtr.Zero : m_modules.FirstOrDefault(m => ((uuid*)m)->g == m_server.AuthenticationModuleUid);
            lock (m_clientNodes)
            {
                if (!Connected || authentication == IntPtr.Zero || m_clientNodes.ContainsKey(other.Uid)) return;
                m_clientNodes[other.Uid] = new Dictionary<string, object> { { "name", other.Username }, { "type", SparkServer.ClientNodeType } };
            }
            foreach (var session in m_server.AddSession((Common.Module*)authentication, other.Username, other.Uid))
                RaiseOn(NativeHeap.Get<NativeModule>((void*)authentication), "resourceappear", new uuid { g = m_server.AuthenticationModuleUid }, new uuid { g = ((uuid*)session)->g });
            var node = new uuid { g = other.Uid };
            Raise("alive", node);
            var modules = (Common.Module**)NativeHeap.New((ulong)sizeof(Common.Module*));
            modules[0] = SparkServer.NewModule(other.Uid, SparkServer.ClientNodeType);
            Raise("config", node, (IntPtr)modules, 1);
            NativeHeap.Delete(modules);
        }

        /// <summary>A packet the node sends on its own (not an answer).</summary>
        internal void Receive(void* packet)
        {
            if (!Connected) { NativeHeap.Delete(packet); return; }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var handled = Raise("receivepacket", (IntPtr)packet) as bool? == true;
                if (!handled) NativeHeap.Delete(packet);
            });
        }

        /// <summary>Hands the packet to the node; its answer, if the node has one, comes back through the receive callback.</summary>
        public bool Send(NativePacket packet)
        {
            if (!Connected || packet == null) return false;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var answer = m_server.Answer(packet, this);
                if (answer == null) return;
                var handled = Raise("receivepacket", (IntPtr)answer) as bool? == true;
                if (!handled) NativeHeap.Delete(answer);
            });
            return true;
        }

        public void Stop()
        {
            Running = false;
            Connected = false;
            Alive = false;
            if (m_connection != null) m_connection.Close();
            m_connection = null;
            if (m_server != null) m_server.Detach(this);
        }
    }
}
