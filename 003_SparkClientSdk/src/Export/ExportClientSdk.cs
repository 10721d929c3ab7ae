using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using log4net;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using Spark.Utils.CryptoService;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// The offline client: nodes, modules and resources of an exported package, kept in its
    /// configuration document (config.xml). It also builds that document (<see cref="IExportData"/>).
    /// Connecting loads the document named by the configuration path and logs in with the
    /// package's own users; operations that need a server are not supported.
    /// </summary>
    internal class ExportClientSdk : IClientSdk, IExportData
    {
        #region Private & Protected Fields

        private static readonly ILog log = LogManager.GetLogger("Spark.Export");

        private const string RootElementName = "export";

        private readonly ClientFactory clientFactory;
        private readonly NodesFactory nodesFactory;
        private readonly ModulesFactory modulesFactory;
        private readonly ResourcesFactory resourcesFactory;
        private readonly ISimmetricCryptoService cryptoService;

        internal XmlDocument xmlDocument;
        internal XmlElement xmlElement;

        private readonly Dictionary<Guid, Node> innerNodes = new Dictionary<Guid, Node>();
        private readonly Dictionary<Guid, Module> innerModules = new Dictionary<Guid, Module>();
        private readonly Dictionary<Guid, Resource> innerResources = new Dictionary<Guid, Resource>();
        private readonly ReaderWriterLockSlim innerLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private ConnectionStatus connectionStatus;
        private UserSession currentUserSession;
        private bool hasChanges;
        private bool canCommitDiscardChanges;
        private bool disposed;

        #endregion

        #region Constructors

        public ExportClientSdk(ClientFactory clientFactory, NodesFactory nodesFactory, ModulesFactory modulesFactory, ResourcesFactory resourcesFactory, ISimmetricCryptoService cryptoService)
        {
            this.clientFactory = clientFactory;
            this.nodesFactory = nodesFactory;
            this.modulesFactory = modulesFactory;
            this.resourcesFactory = resourcesFactory;
            this.cryptoService = cryptoService;

            xmlDocument = new XmlDocument();
            xmlElement = xmlDocument.CreateElement(RootElementName);
            xmlDocument.AppendChild(xmlElement);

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
        public bool CanIdentify { get { return !IsIdentified && IsDisconnected; } }

        public string Ip { get; private set; }
        public ushort Port { get; private set; }
        public string CertificateFilename { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }

        public void Identify(Guid clientId, string configurationPath, string name = "", string description = "")
        {
            if (!CanIdentify)
                throw new InvalidOperationException("The export client is already identified or is not disconnected.");

            ClientUid = clientId;
            ConfigurationPath = configurationPath;
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
            IsIdentified = true;
        }

        void IExportData.Identify(Guid clientId, string name, string description)
        {
            ClientUid = clientId;
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
            IsIdentified = true;
        }

        public void Connect(string ip, ushort port, string certificateFilename, string username, string password)
        {
            if (!IsIdentified)
                throw new InvalidOperationException("Identify the export client before connecting.");
            if (!CanConnect)
                throw new InvalidOperationException("The export client is already connected.");

            Ip = ip;
            Port = port;
            CertificateFilename = certificateFilename;
            Username = username;
            Password = password;

            SetConnectionStatus(ConnectionStatus.TryingToConnect);
            SetConnectionStatus(ConnectionStatus.Connecting);

            try
            {
                Load(ConfigurationPath);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Cannot load the exported package '{0}'.", ConfigurationPath), ex);
                Clear();
                FireOnConnectionError(new ConnectionErrorArgs(ConnectionError.NodeNotAvailable));
                SetConnectionStatus(ConnectionStatus.Disconnected);
                return;
            }

            // the package's own player user is the only one that can log in
            var user = GetInnerResources<User>().FirstOrDefault(u => u.Name == username);
            if (user == null || user.Password != (password ?? string.Empty))
            {
                Clear();
                FireOnConnectionError(new ConnectionErrorArgs(ConnectionError.AuthenticationWrongCredentials));
                SetConnectionStatus(ConnectionStatus.Disconnected);
                return;
            }

            SetConnectionStatus(ConnectionStatus.PendingConnection);

            GetInnerNodes().ForEach(n => FireOnNodeAppear(new NodeEventArgs(n)));
            GetInnerModules().ForEach(m => FireOnModuleAppear(new ModuleEventArgs(m)));
            GetInnerResources().ForEach(r => FireOnResourceAppear(new ResourceEventArgs(r, false)));

            GetInnerNodes().ForEach(n => n.SetConnectionStatus(true));
            GetInnerModules().ForEach(m => m.SetConnectionStatus(true));
            GetInnerResources().ForEach(r => r.SetConnectionStatus(true));

            var authenticationModule = GetInnerModules().OfType<AuthenticationModule>().FirstOrDefault();
            if (authenticationModule != null)
            {
                currentUserSession = authenticationModule.CreateUserSession(user);
            }

            SetConnectionStatus(ConnectionStatus.Connected);
        }

        public void SingletonConnect(string ip, ushort port, string certificateFilename, string username, string password)
        {
            Connect(ip, port, certificateFilename, username, password);
        }

        public void Connect(string ip, ushort port, string username, string password)
        {
            Connect(ip, port, string.Empty, username, password);
        }

        public void Disconnect()
        {
            if (!CanDisconnect)
                throw new InvalidOperationException("The export client is not connected.");

            SetConnectionStatus(ConnectionStatus.Disconnecting);

            GetInnerResources().ForEach(r => FireOnResourceExpire(new ResourceEventArgs(r, false)));
            GetInnerModules().ForEach(m => FireOnModuleExpire(new ModuleEventArgs(m)));
            GetInnerNodes().ForEach(n => FireOnNodeExpire(new NodeEventArgs(n)));
            Clear();

            SetConnectionStatus(ConnectionStatus.Disconnected);
        }

        public bool CanConnect { get { return IsDisconnected; } }
        public bool CanDisconnect { get { return IsConnected; } }
        public bool IsConnected { get { return connectionStatus == ConnectionStatus.Connected; } }
        public bool IsConnecting { get { return connectionStatus == ConnectionStatus.Connecting || connectionStatus == ConnectionStatus.TryingToConnect || connectionStatus == ConnectionStatus.PendingConnection; } }
        public bool IsReconnecting { get { return connectionStatus == ConnectionStatus.Reconnecting; } }
        public bool IsDisconnecting { get { return connectionStatus == ConnectionStatus.Disconnecting; } }
        public bool IsDisconnected { get { return connectionStatus == ConnectionStatus.Disconnected; } }
        public bool IsFaulted { get { return false; } }
        public ConnectionStatus ConnectionStatus { get { return connectionStatus; } }

        private void SetConnectionStatus(ConnectionStatus newStatus)
        {
            var oldStatus = connectionStatus;
            if (oldStatus == newStatus)
                return;
            connectionStatus = newStatus;
            OnConnectionStatusChanged?.Invoke(this, new ConnectionStatusArgs(oldStatus, newStatus));
        }

        #endregion

        #region Changes

        public bool HasChanges { get { return hasChanges; } }
        public bool CanCommitDiscardChanges { get { return canCommitDiscardChanges; } }

        public Task<ClientCommitResult> CommitChanges()
        {
            var modules = GetInnerModules().ToList();
            return Task.Factory.StartNew(() =>
                new ClientCommitResult(this, modules.Select(m => m.CommitChanges().Result).ToList()));
        }

        public Task<ClientDiscardResult> DiscardChanges()
        {
            var modules = GetInnerModules().ToList();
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
        public IEnumerable<INode> ClientNodes { get { return Enumerable.Empty<INode>(); } }
        public IEnumerable<INode> ServerNodes { get { return Nodes; } }
        public IEnumerable<INode> ConnectedClientNodes { get { return Enumerable.Empty<INode>(); } }
        public IEnumerable<INode> ConnectedServerNodes { get { return Nodes.Where(n => n.IsConnected); } }
        public INode LocalClientNode { get { return null; } }
        public IEnumerable<TNode> GetNodes<TNode>() where TNode : INode { return GetInnerNodes().OfType<TNode>(); }
        public TNode GetNode<TNode>(Guid uid) where TNode : INode { return GetInnerNode(uid) is TNode node ? node : default(TNode); }

        public IEnumerable<IModule> Modules { get { return GetInnerModules(); } }
        public IModule GetModule(Guid uid) { return GetInnerModule(uid); }
        public IModule LocalClientModule { get { return null; } }
        public IEnumerable<TModule> GetModules<TModule>() where TModule : IModule { return GetInnerModules().OfType<TModule>(); }
        public IEnumerable<IModule> GetModules(string type) { return GetInnerModules().Where(m => m.Is(type)); }
        public TModule GetModule<TModule>(Guid uid) where TModule : IModule { return GetInnerModule(uid) is TModule module ? module : default(TModule); }

        public IEnumerable<IResource> Resources { get { return GetInnerResources(); } }
        public IResource GetResource(Guid uid) { return GetInnerResource(uid); }
        public TResource GetResource<TResource>(Guid uid) where TResource : IResource { return GetInnerResource(uid) is TResource resource ? resource : default(TResource); }
        public IEnumerable<TResource> GetResources<TResource>() where TResource : IResource { return GetInnerResources().OfType<TResource>(); }
        public IEnumerable<IResource> GetResources(string type) { return GetInnerResources(type); }
        public IEnumerable<IResource> GetResources(IEnumerable<Guid> uids) { return uids.Select(GetInnerResource).Where(r => r != null).ToList(); }
        public IEnumerable<TResource> GetResources<TResource>(IEnumerable<Guid> uids) where TResource : IResource { return GetResources(uids).OfType<TResource>(); }

        public IAuthenticationModule GetActiveAuthenticationModule() { return GetModules<IAuthenticationModule>().FirstOrDefault(); }
        public IEventManagerModule GetActiveEventManagerModule() { return GetModules<IEventManagerModule>().FirstOrDefault(); }
        public IDirectoryServiceModule GetActiveDirectoryServiceModule() { return GetModules<IDirectoryServiceModule>().FirstOrDefault(); }
        public ILicenseModule GetActiveLicenseModule() { return GetModules<ILicenseModule>().FirstOrDefault(); }
        public ICIASBridgeModule GetActiveCIASBridgeModule() { return GetModules<ICIASBridgeModule>().FirstOrDefault(); }
        public INode GetActiveAuthenticationModuleNode() { return GetActiveAuthenticationModule()?.Node; }
        public INode GetActiveEventManagerModuleNode() { return GetActiveEventManagerModule()?.Node; }
        public INode GetActiveDirectoryServiceModuleNode() { return GetActiveDirectoryServiceModule()?.Node; }
        public INode GetActiveLicenseModuleNode() { return GetActiveLicenseModule()?.Node; }

        public IUserSession GetCurrentUserSession() { return currentUserSession; }

        public bool IsPrivilegeAcquired(Guid ownerUid, string name)
        {
            AbstractResource owner = GetInnerModule(ownerUid);
            if (owner == null)
                owner = GetInnerResource(ownerUid);
            var privilege = owner != null ? owner.GetInnerPrivilege(name) : null;
            return privilege != null && privilege.IsAcquired;
        }

        #endregion

        #region Statuses

        private IEnumerable<IStatus> AllStatuses
        {
            get
            {
                return GetInnerModules().Cast<AbstractResource>().Concat(GetInnerResources())
                    .SelectMany(e => e.GetInnerStatuses()).ToList();
            }
        }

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

        #endregion

        #region Network (needs a server)

        public bool CanInviteNetworkNode { get { return false; } }
        public bool CanInviteThisNetworkNode(string nodeToInviteAddress, ushort nodeToInvitePort) { return false; }
        public Task<NetworkNodeInviteResult> InviteNetworkNode(NetworkInvitationEntity networkEntityToInvite, NetworkInvitationConfiguration configuration, Func<INode, string> onNodeInviteDetinationNodeFQDN = null) { throw new NotSupportedException(); }
        public bool CanDeleteThisNetworkNode(INode nodeToDelete) { return false; }
        public Task<CommandResult> DeleteNetworkNode(INode nodeToDelete, ResetMode resetMode) { throw new NotSupportedException(); }
        public bool CanChangeNodeConnectionParameters(INode node) { return false; }
        public Task<CommandResult> ChangeNodeConnectionParameters(INode node, string newIpAddress, ushort newPort, string nodeUsername, string nodePassword) { throw new NotSupportedException(); }

        public IExportData CreateExportData()
        {
            return CreateExportData(clientFactory, this);
        }

        /// <summary>
        /// A new export description that holds the source client's active authentication and directory
        /// service modules (with their nodes): the export fills them with its player user and group and
        /// with the quads the player opens.
        /// </summary>
        internal static IExportData CreateExportData(ClientFactory clientFactory, IClientSdk source)
        {
            IExportData exportData = clientFactory.Create();
            var authenticationModule = source.GetActiveAuthenticationModule();
            if (authenticationModule != null)
                exportData.AddModuleFromExistingOne(authenticationModule);
            var directoryServiceModule = source.GetActiveDirectoryServiceModule();
            if (directoryServiceModule != null)
                exportData.AddModuleFromExistingOne(directoryServiceModule);
            return exportData;
        }

        #endregion

        #region IExportData

        public INode AddNodeFromExistingOne(INode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            var existing = GetInnerNode(node.Uid);
            if (existing != null)
                return existing;

            var exportNode = nodesFactory.Create(this, node.Type);
            exportNode.CopyFrom(node);
            AddInnerNode(exportNode);
            return exportNode;
        }

        public IModule AddModuleFromExistingOne(IModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");

            var existing = GetInnerModule(module.Uid);
            if (existing != null)
                return existing;

            var exportNode = (Node)AddNodeFromExistingOne(module.Node);
            var exportModule = modulesFactory.Create(this, exportNode, module.Type);
            exportModule.CopyFrom(module);
            AddInnerModule(exportModule);
            return exportModule;
        }

        public IResource AddResourceFromExistingOne(IResource resource)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");

            var existing = GetInnerResource(resource.Uid);
            if (existing != null)
                return existing;

            var exportModule = (Module)AddModuleFromExistingOne(resource.Module);
            var exportParent = resource.Parent != null ? GetInnerResource(resource.Parent.Uid) : null;
            var exportResource = resourcesFactory.Create(this, exportModule, resource.Type, exportParent);
            exportResource.CopyFrom(resource);
            AddInnerResource(exportResource);
            // a device comes with its video inputs and their video streams, which the export's quad tiles and recorded streams name
            var device = resource as IDevice;
            if (device != null)
            {
                foreach (var videoInput in device.VideoInputs)
                {
                    AddResourceFromExistingOne(videoInput);
                    foreach (var videoStream in videoInput.VideoStreams)
                        AddResourceFromExistingOne(videoStream);
                }
            }
            return exportResource;
        }

        public void CopyStatuses(IModule src, IModule dst) { ((Module)dst).CopyStatusesFrom(src); }
        public void CopyPrivileges(IModule src, IModule dst) { ((Module)dst).CopyPrivilegesFrom(src); }
        public void CopyStatuses(IResource src, IResource dst) { ((Resource)dst).CopyStatusesFrom(src); }
        public void CopyPrivileges(IResource src, IResource dst) { ((Resource)dst).CopyPrivilegesFrom(src); }

        public void Serialize(string filename)
        {
            xmlDocument.Save(filename);
        }

        #endregion

        #region Loading

        private void Load(string filename)
        {
            var document = new XmlDocument();
            document.Load(filename);
            if (document.DocumentElement == null)
                throw new InvalidOperationException("The exported package has no root element.");

            Clear();
            xmlDocument = document;
            xmlElement = document.DocumentElement;

            var nodesRoot = xmlElement["nodes"];
            if (nodesRoot != null)
            {
                foreach (var element in nodesRoot.ChildNodes.OfType<XmlElement>())
                {
                    var node = nodesFactory.Create(this, element, TypeOf<NodeTypeAttribute>(element.Name, a => a.Type));
                    AddInnerNode(node);
                }
            }

            var modulesRoot = xmlElement["modules"];
            if (modulesRoot != null)
            {
                foreach (var element in modulesRoot.ChildNodes.OfType<XmlElement>())
                {
                    var node = GetInnerNode(ReadGuid(element, "node"));
                    if (node == null)
                        continue;
                    var parentUid = ReadGuid(element, "parent");
                    var module = modulesFactory.Create(this, element, node, TypeOf<ModuleTypeAttribute>(element.Name, a => a.Type));
                    module.ParentUid = parentUid;
                    AddInnerModule(module);
                }
            }

            var resourcesRoot = xmlElement["resources"];
            if (resourcesRoot != null)
            {
                // a resource is built once its module and its parent resource stand
                var pending = resourcesRoot.ChildNodes.OfType<XmlElement>().ToList();
                bool progress = true;
                while (pending.Count > 0 && progress)
                {
                    progress = false;
                    foreach (var element in pending.ToList())
                    {
                        var module = GetInnerModule(ReadGuid(element, "module"));
                        if (module == null)
                        {
                            pending.Remove(element);
                            continue;
                        }

                        var parentUid = ReadGuid(element, "parent");
                        Resource parent = null;
                        if (parentUid != module.Uid)
                        {
                            parent = GetInnerResource(parentUid);
                            if (parent == null && pending.Any(e => ReadGuid(e, "uid") == parentUid))
                                continue;
                        }

                        var resource = resourcesFactory.Create(this, element, module, TypeOf<ResourceTypeAttribute>(element.Name, a => a.Type), parent);
                        resource.ParentUid = parentUid;
                        AddInnerResource(resource);
                        pending.Remove(element);
                        progress = true;
                    }
                }
            }
        }

        /// <summary>
        /// The entity type written as an element name (white spaces taken out) back to the type name
        /// the factories look up.
        /// </summary>
        private static string TypeOf<TAttribute>(string elementName, Func<TAttribute, string> typeOfAttribute) where TAttribute : Attribute
        {
            foreach (var type in typeof(ExportClientSdk).Assembly.GetTypes())
            {
                if (type.Namespace == null || !type.Namespace.Contains("Export"))
                    continue;
                var attribute = type.GetCustomAttribute<TAttribute>(false);
                if (attribute != null && typeOfAttribute(attribute).TrimAllWhiteSpaces() == elementName)
                    return typeOfAttribute(attribute);
            }

            return elementName;
        }

        private static Guid ReadGuid(XmlElement element, string name)
        {
            var child = element[name];
            return child != null ? child.InnerText.ToSdkGuid() : Guid.Empty;
        }

        private void Clear()
        {
            currentUserSession = null;
            innerLock.EnterWriteLock();
            try
            {
                innerResources.Clear();
                innerModules.Clear();
                innerNodes.Clear();
            }
            finally
            {
                innerLock.ExitWriteLock();
            }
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

        internal bool AddInnerNode(Node node)
        {
            innerLock.EnterWriteLock();
            try
            {
                if (node == null || innerNodes.ContainsKey(node.Uid))
                    return false;
                innerNodes.Add(node.Uid, node);
                return true;
            }
            finally
            {
                innerLock.ExitWriteLock();
            }
        }

        internal bool AddInnerModule(Module module)
        {
            innerLock.EnterWriteLock();
            try
            {
                if (module == null || innerModules.ContainsKey(module.Uid))
                    return false;
                innerModules.Add(module.Uid, module);
                return true;
            }
            finally
            {
                innerLock.ExitWriteLock();
            }
        }

        internal bool AddInnerResource(Resource resource)
        {
            innerLock.EnterWriteLock();
            try
            {
                if (resource == null || innerResources.ContainsKey(resource.Uid))
                    return false;
                innerResources.Add(resource.Uid, resource);
                return true;
            }
            finally
            {
                innerLock.ExitWriteLock();
            }
        }

        internal bool RemoveInnerResource(Guid uid)
        {
            innerLock.EnterWriteLock();
            try
            {
                return innerResources.Remove(uid);
            }
            finally
            {
                innerLock.ExitWriteLock();
            }
        }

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

        internal IEnumerable<Resource> GetInnerResources(Guid parentUid) { return GetInnerResources().Where(r => r.ParentUid == parentUid).ToList(); }

        internal IEnumerable<Resource> GetInnerResources(Guid parentUid, string type) { return GetInnerResources(parentUid).Where(r => r.Is(type)).ToList(); }

        internal IEnumerable<TResource> GetInnerResources<TResource>() where TResource : Resource { return GetInnerResources().OfType<TResource>().ToList(); }

        internal IEnumerable<TResource> GetInnerResources<TResource>(Guid parentUid) where TResource : Resource { return GetInnerResources(parentUid).OfType<TResource>().ToList(); }

        internal Resource GetInnerResource(Guid uid) { return Read(() => innerResources.TryGetValue(uid, out var resource) ? new List<Resource> { resource } : new List<Resource>()).FirstOrDefault(); }

        internal TResource GetInnerResource<TResource>(Guid uid) where TResource : Resource { return GetInnerResource(uid) as TResource; }

        internal IEnumerable<Resource> GetInnerNodeResources(Guid nodeUid) { return GetInnerResources().Where(r => r.NodeUid == nodeUid).ToList(); }

        internal IEnumerable<KeyValuePair<Guid, Resource>> GetInnerModuleResources(Guid moduleUid) { return GetInnerResources().Where(r => r.ModuleUid == moduleUid).Select(r => new KeyValuePair<Guid, Resource>(r.Uid, r)).ToList(); }

        internal IEnumerable<IUser> GetInnerUsersForUsersGroup(Guid groupUid) { return GetInnerResources<User>().Where(u => u.GroupUid == groupUid).ToList(); }

        internal IEnumerable<IPtzController> GetInnerPtzControllersForVideoInput(Guid videoInputUid) { return GetInnerResources<PtzController>().Where(p => p.VideoInputUid == videoInputUid).ToList(); }

        internal IEnumerable<IRecordedStream> GetInnerRecordedStreamsFor(IEnumerable<Guid> streamUids)
        {
            var uids = new HashSet<Guid>(streamUids);
            return GetInnerResources().OfType<IRecordedStream>().Where(rs => rs.SourceStreams.Any(ss => uids.Contains(ss.StreamUid))).ToList();
        }

        internal IEnumerable<IAnalyticsStreamPerimeter> GetInnerAnalyticsStreamPerimetersFor(Guid videoStreamUid)
        {
            return GetInnerResources().OfType<IAnalyticsStreamPerimeter>().Where(p => p.SourceVideoStreamUid == videoStreamUid).ToList();
        }

        internal IUser GetUser(string name) { return GetInnerResources<User>().FirstOrDefault(u => u.Name == name); }

        /// <summary>Devices whose streams the recorder modules of a node record.</summary>
        internal IEnumerable<IDevice> FindRecorderDevices(INode recorderNode)
        {
            var recordedStreams = GetInnerResources().OfType<IRecordedStream>().Where(rs => rs.Node != null && rs.Node.Uid == recorderNode.Uid);
            return DevicesOf(recordedStreams);
        }

        /// <summary>Devices whose streams are recorded in an archive.</summary>
        internal IEnumerable<IDevice> FindArchiveDevices(IArchive archive)
        {
            var recordedStreams = GetInnerResources().OfType<IRecordedStream>().Where(rs => rs.ArchiveUid == archive.Uid);
            return DevicesOf(recordedStreams);
        }

        /// <summary>Devices whose streams an EVA perimeter node analyses.</summary>
        internal IEnumerable<IDevice> FindEvaPerimeterDevices(INode evaPerimeterNode)
        {
            return GetInnerResources().OfType<IAnalyticsStreamPerimeter>()
                .Where(p => p.Node != null && p.Node.Uid == evaPerimeterNode.Uid)
                .Select(p => p.SourceVideoStream).Where(vs => vs != null)
                .Select(vs => DeviceOf(GetInnerResource(vs.Uid))).Where(d => d != null).Distinct().ToList();
        }

        /// <summary>Recorder nodes that record a device's streams.</summary>
        internal IEnumerable<IRecorderNode> FindDeviceRecorders(IDevice device)
        {
            var streamUids = new HashSet<Guid>(GetInnerResources().Where(r => DeviceOf(r) == device).Select(r => r.Uid));
            return GetInnerResources().OfType<IRecordedStream>()
                .Where(rs => rs.SourceStreams.Any(ss => streamUids.Contains(ss.StreamUid)))
                .Select(rs => rs.Node).OfType<IRecorderNode>().Distinct().ToList();
        }

        internal IEnumerable<ICIASIBSystem> FindCIASIBSystem(INode ciasNode)
        {
            return GetInnerResources().OfType<ICIASIBSystem>().Where(s => s.Node != null && s.Node.Uid == ciasNode.Uid).ToList();
        }

        private IEnumerable<IDevice> DevicesOf(IEnumerable<IRecordedStream> recordedStreams)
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
            Clear();
        }

        public override string ToString()
        {
            return string.Format("Export client {0} ({1})", Name, ConfigurationPath);
        }

        #endregion
    }
}
