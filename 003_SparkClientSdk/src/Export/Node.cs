/*
 * Represents a network node read from an exported XML package. Its address, ports, build number
 * and router are kept as child elements of the node's XML element and read back through typed
 * properties. Modules and resources are looked up through the owning client, keyed by this node's
 * Uid. Module appear and expire notifications go first to this node's subscribers and then to the
 * client. A lost connection is passed down to every module of the node, and operations that need a
 * live server throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal class Node : Entity, INode
    {
        #region Private Fields

        private bool disposed;

        #endregion

        #region Constructors

        public Node() : base()
        {
            disposed = false;
        }

        /// <summary>
        /// InternalInitialize receives the client and XML element first, and ParentUid is assigned
        /// only after it has run, so the node's parent is whatever ClientUid holds at that point.
        /// </summary>
        public void Initialize(ExportClientSdk client, XmlElement xmlElement)
        {
            InternalInitialize(client, xmlElement);
            ParentUid = ClientUid;
        }

        /// <summary>
        /// Copies the base entity fields and then the seven node-specific values. The type check
        /// comes first, so a non-INode, including null because the as cast yields null, throws
        /// ArgumentException before anything is copied.
        /// </summary>
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var originalNode = originalEntity as INode;

            if (originalNode == null)
            {
                throw new ArgumentException("Cannot initialize node from entity if the entity is not an INode.");
            }

            base.CopyPropertiesFrom(originalEntity);

            Address = originalNode.Address;
            IpAddress = originalNode.IpAddress;
            HostName = originalNode.HostName;
            ServerPort = originalNode.ServerPort;
            StreamingPort = originalNode.StreamingPort;
            BuildNumber = originalNode.BuildNumber;
            RouterUid = originalNode.RouterUid;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Prefers the type name that TypeExtensions.GetNodeType reports for the runtime class;
        /// when that is null, empty or whitespace it falls back to the XML element's tag name.
        /// </summary>
        public override string Type
        {
            get
            {
                var type = TypeExtensions.GetNodeType(GetType());
                return !string.IsNullOrWhiteSpace(type) ? type : xmlElement.Name;
            }
        }

        /// <summary>
        /// A node's child entities are its modules, so each read delegates to Modules and reflects
        /// the client's current lookup.
        /// </summary>
        public override IEnumerable<IEntity> Entities
        {
            get
            {
                return Modules;
            }
        }

        /// <summary>
        /// A missing element reads as an empty string; the setter is internal, so only SDK code can
        /// change the stored XML.
        /// </summary>
        [ElementName("address")]
        public string Address
        {
            get
            {
                return GetElementValue(() => Address, "");
            }
            internal set
            {
                SetElementValue(() => Address, value);
            }
        }

        [ElementName("ipaddress")]
        public string IpAddress
        {
            get
            {
                return GetElementValue(() => IpAddress, "");
            }
            internal set
            {
                SetElementValue(() => IpAddress, value);
            }
        }

        [ElementName("hostname")]
        public string HostName
        {
            get
            {
                return GetElementValue(() => HostName, "");
            }
            internal set
            {
                SetElementValue(() => HostName, value);
            }
        }

        public string DisplayAddress
        {
            get
            {
                var hostName = HostName;
                var ipAddress = IpAddress;

                if (!string.IsNullOrWhiteSpace(hostName))
                {
                    return hostName.Equals(ipAddress, StringComparison.InvariantCultureIgnoreCase) ? hostName : string.Format("{0} - {1}", hostName, ipAddress);
                }

                return !string.IsNullOrWhiteSpace(ipAddress) ? ipAddress : Address;
            }
        }

        /// <summary>
        /// A missing port element reads as "0" and converts to 0, a value that IsVolatile and
        /// AreNodeAddressEquals treat specially.
        /// </summary>
        [ElementName("port")]
        public ushort ServerPort
        {
            get
            {
                return GetElementValue(() => ServerPort, "0").ToSdkUInt16();
            }
            internal set
            {
                SetElementValue(() => ServerPort, value.ToSdkString());
            }
        }

        [ElementName("streamingport")]
        public ushort StreamingPort
        {
            get
            {
                return GetElementValue(() => StreamingPort, "0").ToSdkUInt16();
            }
            internal set
            {
                SetElementValue(() => StreamingPort, value.ToSdkString());
            }
        }

        /// <summary>
        /// Stored as text and parsed with ToSdkUInt64; a missing element reads as "0".
        /// </summary>
        [ElementName("buildnumber")]
        public ulong BuildNumber
        {
            get
            {
                return GetElementValue(() => BuildNumber, "0").ToSdkUInt64();
            }
            internal set
            {
                SetElementValue(() => BuildNumber, value.ToSdkString());
            }
        }

        /// <summary>
        /// A missing router element hands an empty string to ToSdkGuid.
        /// </summary>
        [ElementName("router")]
        public Guid RouterUid
        {
            get
            {
                return GetElementValue(() => RouterUid, "").ToSdkGuid();
            }
            internal set
            {
                SetElementValue(() => RouterUid, value.ToSdkString());
            }
        }

        /// <summary>
        /// Mirrors the inherited connection flag that SetConnectionStatus maintains.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                return IsConnected;
            }
        }

        /// <summary>
        /// A node whose server port is 0, including when the port element is missing, counts as
        /// volatile.
        /// </summary>
        public bool IsVolatile
        {
            get
            {
                return (this.ServerPort == 0);
            }
        }

        /// <summary>
        /// True when the client can resolve a module whose uid is this node's own Uid.
        /// </summary>
        public bool IsClient
        {
            get
            {
                return client.GetInnerModule(Uid) != null;
            }
        }

        public bool HasUtcDateTime
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both time properties read the local machine clock at the moment of the call, not a time
        /// taken from the node, which is why HasUtcDateTime and HasLocalDateTime return true.
        /// </summary>
        public DateTime UtcDateTime
        {
            get
            {
                return DateTime.UtcNow;
            }
        }

        public bool HasLocalDateTime
        {
            get
            {
                return true;
            }
        }

        public DateTime LocalDateTime
        {
            get
            {
                // The kind is reset to Unspecified, so the value carries no local-time marker.
                return DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Every module lookup goes through the client, keyed by this node's Uid; nothing is cached
        /// on the node.
        /// </summary>
        public IEnumerable<IModule> Modules
        {
            get
            {
                return client.GetInnerModules(Uid);
            }
        }

        public IEnumerable<IModule> GetModules(string type)
        {
            return client.GetInnerModules(Uid, type);
        }

        /// <summary>
        /// Only the module uid is passed to the client; this node's Uid is not part of the lookup.
        /// </summary>
        public IModule GetModule(Guid uid)
        {
            return client.GetInnerModule(uid);
        }

        public TModule GetModule<TModule>(Guid uid) where TModule : Module
        {
            return client.GetInnerModule<TModule>(uid);
        }

        public IEnumerable<TModule> GetModules<TModule>() where TModule : Module
        {
            return client.GetInnerModules<TModule>(Uid);
        }

        public IEnumerable<IResource> AllResources
        {
            get
            {
                return client.GetInnerNodeResources(Uid);
            }
        }

        public event ModuleEventHandler OnModuleAppear;

        public event ModuleEventHandler OnModuleExpire;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot cause a null invocation. Node subscribers are notified before the client's
        /// general subscribers.
        /// </summary>
        internal void FireOnModuleAppear(ModuleEventArgs e)
        {
            var onModuleAppear = OnModuleAppear;

            if (onModuleAppear != null)
            {
                onModuleAppear(this, e);
            }

            // Fire the event on the client (who has a general set of subscriptions)
            client.FireOnModuleAppear(e);
        }

        /// <summary>
        /// Same order as FireOnModuleAppear: node handlers first, then the client.
        /// </summary>
        internal void FireOnModuleExpire(ModuleEventArgs e)
        {
            var onModuleExpire = OnModuleExpire;

            if (onModuleExpire != null)
            {
                onModuleExpire(this, e);
            }

            // Fire the event on the client (who has a general set of subscriptions)
            client.FireOnModuleExpire(e);
        }

        public bool AreNodeAddressEquals(string address)
        {
            return AreNodeAddressEquals(address, 0);
        }

        public bool AreNodeAddressEquals(string address, ushort serverPort)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            serverPort = serverPort == 0 ? this.ServerPort : serverPort;

            return (IpAddress.Equals(address, StringComparison.InvariantCultureIgnoreCase) ||
                HostName.Equals(address, StringComparison.InvariantCultureIgnoreCase)) &&
                (ServerPort == serverPort);
        }

        /// <summary>
        /// Only the other node's IpAddress is compared, against this node's IP or host name. Its
        /// port is checked only when compareServerPort is true; otherwise 0 is passed and the port
        /// test is skipped.
        /// </summary>
        public bool AreNodeAddressEquals(INode node, bool compareServerPort = false)
        {
            if (node == null)
            {
                return false;
            }

            return AreNodeAddressEquals(node.IpAddress, compareServerPort ? node.ServerPort : (ushort)0);
        }

        /// <summary>
        /// Carries the IP address, not the host name or raw Address, together with the server port
        /// and router.
        /// </summary>
        public NetworkEntity ToNetworkEntity()
        {
            return new NetworkEntity()
            {
                Uid = this.Uid,
                Address = this.IpAddress,
                Port = this.ServerPort,
                Router = this.RouterUid
            };
        }

        public BlacklistRule ToBlacklistRule()
        {
            return new BlacklistRule()
            {
                Uid = this.Uid,
                Address = this.IpAddress,
                Port = this.ServerPort,
            };
        }

        /// <summary>
        /// Requires at least one AuthenticationModule on this node and otherwise throws
        /// InvalidOperationException naming the node. A purpose of None becomes Authentication; any
        /// other purpose is kept.
        /// </summary>
        public NetworkAuthority ToNetworkAuthority(NetworkAuthorityPurpose purpose = NetworkAuthorityPurpose.None)
        {
            if (!client.GetInnerModules<AuthenticationModule>(Uid).None())
            {
                return new NetworkAuthority()
                {
                    Uid = this.Uid,
                    Purpose = purpose == NetworkAuthorityPurpose.None ? NetworkAuthorityPurpose.Authentication : purpose
                };
            }

            throw new InvalidOperationException(string.Format("The current node cannot be converted to a network authority because it does not contain any authentication module. Node {0} ({1}).", this.Name, this.DisplayAddress));
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The base status is set first. On disconnect every module of the node is also marked
        /// disconnected; on reconnect module states are left unchanged here.
        /// </summary>
        internal override void SetConnectionStatus(bool isConnected)
        {
            base.SetConnectionStatus(isConnected);

            if (!isConnected)
            {
                // Change for all modules because connection lost
                client.GetInnerModules(Uid).ForEach(
                    delegate(Module module)
                    {
                        module.SetConnectionStatus(false);
                    });
            }
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            return string.Format("Name: {0} - Address: {1}", Name, DisplayAddress);
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Offline form: operations that need a server are not available in an exported package

        public LogDownloadTask CreateLogDownloadTask(LogType logType, DateTime from, DateTime to)
        {
            throw new System.NotSupportedException();
        }

        public bool ExecuteTask(LogDownloadTask task)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<LogDownloadFileResult> LogDownloadFile(string filename)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<LogEnumFilesResult> LogEnumFiles()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<LogLevelResult> GetLogLevel()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<CommandResult> SetLogLevel(LogLevel level)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<Dictionary<IEntity, CommandResult>> SetLogLevelToNodeAndAllModules(LogLevel level)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<ConfigurationResult> GetNodeConfiguration(string username, string password)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<ConfigurationResult> SetNodeConfiguration(NetworkConfiguration configuration, NetworkConfigurationType type, NetworkConfigurationFlags flags, string username, string password)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
