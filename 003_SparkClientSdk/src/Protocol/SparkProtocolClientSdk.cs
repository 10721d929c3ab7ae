using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    using ProtocolClient = Spark.Protocol.Interop.Client.Client;
    using ProtocolNode = Spark.Protocol.Interop.Client.Node;
    using ProtocolModule = Spark.Protocol.Interop.Client.Module;
    using IpcPacket = Spark.Protocol.Interop.Packet.Ipc.Packet;

    /// <summary>
    /// The online client: it identifies itself, connects to a Spark server network through the protocol
    /// client (009) and keeps the nodes, modules and resources the protocol announces as SDK entities
    /// (nodes from the node callbacks, modules from the node configuration, resources from each module),
    /// firing the <see cref="IClientSdk"/> events as they appear, change and expire.
    /// </summary>
    internal class SparkProtocolClientSdk : IClientSdk
    {
        #region Private & Protected Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(SparkProtocolClientSdk));

        /// <summary>Waiting time of a sent packet beyond its own answer timeout.</summary>
        private static readonly TimeSpan AnswerMargin = TimeSpan.FromSeconds(5);

        private readonly NodesFactory nodesFactory;
        private readonly ModulesFactory modulesFactory;
        private readonly ResourcesFactory resourcesFactory;
        private readonly Export.Factories.ClientFactory exportClientFactory;

        private ProtocolClient protocolClient;

        private readonly Dictionary<Guid, Node> innerNodes = new Dictionary<Guid, Node>();
        private readonly Dictionary<Guid, Module> innerModules = new Dictionary<Guid, Module>();
        private readonly Dictionary<Guid, Resource> innerResources = new Dictionary<Guid, Resource>();
        private readonly Dictionary<Guid, Resource> innerCreatedResources = new Dictionary<Guid, Resource>();
        private readonly Dictionary<Guid, Resource> innerRemovedResources = new Dictionary<Guid, Resource>();
        private readonly Dictionary<KeyValuePair<Guid, string>, Status> innerStatuses = new Dictionary<KeyValuePair<Guid, string>, Status>();
        private readonly HashSet<KeyValuePair<Guid, string>> acquiredPrivileges = new HashSet<KeyValuePair<Guid, string>>();
        private readonly ReaderWriterLockSlim innerLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private ConnectionStatus connectionStatus;
        private bool isFaulted;
        private bool hasChanges;
        private bool canCommitDiscardChanges;
        private bool disposed;

        #endregion

        #region Constructors

        public SparkProtocolClientSdk(NodesFactory nodesFactory, ModulesFactory modulesFactory, ResourcesFactory resourcesFactory, Export.Factories.ClientFactory exportClientFactory)
        {
            this.nodesFactory = nodesFactory;
            this.modulesFactory = modulesFactory;
            this.resourcesFactory = resourcesFactory;
            this.exportClientFactory = exportClientFactory;

            connectionStatus = ConnectionStatus.Disconnected;
            Name = string.Empty;
            Description = string.Empty;
        }

        #endregion

        #region Identity and connection

        public Guid ClientUid { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string ConfigurationPath { get; private set; }
        public bool IsIdentified { get; private set; }
        public bool CanIdentify { get { return IsDisconnected; } }

        public string Ip { get; private set; }
        public ushort Port { get; private set; }
        public string CertificateFilename { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }

        public void Identify(Guid clientId, string configurationPath, string name = "", string description = "")
        {
            if (!CanIdentify)
                throw new InvalidOperationException("The client can be identified only while it is disconnected.");

            ClientUid = clientId == Guid.Empty ? Guid.NewGuid() : clientId;
            ConfigurationPath = configurationPath;
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
            IsIdentified = true;
        }

        public void Connect(string ip, ushort port, string certificateFilename, string username, string password)
        {
            InternalConnect(ip, port, certificateFilename, username, password, false);
        }

        public void SingletonConnect(string ip, ushort port, string certificateFilename, string username, string password)
        {
            InternalConnect(ip, port, certificateFilename, username, password, true);
        }

        public void Connect(string ip, ushort port, string username, string password)
        {
            Connect(ip, port, string.Empty, username, password);
        }

        private void InternalConnect(string ip, ushort port, string certificateFilename, string username, string password, bool singleton)
        {
            if (!IsIdentified)
                throw new InvalidOperationException("Identify the client before connecting.");
            if (!CanConnect)
                throw new InvalidOperationException("The client is already connected or connecting.");

            Ip = ip;
            Port = port;
            CertificateFilename = certificateFilename;
            Username = username;
            Password = password;
            isFaulted = false;

            SetConnectionStatus(ConnectionStatus.TryingToConnect);

            var client = new ProtocolClient(ClientUid, username ?? string.Empty, password ?? string.Empty);
            client.OnAuthenticate += (sender, nodeUid) => true;
            client.OnAuthenticateResult += ProtocolClient_OnAuthenticateResult;
            client.OnConnectionStatus += ProtocolClient_OnConnectionStatus;
            client.OnNodeAlive += ProtocolClient_OnNodeAlive;
            client.OnNodeDead += ProtocolClient_OnNodeDead;
            client.OnNodeConnected += ProtocolClient_OnNodeConnected;
            client.OnNodeDisconnected += ProtocolClient_OnNodeDisconnected;
            client.OnNodeConfig += ProtocolClient_OnNodeConfig;
            client.OnNodeStatuses += ProtocolClient_OnNodeRefresh;
            client.OnNodePrivileges += ProtocolClient_OnNodeRefresh;
            client.OnAcquiredPrivileges += ProtocolClient_OnAcquiredPrivileges;
            client.OnNodeCommitResult += ProtocolClient_OnNodeCommitResult;
            client.OnReceivePacket += ProtocolClient_OnReceivePacket;
            protocolClient = client;

            SetConnectionStatus(ConnectionStatus.Connecting);

            if (!client.Start(ip, port))
            {
                log.WarnFormat("No node answers on {0}:{1}.", ip, port);
                isFaulted = true;
                ReleaseProtocolClient();
                SetConnectionStatus(ConnectionStatus.Disconnected);
                FireOnConnectionError(new ConnectionErrorArgs(singleton ? ConnectionError.ConfigClientSingletonFailure : ConnectionError.NodeNotAvailable));
            }
        }

        public void Disconnect()
        {
            if (!CanDisconnect)
                throw new InvalidOperationException("The client is not connected.");

            SetConnectionStatus(ConnectionStatus.Disconnecting);

            GetInnerResources().ForEach(r => FireOnResourceExpire(new ResourceEventArgs(r, false)));
            GetInnerModules().ForEach(m => FireOnModuleExpire(new ModuleEventArgs(m)));
            GetInnerNodes().ForEach(n => FireOnNodeExpire(new NodeEventArgs(n)));

            ReleaseProtocolClient();
            Clear();

            SetConnectionStatus(ConnectionStatus.Disconnected);
        }

        public bool CanConnect { get { return IsIdentified && IsDisconnected; } }
        public bool CanDisconnect { get { return !IsDisconnected && !IsDisconnecting; } }
        public bool IsConnected { get { return connectionStatus == ConnectionStatus.Connected; } }
        public bool IsConnecting { get { return connectionStatus == ConnectionStatus.Connecting || connectionStatus == ConnectionStatus.TryingToConnect || connectionStatus == ConnectionStatus.PendingConnection; } }
        public bool IsReconnecting { get { return connectionStatus == ConnectionStatus.Reconnecting; } }
        public bool IsDisconnecting { get { return connectionStatus == ConnectionStatus.Disconnecting; } }
        public bool IsDisconnected { get { return connectionStatus == ConnectionStatus.Disconnected; } }
        public bool IsFaulted { get { return isFaulted; } }
        public ConnectionStatus ConnectionStatus { get { return connectionStatus; } }

        private void SetConnectionStatus(ConnectionStatus newStatus)
        {
            var oldStatus = connectionStatus;
            if (oldStatus == newStatus)
                return;
            connectionStatus = newStatus;
            OnConnectionStatusChanged?.Invoke(this, new ConnectionStatusArgs(oldStatus, newStatus));
        }

        private void ReleaseProtocolClient()
        {
            var client = protocolClient;
            protocolClient = null;
            if (client != null)
            {
                innerModules.Values.ToList().ForEach(m => m.DetachProtocolModuleEventHandlers());
                client.Dispose();
            }
        }

        #endregion

        #region Protocol callbacks

        private bool ProtocolClient_OnAuthenticateResult(object sender, Guid nodeUid, Spark.Protocol.Interop.Client.AuthenticateResult result)
        {
            isFaulted = result != Spark.Protocol.Interop.Client.AuthenticateResult.Authenticated;
            switch (result)
            {
                case Spark.Protocol.Interop.Client.AuthenticateResult.Authenticated:
                    SetConnectionStatus(ConnectionStatus.PendingConnection);
                    break;
                case Spark.Protocol.Interop.Client.AuthenticateResult.Refused:
                    FireOnConnectionError(new ConnectionErrorArgs(ConnectionError.AuthenticationWrongCredentials));
                    break;
                case Spark.Protocol.Interop.Client.AuthenticateResult.Timeout:
                    FireOnConnectionError(new ConnectionErrorArgs(ConnectionError.AuthenticationUnavailable));
                    break;
                default:
                    FireOnConnectionError(new ConnectionErrorArgs(ConnectionError.AuthenticationUnknown));
                    break;
            }

            return true;
        }

        private void ProtocolClient_OnConnectionStatus(object sender, Spark.Protocol.Interop.Client.ConnectionStatus oldStatus, Spark.Protocol.Interop.Client.ConnectionStatus newStatus)
        {
            switch (newStatus)
            {
                case Spark.Protocol.Interop.Client.ConnectionStatus.Reconnecting:
                    SetConnectionStatus(ConnectionStatus.Reconnecting);
                    break;
                case Spark.Protocol.Interop.Client.ConnectionStatus.Disconnected:
                    if (!IsDisconnecting && !IsDisconnected && !isFaulted)
                    {
                        GetInnerNodes().ForEach(n => n.SetConnectionStatus(false));
                        SetConnectionStatus(ConnectionStatus.Disconnected);
                    }
                    break;
            }
        }

        private void ProtocolClient_OnNodeAlive(object sender, ProtocolNode protocolNode)
        {
            var node = GetInnerNode(protocolNode.Uid);
            if (node != null)
            {
                node.SetProtocolNode(protocolNode);
                return;
            }

            node = nodesFactory.Create(this, protocolNode);
            if (AddInnerNode(node))
                FireOnNodeAppear(new NodeEventArgs(node));
        }

        private void ProtocolClient_OnNodeDead(object sender, ProtocolNode protocolNode)
        {
            var node = GetInnerNode(protocolNode.Uid);
            if (node == null)
                return;

            node.SetConnectionStatus(false);
            foreach (var module in GetInnerModules(node.Uid).ToList())
            {
                foreach (var resource in GetInnerModuleResources(module.Uid).Select(kvp => kvp.Value).ToList())
                {
                    RemoveInnerResource(resource.Uid);
                    FireOnResourceExpire(new ResourceEventArgs(resource, false));
                }

                RemoveInnerModule(module.Uid);
                module.DetachProtocolModuleEventHandlers();
                FireOnModuleExpire(new ModuleEventArgs(module));
            }

            RemoveInnerNode(node.Uid);
            FireOnNodeExpire(new NodeEventArgs(node));
        }

        private void ProtocolClient_OnNodeConnected(object sender, ProtocolNode protocolNode)
        {
            var node = GetInnerNode(protocolNode.Uid);
            if (node != null)
                node.SetConnectionStatus(true);

            if (!IsConnected)
                SetConnectionStatus(ConnectionStatus.Connected);
        }

        private void ProtocolClient_OnNodeDisconnected(object sender, ProtocolNode protocolNode)
        {
            var node = GetInnerNode(protocolNode.Uid);
            if (node != null)
                node.SetConnectionStatus(false);
        }

        private void ProtocolClient_OnNodeConfig(object sender, ProtocolNode protocolNode, List<ProtocolModule> modules)
        {
            var node = GetInnerNode(protocolNode.Uid);
            if (node == null)
            {
                ProtocolClient_OnNodeAlive(sender, protocolNode);
                node = GetInnerNode(protocolNode.Uid);
            }

            if (node != null)
                node.Refresh(modules);
        }

        private void ProtocolClient_OnNodeRefresh(object sender, ProtocolNode protocolNode)
        {
            GetInnerModules(protocolNode.Uid).ForEach(m => m.Refresh());
        }

        private void ProtocolClient_OnAcquiredPrivileges(object sender, List<Spark.Protocol.Interop.Common.Privilege> added, List<Spark.Protocol.Interop.Common.Privilege> removed)
        {
            innerLock.EnterWriteLock();
            try
            {
                removed?.ForEach(p => acquiredPrivileges.Remove(new KeyValuePair<Guid, string>(p.OwnerUid, p.Name)));
                added?.ForEach(p => acquiredPrivileges.Add(new KeyValuePair<Guid, string>(p.OwnerUid, p.Name)));
            }
            finally
            {
                innerLock.ExitWriteLock();
            }

            GetInnerModules().ForEach(m => m.Refresh());
        }

        private void ProtocolClient_OnNodeCommitResult(object sender, ProtocolNode protocolNode, Dictionary<Guid, Spark.Protocol.Interop.Common.CommitResult> result)
        {
            foreach (var module in GetInnerModules(protocolNode.Uid))
            {
                var uids = new HashSet<Guid>(GetInnerModuleResources(module.Uid).Select(kvp => kvp.Key)) { module.Uid };
                var results = result.Where(kvp => uids.Contains(kvp.Key))
                                    .Select(kvp => new { Result = kvp.Value, Resource = GetInnerResource(kvp.Key) ?? GetInnerRemovedResource(kvp.Key) })
                                    .Where(it => it.Resource != null)
                                    .Select(it => new CommitResult((OperationType)it.Result.Operation, (OperationResult)it.Result.Result, it.Resource, string.Empty, string.Empty)).ToList();
                if (results.Count > 0)
                    module.SetCommitResults(results);
            }
        }

        /// <summary>
        /// Packets a module sends on its own: an alarm's new status goes to the event manager module as
        /// an alarm status change.
        /// </summary>
        private IpcPacket ProtocolClient_OnReceivePacket(object sender, IpcPacket packet)
        {
            var alarmStatus = packet as Spark.Protocol.Interop.Packets.Alarms.AlarmStatus;
            if (alarmStatus != null)
            {
                foreach (var module in GetInnerModules().OfType<EventManagerModule>().ToList())
                    module.FireOnAlarmStatusChanged(new AlarmStatusChangedArgs(new AlarmStatus(this, module, alarmStatus)));
            }

            return null;
        }

        /// <summary>
        /// Builds the modules of a node the configuration announced and drops those it no longer holds.
        /// </summary>
        internal void RefreshNodeInnerModules(Node node, IEnumerable<ProtocolModule> changedModules)
        {
            if (changedModules == null)
                return;

            var announced = changedModules.ToList();
            foreach (var protocolModule in announced)
            {
                var module = GetInnerModule(protocolModule.Uid);
                if (module == null)
                {
                    module = modulesFactory.Create(this, node, protocolModule);
                    if (AddInnerModule(module))
                    {
                        node.FireOnModuleAppear(new ModuleEventArgs(module));
                    }
                }
                else
                {
                    module.SetProtocolModule(protocolModule);
                }

                module.Refresh();
                module.SetConnectionStatus(node.IsConnected || (protocolClient != null && protocolClient.IsNodeConnected(node.Uid)));
            }
        }

        /// <summary>Builds the resources of a module the protocol holds and the SDK does not have yet (parents first).</summary>
        internal void RefreshModuleInnerResources(Module module)
        {
            var protocolModule = module.protocolModule;
            if (protocolModule == null)
                return;

            // a resource created here and not yet committed is added by the CreateResource that made it
            var pending = protocolModule.Resources.Where(r => GetInnerResource(r.Uid) == null && !protocolModule.IsResourceCreated(r.Uid)).ToList();
            var progress = true;
            while (pending.Count > 0 && progress)
            {
                progress = false;
                foreach (var protocolResource in pending.ToList())
                {
                    Resource parent = null;
                    if (protocolResource.Parent != Guid.Empty && protocolResource.Parent != module.Uid)
                    {
                        parent = GetInnerResource(protocolResource.Parent);
                        if (parent == null && pending.Any(r => r.Uid == protocolResource.Parent))
                            continue;
                    }

                    var resource = resourcesFactory.Create(this, module, protocolResource, parent);
                    pending.Remove(protocolResource);
                    progress = true;

                    if (AddInnerResource(resource))
                    {
                        var args = new ResourceEventArgs(resource, false);
                        if (parent != null)
                            parent.FireOnResourceAppear(args);
                        else
                            module.FireOnResourceAppear(args);

                        resource.Refresh();
                        resource.SetConnectionStatus(module.IsConnected);

                        var entityReference = resource as EntityReference;
                        if (entityReference != null)
                            CheckAndCreateEntityFromEntityReference(entityReference);
                    }
                }
            }
        }

        #endregion

        #region Packets

        internal bool SendPacket(IpcPacket packet)
        {
            var client = protocolClient;
            return client != null && packet != null && client.Send(packet);
        }

        internal Task<TSdkPacketAnswer> SendPacket<TSdkPacketAnswer, TProtocolPacketAnswer>(Func<IpcPacket> packetToSendCreateFunc, Func<SendPacketResult<TProtocolPacketAnswer>, TSdkPacketAnswer> responseFunc)
            where TSdkPacketAnswer : Result
            where TProtocolPacketAnswer : IpcPacket
        {
            return PacketsManager.SendPacket(this, packetToSendCreateFunc, responseFunc);
        }

        /// <summary>
        /// Sends the packet and waits for its answer (or its timeout). The answer is given only when it is
        /// of the asked type.
        /// </summary>
        internal SendPacketResult<TProtocolPacketAnswer> SendPacketAndWaitForAnswer<TProtocolPacketAnswer>(IpcPacket packet)
            where TProtocolPacketAnswer : IpcPacket
        {
            var client = protocolClient;
            if (client == null || packet == null)
                return new SendPacketResult<TProtocolPacketAnswer>(false, null);

            IpcPacket answer = null;
            using (var answered = new ManualResetEvent(false))
            {
                Spark.Protocol.Interop.Packet.Ipc.AnswerHandler onAnswer = (sender, result) =>
                {
                    answer = result;
                    answered.Set();
                };
                packet.OnAnswer += onAnswer;
                try
                {
                    if (!client.Send(packet))
                        return new SendPacketResult<TProtocolPacketAnswer>(false, null);

                    var timeout = packet.AnswerTimeouts ? packet.AnswerTimeout + AnswerMargin : TimeSpan.FromMilliseconds(-1);
                    answered.WaitOne(timeout);
                }
                finally
                {
                    packet.OnAnswer -= onAnswer;
                }
            }

            return new SendPacketResult<TProtocolPacketAnswer>(true, answer as TProtocolPacketAnswer);
        }

        internal Task<LogLevelResult> GetLogLevel(Guid uid)
        {
            return SendPacket(
                () => new Spark.Protocol.Interop.Packet.Ipc.LogGetLevel(uid),
                (SendPacketResult<Spark.Protocol.Interop.Packet.Ipc.LogGetLevelAnswer> result) =>
                    result.PacketAnswer != null
                        ? LogLevelResult.FromAnswer(true, (LogLevel)result.PacketAnswer.Level)
                        : LogLevelResult.NoAnswer(result.CommandSent));
        }

        internal Task<CommandResult> SetLogLevel(Guid uid, LogLevel level)
        {
            return SendPacket(
                () => new Spark.Protocol.Interop.Packet.Ipc.LogSetLevel(uid, (ushort)level),
                (SendPacketResult<Spark.Protocol.Interop.Packet.Ipc.LogSetLevelAnswer> result) =>
                    result.PacketAnswer != null
                        ? CommandResult.FromAnswer(result.PacketAnswer.Result)
                        : CommandResult.NoAnswer(result.CommandSent));
        }

        #endregion

        #region Changes

        public bool HasChanges { get { return hasChanges; } }
        public bool CanCommitDiscardChanges { get { return canCommitDiscardChanges; } }

        public Task<ClientCommitResult> CommitChanges()
        {
            var modules = GetInnerModules().Where(m => m.HasChanges).ToList();
            return Task.Factory.StartNew(() =>
                new ClientCommitResult(this, modules.Select(m => m.CommitChanges().Result).ToList()));
        }

        public Task<ClientDiscardResult> DiscardChanges()
        {
            var modules = GetInnerModules().Where(m => m.HasChanges).ToList();
            return Task.Factory.StartNew(() =>
                new ClientDiscardResult(this, modules.Select(m => m.DiscardChanges().Result).ToList()));
        }

        internal void UpdateHasChanges()
        {
            var newValue = GetInnerModules().Any(m => m.HasChanges);
            if (hasChanges != newValue)
            {
                hasChanges = newValue;
                OnHasChanges?.Invoke(this, new ChangesEventArgs(!newValue, newValue));
            }
        }

        internal void UpdateCanCommitDiscardChanges()
        {
            var newValue = GetInnerModules().Any(m => m.CanCommitDiscardChanges);
            if (canCommitDiscardChanges != newValue)
            {
                canCommitDiscardChanges = newValue;
                OnCanCommitDiscardChangesChanged?.Invoke(this, new ChangesEventArgs(!newValue, newValue));
            }
        }

        #endregion

        #region Nodes, modules, resources

        public IEnumerable<INode> Nodes { get { return GetInnerNodes(); } }
        public INode GetNode(Guid uid) { return GetInnerNode(uid); }
        public IEnumerable<INode> ClientNodes { get { return GetInnerNodes().Where(n => GetInnerModule(n.Uid) != null).ToList(); } }
        public IEnumerable<INode> ServerNodes { get { return GetInnerNodes().Where(n => GetInnerModule(n.Uid) == null).ToList(); } }
        public IEnumerable<INode> ConnectedClientNodes { get { return ClientNodes.Where(n => n.IsConnected).ToList(); } }
        public IEnumerable<INode> ConnectedServerNodes { get { return ServerNodes.Where(n => n.IsConnected).ToList(); } }
        public INode LocalClientNode { get { return GetInnerNode(ClientUid); } }
        public IEnumerable<TNode> GetNodes<TNode>() where TNode : INode { return GetInnerNodes().OfType<TNode>().ToList(); }
        public TNode GetNode<TNode>(Guid uid) where TNode : INode { return GetInnerNode(uid) is TNode node ? node : default(TNode); }

        public IEnumerable<IModule> Modules { get { return GetInnerModules(); } }
        public IModule GetModule(Guid uid) { return GetInnerModule(uid); }
        public IModule LocalClientModule { get { return GetInnerModule(ClientUid); } }
        public IEnumerable<TModule> GetModules<TModule>() where TModule : IModule { return GetInnerModules().OfType<TModule>().ToList(); }
        public IEnumerable<IModule> GetModules(string type) { return GetInnerModules().Where(m => m.Is(type)).ToList(); }
        public TModule GetModule<TModule>(Guid uid) where TModule : IModule { return GetInnerModule(uid) is TModule module ? module : default(TModule); }

        public IEnumerable<IResource> Resources { get { return GetInnerResources(); } }
        public IResource GetResource(Guid uid) { return GetInnerResource(uid); }
        public TResource GetResource<TResource>(Guid uid) where TResource : IResource { return GetInnerResource(uid) is TResource resource ? resource : default(TResource); }
        public IEnumerable<TResource> GetResources<TResource>() where TResource : IResource { return GetInnerResources().OfType<TResource>().ToList(); }
        public IEnumerable<IResource> GetResources(string type) { return GetInnerResources(type); }
        public IEnumerable<IResource> GetResources(IEnumerable<Guid> uids) { return uids.Select(GetInnerResource).Where(r => r != null).ToList(); }
        public IEnumerable<TResource> GetResources<TResource>(IEnumerable<Guid> uids) where TResource : IResource { return GetResources(uids).OfType<TResource>().ToList(); }

        private TModule GetActiveModule<TModule>() where TModule : IModule
        {
            var modules = GetModules<TModule>().ToList();
            return modules.FirstOrDefault(m => m.IsConnected) ?? modules.FirstOrDefault();
        }

        public IAuthenticationModule GetActiveAuthenticationModule() { return GetActiveModule<IAuthenticationModule>(); }
        public IEventManagerModule GetActiveEventManagerModule() { return GetActiveModule<IEventManagerModule>(); }
        public IDirectoryServiceModule GetActiveDirectoryServiceModule() { return GetActiveModule<IDirectoryServiceModule>(); }
        public ILicenseModule GetActiveLicenseModule() { return GetActiveModule<ILicenseModule>(); }
        public ICIASBridgeModule GetActiveCIASBridgeModule() { return GetActiveModule<ICIASBridgeModule>(); }
        public INode GetActiveAuthenticationModuleNode() { return GetActiveAuthenticationModule()?.Node; }
        public INode GetActiveEventManagerModuleNode() { return GetActiveEventManagerModule()?.Node; }
        public INode GetActiveDirectoryServiceModuleNode() { return GetActiveDirectoryServiceModule()?.Node; }
        public INode GetActiveLicenseModuleNode() { return GetActiveLicenseModule()?.Node; }

        /// <summary>The session of the logged user, as the active authentication module lists it.</summary>
        public IUserSession GetCurrentUserSession()
        {
            return GetInnerResources<UserSession>().FirstOrDefault(s => string.Equals(s.Name, Username, StringComparison.InvariantCultureIgnoreCase));
        }

        public bool IsPrivilegeAcquired(Guid ownerUid, string name)
        {
            innerLock.EnterReadLock();
            try
            {
                return acquiredPrivileges.Contains(new KeyValuePair<Guid, string>(ownerUid, name));
            }
            finally
            {
                innerLock.ExitReadLock();
            }
        }

        #endregion

        #region Statuses

        private IEnumerable<Status> AllStatuses { get { return Read(() => innerStatuses.Values.ToList()); } }

        private IEntity FindEntity(Guid uid)
        {
            return (IEntity)GetInnerResource(uid) ?? (IEntity)GetInnerModule(uid) ?? GetInnerNode(uid);
        }

        public IEnumerable<string> QueryStatusesCategories() { return AllStatuses.Select(s => s.Category).Distinct().ToList(); }
        public IEnumerable<IStatus> QueryStatusesByCategory(string category) { return AllStatuses.Where(s => s.Category == category).ToList(); }
        public IEnumerable<IStatus> QueryStatusByName(string name) { return AllStatuses.Where(s => s.Name == name).ToList(); }
        public IEnumerable<IEntity> QueryEntitiesByStatusName(string statusName) { return QueryStatusByName(statusName).Select(s => FindEntity(s.OwnerUid)).Where(e => e != null).Distinct().ToList(); }
        public IEnumerable<IEntity> QueryEntitiesByStatus(string uniqueTypeUid) { return AllStatuses.Where(s => s.UniqueTypeUid.ToSdkString() == uniqueTypeUid).Select(s => FindEntity(s.OwnerUid)).Where(e => e != null).Distinct().ToList(); }
        public IEnumerable<IStatus> QueryStatusesByAnalyticSubcategory(string category) { return AllStatuses.Where(s => s.Subcategory == category).ToList(); }
        public IEnumerable<IResource> QueryResourcesByResourceTypeAndName(string resourceType, string eventName) { return GetInnerResources(resourceType).Where(r => r.Name == eventName).ToList(); }
        public IStatus QueryStatusByResourceTypeAndName(string resourceType, string eventName) { return GetInnerResources(resourceType).SelectMany(r => r.GetInnerStatuses()).FirstOrDefault(s => s.Name == eventName); }
        public string QueryStatusFromOwnerUid(string owneruid) { return AllStatuses.Where(s => s.OwnerUid.ToSdkString() == owneruid).Select(s => s.GetStringValue()).FirstOrDefault(); }

        internal void AddInnerStatus(Status status)
        {
            Write(() => innerStatuses[new KeyValuePair<Guid, string>(status.OwnerUid, status.Name)] = status);
        }

        internal void AddInnerStatuses(IEnumerable<Status> statuses)
        {
            statuses.ToList().ForEach(AddInnerStatus);
        }

        internal void RemoveInnerStatus(Status status)
        {
            Write(() => innerStatuses.Remove(new KeyValuePair<Guid, string>(status.OwnerUid, status.Name)));
        }

        internal void RemoveInnerStatuses(IEnumerable<Status> statuses)
        {
            statuses.ToList().ForEach(RemoveInnerStatus);
        }

        #endregion

        #region Network

        public bool CanInviteNetworkNode { get { return IsConnected; } }

        public bool CanInviteThisNetworkNode(string nodeToInviteAddress, ushort nodeToInvitePort)
        {
            return CanInviteNetworkNode && !GetInnerNodes().Any(n => n.AreNodeAddressEquals(nodeToInviteAddress, nodeToInvitePort));
        }

        public Task<NetworkNodeInviteResult> InviteNetworkNode(NetworkInvitationEntity networkEntityToInvite, NetworkInvitationConfiguration configuration, Func<INode, string> onNodeInviteDetinationNodeFQDN = null)
        {
            throw new NotSupportedException("Inviting a node is not available from this client.");
        }

        public bool CanDeleteThisNetworkNode(INode nodeToDelete) { return false; }

        public Task<CommandResult> DeleteNetworkNode(INode nodeToDelete, ResetMode resetMode)
        {
            throw new NotSupportedException("Deleting a node is not available from this client.");
        }

        public bool CanChangeNodeConnectionParameters(INode node) { return false; }

        public Task<CommandResult> ChangeNodeConnectionParameters(INode node, string newIpAddress, ushort newPort, string nodeUsername, string nodePassword)
        {
            throw new NotSupportedException("Changing a node's connection is not available from this client.");
        }

        /// <summary>An export description that entities of this client are copied into.</summary>
        public IExportData CreateExportData()
        {
            return Export.ExportClientSdk.CreateExportData(exportClientFactory, this);
        }

        #endregion

        #region Inner maps

        private List<T> Read<T>(Func<List<T>> read)
        {
            innerLock.EnterReadLock();
            try
            {
                return read();
            }
            finally
            {
                innerLock.ExitReadLock();
            }
        }

        private void Write(System.Action write)
        {
            innerLock.EnterWriteLock();
            try
            {
                write();
            }
            finally
            {
                innerLock.ExitWriteLock();
            }
        }

        private static bool AddTo<T>(Dictionary<Guid, T> map, T item, Guid uid) where T : class
        {
            if (item == null || map.ContainsKey(uid))
                return false;
            map.Add(uid, item);
            return true;
        }

        private void Clear()
        {
            Write(() =>
            {
                innerResources.Clear();
                innerCreatedResources.Clear();
                innerRemovedResources.Clear();
                innerStatuses.Clear();
                innerModules.Clear();
                innerNodes.Clear();
                acquiredPrivileges.Clear();
            });
        }

        internal bool AddInnerNode(Node node) { var added = false; Write(() => added = AddTo(innerNodes, node, node.Uid)); return added; }
        internal bool RemoveInnerNode(Guid uid) { var removed = false; Write(() => removed = innerNodes.Remove(uid)); return removed; }
        internal bool AddInnerModule(Module module) { var added = false; Write(() => added = AddTo(innerModules, module, module.Uid)); return added; }
        internal bool RemoveInnerModule(Guid uid) { var removed = false; Write(() => removed = innerModules.Remove(uid)); return removed; }

        internal bool AddInnerResource(Resource resource)
        {
            var added = false;
            Write(() =>
            {
                added = AddTo(innerResources, resource, resource.Uid);
                if (added)
                    innerRemovedResources.Remove(resource.Uid);
            });
            // a resource the module holds directly is one of the module's own resources (its Devices, Folders, Quads, ...)
            if (added && resource.ParentUid == resource.ModuleUid)
                (resource.Module as Module)?.AddInnerResource(resource);
            return added;
        }

        /// <summary>Takes a resource out of the map and keeps it among the removed ones (a discard can bring it back).</summary>
        internal bool RemoveInnerResource(Guid uid)
        {
            var removed = false;
            Write(() =>
            {
                Resource resource;
                if (innerResources.TryGetValue(uid, out resource))
                {
                    innerResources.Remove(uid);
                    innerRemovedResources[uid] = resource;
                    removed = true;
                }
            });
            RemoveFromModule(uid);
            return removed;
        }

        /// <summary>Takes a resource the module holds directly out of the module's own resources.</summary>
        private void RemoveFromModule(Guid uid)
        {
            foreach (var module in GetInnerModules())
                module.RemoveInnerResource(uid);
        }

        internal bool RemoveInnerResourceDefinitely(Guid uid)
        {
            var removed = false;
            Write(() =>
            {
                removed = innerResources.Remove(uid);
                innerRemovedResources.Remove(uid);
                innerCreatedResources.Remove(uid);
            });
            RemoveFromModule(uid);
            return removed;
        }

        internal bool RemoveInnerResourceFromRemovedResources(Guid uid) { var removed = false; Write(() => removed = innerRemovedResources.Remove(uid)); return removed; }
        internal bool AddInnerCreatedResource(Resource resource) { var added = false; Write(() => added = AddTo(innerCreatedResources, resource, resource.Uid)); return added; }
        internal bool RemoveInnerCreatedResource(Guid uid) { var removed = false; Write(() => removed = innerCreatedResources.Remove(uid)); return removed; }

        internal Resource GetInnerRemovedResource(Guid uid) { return Read(() => innerRemovedResources.TryGetValue(uid, out var resource) ? new List<Resource> { resource } : new List<Resource>()).FirstOrDefault(); }
        internal IEnumerable<IResource> GetInnerRemovedResources(IEnumerable<Guid> uids) { return uids.Select(GetInnerRemovedResource).Where(r => r != null).Cast<IResource>().ToList(); }

        internal IEnumerable<Node> GetInnerNodes() { return Read(() => innerNodes.Values.ToList()); }
        internal Node GetInnerNode(Guid uid) { return Read(() => innerNodes.TryGetValue(uid, out var node) ? new List<Node> { node } : new List<Node>()).FirstOrDefault(); }

        internal IEnumerable<Module> GetInnerModules() { return Read(() => innerModules.Values.ToList()); }
        internal IEnumerable<Module> GetInnerModules(Guid nodeUid) { return GetInnerModules().Where(m => m.NodeUid == nodeUid).ToList(); }
        internal IEnumerable<Module> GetInnerModules(Guid nodeUid, string type) { return GetInnerModules(nodeUid).Where(m => m.Is(type)).ToList(); }
        internal IEnumerable<TModule> GetInnerModules<TModule>(Guid nodeUid) where TModule : Module { return GetInnerModules(nodeUid).OfType<TModule>().ToList(); }
        internal Module GetInnerModule(Guid uid) { return Read(() => innerModules.TryGetValue(uid, out var module) ? new List<Module> { module } : new List<Module>()).FirstOrDefault(); }
        internal TModule GetInnerModule<TModule>(Guid uid) where TModule : Module { return GetInnerModule(uid) as TModule; }

        internal IEnumerable<Resource> GetInnerResources() { return Read(() => innerResources.Values.ToList()); }
        internal IEnumerable<Resource> GetInnerResources(string type) { return GetInnerResources().Where(r => r.Is(type)).ToList(); }
        internal IEnumerable<TResource> GetInnerResources<TResource>() where TResource : Resource { return GetInnerResources().OfType<TResource>().ToList(); }
        internal Resource GetInnerResource(Guid uid) { return Read(() => innerResources.TryGetValue(uid, out var resource) ? new List<Resource> { resource } : new List<Resource>()).FirstOrDefault(); }
        internal TResource GetInnerResource<TResource>(Guid uid) where TResource : Resource { return GetInnerResource(uid) as TResource; }

        internal IEnumerable<Resource> GetInnerNodeResources(Guid nodeUid) { return GetInnerResources().Where(r => r.NodeUid == nodeUid).ToList(); }
        internal IEnumerable<KeyValuePair<Guid, Resource>> GetInnerModuleResources(Guid moduleUid) { return GetInnerResources().Where(r => r.ModuleUid == moduleUid).Select(r => new KeyValuePair<Guid, Resource>(r.Uid, r)).ToList(); }

        /// <summary>All resources under a resource, at any depth.</summary>
        internal IEnumerable<Resource> GetInnerFlatResources(Guid parentUid)
        {
            var all = GetInnerResources().ToList();
            var result = new List<Resource>();
            var parents = new Queue<Guid>(new[] { parentUid });
            while (parents.Count > 0)
            {
                var uid = parents.Dequeue();
                foreach (var child in all.Where(r => r.ParentUid == uid && r.Uid != uid))
                {
                    result.Add(child);
                    parents.Enqueue(child.Uid);
                }
            }
            return result;
        }

        /// <summary>Sets a newly known resource as the parent of the resources that wait for it.</summary>
        internal void SetParentOnOrphanResources(Resource parent)
        {
            GetInnerResources().Where(r => r.ParentUid == parent.Uid && r.Parent == null && r != parent).ToList().ForEach(r => r.SetParent(parent));
        }

        internal IEnumerable<IUser> GetInnerUsersForUsersGroup(Guid groupUid) { return GetInnerResources<User>().Where(u => u.GroupUid == groupUid).ToList(); }
        internal IEnumerable<IPtzController> GetInnerPtzControllersForVideoInput(Guid videoInputUid) { return GetInnerResources<PtzController>().Where(p => p.VideoInputUid == videoInputUid).ToList(); }
        internal IEnumerable<RecordedStream> GetInnerRecordedStreamsFor(Guid streamUid) { return GetInnerResources<RecordedStream>().Where(rs => rs.SourceStreams.Any(ss => ss.StreamUid == streamUid)).ToList(); }
        internal IEnumerable<IAnalyticsStreamPerimeter> GetInnerAnalyticsStreamPerimetersFor(Guid videoStreamUid) { return GetInnerResources<AnalyticsStreamPerimeter>().Where(p => p.SourceVideoStreamUid == videoStreamUid).ToList(); }
        internal IUser GetUser(string name) { return GetInnerResources<User>().FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.InvariantCultureIgnoreCase)); }

        /// <summary>Events whose expression names one of the resources.</summary>
        internal IEnumerable<IEvent> GetInnerEventsWithResourcesInExpression(IEnumerable<Guid> resourceUids)
        {
            var uids = resourceUids.Select(u => u.ToSdkString()).ToList();
            return GetInnerResources<Event>().Where(e => uids.Any(u => (e.Expression ?? string.Empty).IndexOf(u, StringComparison.InvariantCultureIgnoreCase) >= 0)).ToList();
        }

        /// <summary>Events that name one of the resources in their expression or among their alarm's resources.</summary>
        internal IEnumerable<IEvent> GetInnerEventsWithRelatedResources(IEnumerable<Guid> resourceUids)
        {
            var uids = new HashSet<Guid>(resourceUids);
            var inExpression = GetInnerEventsWithResourcesInExpression(uids);
            var inAlarm = GetInnerResources<Event>().Where(e => e.Alarm != null && e.Alarm.Resources.Any(r => uids.Contains(r.Uid)));
            return inExpression.Concat(inAlarm).Distinct().ToList();
        }

        internal IEnumerable<IAction> GetInnerActionsWithRelatedResources(IEnumerable<Guid> resourceUids)
        {
            var uids = new HashSet<Guid>(resourceUids);
            return GetInnerResources<Action>().Where(a =>
                (a is AuxAction && uids.Contains(((AuxAction)a).TargetResource)) ||
                (a is PtzAction && uids.Contains(((PtzAction)a).TargetResource))).Cast<IAction>().ToList();
        }

        internal EntityReference GetInnerEntityReferenceForTarget(Guid targetUid, EntityReferenceCategories category)
        {
            return GetInnerResources<EntityReference>().FirstOrDefault(r => r.TargetUid == targetUid && r.TargetCategory == category);
        }

        /// <summary>
        /// A reference to a node or module the repository knows: the entity is built from it while the
        /// protocol does not announce it itself.
        /// </summary>
        internal void CheckAndCreateEntityFromEntityReference(EntityReference entityReference)
        {
            switch (entityReference.TargetCategory)
            {
                case EntityReferenceCategories.Node:
                    if (GetInnerNode(entityReference.TargetUid) == null)
                    {
                        var node = nodesFactory.Create(this, entityReference);
                        if (AddInnerNode(node))
                            FireOnNodeAppear(new NodeEventArgs(node));
                    }
                    break;
                case EntityReferenceCategories.Module:
                    if (GetInnerModule(entityReference.TargetUid) == null)
                    {
                        var node = GetInnerNode(entityReference.ParentUid) ?? GetInnerNode(entityReference.TargetUid);
                        if (node != null)
                        {
                            var module = modulesFactory.Create(this, node, entityReference);
                            if (AddInnerModule(module))
                                node.FireOnModuleAppear(new ModuleEventArgs(module));
                        }
                    }
                    break;
            }
        }

        internal void CheckAndRemoveEntityFromEntityReference(EntityReference entityReference)
        {
            switch (entityReference.TargetCategory)
            {
                case EntityReferenceCategories.Node:
                    var node = GetInnerNode(entityReference.TargetUid);
                    if (node != null && node.IsCreatedFromEntityReference && RemoveInnerNode(node.Uid))
                        FireOnNodeExpire(new NodeEventArgs(node));
                    break;
                case EntityReferenceCategories.Module:
                    var module = GetInnerModule(entityReference.TargetUid);
                    if (module != null && module.IsCreatedFromEntityReference && RemoveInnerModule(module.Uid))
                        FireOnModuleExpire(new ModuleEventArgs(module));
                    break;
            }
        }

        /// <summary>Devices whose streams the recorder modules of a node record.</summary>
        internal IEnumerable<IDevice> FindRecorderDevices(INode recorderNode)
        {
            return DevicesOf(GetInnerResources<RecordedStream>().Where(rs => rs.NodeUid == recorderNode.Uid));
        }

        /// <summary>Devices whose streams are recorded in an archive.</summary>
        internal IEnumerable<IDevice> FindArchiveDevices(IArchive archive)
        {
            return DevicesOf(GetInnerResources<RecordedStream>().Where(rs => rs.ArchiveUid == archive.Uid));
        }

        /// <summary>Devices whose streams an EVA perimeter node analyses.</summary>
        internal IEnumerable<IDevice> FindEvaPerimeterDevices(INode evaPerimeterNode)
        {
            return GetInnerResources<AnalyticsStreamPerimeter>()
                .Where(p => p.NodeUid == evaPerimeterNode.Uid)
                .Select(p => DeviceOf(GetInnerResource(p.SourceVideoStreamUid))).Where(d => d != null).Distinct().ToList();
        }

        /// <summary>Recorder nodes that record a device's streams.</summary>
        internal IEnumerable<IRecorderNode> FindDeviceRecorders(IDevice device)
        {
            var streamUids = new HashSet<Guid>(GetInnerResources().Where(r => DeviceOf(r) == device).Select(r => r.Uid));
            return GetInnerResources<RecordedStream>()
                .Where(rs => rs.SourceStreams.Any(ss => streamUids.Contains(ss.StreamUid)))
                .Select(rs => GetInnerNode(rs.NodeUid)).OfType<IRecorderNode>().Distinct().ToList();
        }

        internal IEnumerable<ICIASIBSystem> FindCIASIBSystem(INode ciasNode)
        {
            return GetInnerResources<CIASIBSystem>().Where(s => s.NodeUid == ciasNode.Uid).Cast<ICIASIBSystem>().ToList();
        }

        private IEnumerable<IDevice> DevicesOf(IEnumerable<RecordedStream> recordedStreams)
        {
            return recordedStreams.SelectMany(rs => rs.SourceStreams)
                .Select(ss => DeviceOf(GetInnerResource(ss.StreamUid)))
                .Where(d => d != null).Distinct().ToList();
        }

        private IDevice DeviceOf(IResource resource)
        {
            while (resource != null && !(resource is IDevice))
                resource = resource.Parent;
            return resource as IDevice;
        }

        #endregion

        #region Events

        public event ConnectionErrorHandler OnConnectionError;
        public event ConnectionStatusHandler OnConnectionStatusChanged;
        public event ChangesEventHandler OnHasChanges;
        public event ChangesEventHandler OnCanCommitDiscardChangesChanged;
        public event NodeEventHandler OnNodeAppear;
        public event NodeEventHandler OnNodeExpire;
        public event NodeEventHandler OnNodeIsConnectedChanged;
        public event ModuleEventHandler OnModuleAppear;
        public event ModuleEventHandler OnModuleExpire;
        public event ModuleEventHandler OnModuleIsConnectedChanged;
        public event ResourceEventHandler OnResourceAppear;
        public event ResourceEventHandler OnResourceChanging;
        public event ResourceEventHandler OnResourceChanged;
        public event ResourceEventHandler OnResourceExpire;
        public event ResourceEventHandler OnResourceIsConnectedChanged;
        public event PrivilegeChangedEventHandler OnPrivilegeChanged;
        public event StatusEventHandler OnStatusChanged;
        public event EntityEventHandler OnEntityIsConnectedChanged;

        private void FireOnConnectionError(ConnectionErrorArgs e) { OnConnectionError?.Invoke(this, e); }
        internal void FireOnNodeAppear(NodeEventArgs e) { OnNodeAppear?.Invoke(this, e); }
        internal void FireOnNodeExpire(NodeEventArgs e) { OnNodeExpire?.Invoke(this, e); }
        internal void FireOnModuleAppear(ModuleEventArgs e) { OnModuleAppear?.Invoke(this, e); }
        internal void FireOnModuleExpire(ModuleEventArgs e) { OnModuleExpire?.Invoke(this, e); }
        internal void FireOnResourceAppear(ResourceEventArgs e) { OnResourceAppear?.Invoke(this, e); }
        internal void FireOnResourceChanging(ResourceEventArgs e) { OnResourceChanging?.Invoke(this, e); }
        internal void FireOnResourceChanged(ResourceEventArgs e) { OnResourceChanged?.Invoke(this, e); }
        internal void FireOnResourceExpire(ResourceEventArgs e) { OnResourceExpire?.Invoke(this, e); }
        internal void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e) { OnPrivilegeChanged?.Invoke(this, e); }
        internal void FireOnStatusChanged(StatusEventArgs e) { OnStatusChanged?.Invoke(this, e); }

        internal void FireOnEntityIsConnectedChanged(EntityEventArgs e)
        {
            if (e.Entity is INode node)
                OnNodeIsConnectedChanged?.Invoke(this, new NodeEventArgs(node));
            else if (e.Entity is IModule module)
                OnModuleIsConnectedChanged?.Invoke(this, new ModuleEventArgs(module));
            else if (e.Entity is IResource resource)
                OnResourceIsConnectedChanged?.Invoke(this, new ResourceEventArgs(resource, false));
            OnEntityIsConnectedChanged?.Invoke(this, e);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            ReleaseProtocolClient();
            Clear();
        }

        public override string ToString()
        {
            return string.Format("Client {0} ({1}:{2})", Name, Ip, Port);
        }

        #endregion
    }
}
