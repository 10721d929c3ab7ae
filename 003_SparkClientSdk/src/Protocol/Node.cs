using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Extensions;
using Spark.Interop.MediaSources;
using Spark.Protocol.Interop.Client;
using Spark.Protocol.Interop.Common;
using Spark.Protocol.Interop.Packet.Ipc;
using NetConfigure = Spark.Protocol.Interop.Packet.Ipc.NetConfigure;
using NetConfigureAnswer = Spark.Protocol.Interop.Packet.Ipc.NetConfigureAnswer;

namespace Spark.Client.Sdk.Protocol
{
    internal class Node : Entity, INode
    {
        #region Private Members

        /// <summary>
        /// The node representation in protocol api
        /// </summary>
        internal Spark.Protocol.Interop.Client.Node protocolNode;
        private string address;
        private string ipAddress;
        private string hostName;
        private ushort serverPort;
        private ushort streamingPort;
        private ulong buildNumber;
        private bool disposed;
        #endregion

        #region Construction and Destruction
        public Node()
        {
            protocolNode = null;
            address = string.Empty;
            ipAddress = string.Empty;
            hostName = string.Empty;
            serverPort = 0;
            streamingPort = 0;
            buildNumber = 0;
            disposed = false;
        }

        public void Initialize(SparkProtocolClientSdk client, EntityReference entityReference)
        {
            InternalInitialize(client, entityReference, null);
        }

        public void Initialize(SparkProtocolClientSdk client, Spark.Protocol.Interop.Client.Node protocolNode)
        {
            InternalInitialize(client, null, protocolNode);
        }

        protected void InternalInitialize(SparkProtocolClientSdk client, EntityReference entityReference, Spark.Protocol.Interop.Client.Node protocolNode)
        {
            // Call base initialization
            InternalInitialize(client, entityReference);

            // Set the protocol node
            SetProtocolNode(protocolNode);

            // Sets the entity reference
            SetEntityReference(entityReference);
        }
        #endregion

        #region INode Properties

        /// <summary>
        /// Gets the node's entity type.
        /// </summary>
        public override string Type
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the name of the node.
        /// </summary>
        public override string Name
        {
            get
            {
                // If the node is connected get the most updated information
                // otherwise relay on the information recovered from the server
                string entityName = string.Empty;
                if (protocolNode != null && protocolNode.IsConnected)
                {
                    entityName = protocolNode.Name;
                }
                else if (entityReference != null)
                {
                    entityName = entityReference.Name;
                }

                // Set the node name
                if (string.IsNullOrWhiteSpace(entityName))
                {
                    entityName = name;
                }

                // Save the last valid name
                else if (entityName != name)
                {
                    name = entityName;
                }

                return entityName;
            }
            set { }
        }

        public override IEnumerable<IEntity> Entities
        {
            get { return Modules; }
        }

        /// <summary>
        /// Gets the IP address of the host node.
        /// </summary>
        [ElementName("address")]
        public string Address
        {
            get
            {
                // If the node is connected get the most updated information
                // otherwise relay on the information recovered from the server
                string nodeAddress = string.Empty;
                if (protocolNode != null && protocolNode.IsConnected)
                {
                    nodeAddress = protocolNode.Address;
                }
                else if (entityReference != null)
                {
                    nodeAddress = GetEntityReferenceValue(() => Address, string.Empty);
                }

                // Set the node value
                if (string.IsNullOrWhiteSpace(nodeAddress))
                {
                    nodeAddress = address;
                }

                // Save the last valid value
                else
                {
                    address = nodeAddress;
                }

                return nodeAddress;
            }
        }

        /// <summary>
        /// Gets the IP address of the node.
        /// </summary>
        [ElementName("ipaddress")]
        public string IpAddress
        {
            get
            {
                // If the node is connected get the most updated information
                // otherwise relay on the information recovered from the server
                string nodeIpAddress = string.Empty;
                if (protocolNode != null && protocolNode.IsConnected)
                {
                    nodeIpAddress = protocolNode.IpAddress;
                }
                else if (entityReference != null)
                {
                    nodeIpAddress = GetEntityReferenceValue(() => IpAddress, string.Empty);
                }

                // Set the node value
                if (string.IsNullOrWhiteSpace(nodeIpAddress))
                {
                    nodeIpAddress = ipAddress;
                }

                // Save the last valid value
                else
                {
                    ipAddress = nodeIpAddress;
                }

                return nodeIpAddress;
            }
        }

        /// <summary>
        /// Gets the host name of the node.
        /// </summary>
        [ElementName("hostname")]
        public string HostName
        {
            get
            {
                // If the node is connected get the most updated information
                // otherwise relay on the information recovered from the server
                string nodeHostName = string.Empty;
                if (protocolNode != null && protocolNode.IsConnected)
                {
                    nodeHostName = protocolNode.HostName;
                }
                else if (entityReference != null)
                {
                    nodeHostName = GetEntityReferenceValue(() => HostName, string.Empty);
                }

                // Set the node value
                if (string.IsNullOrWhiteSpace(nodeHostName))
                {
                    nodeHostName = hostName;
                }

                // Save the last valid value
                else
                {
                    hostName = nodeHostName;
                }

                return nodeHostName;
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
                    if (hostName.Equals(ipAddress, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return hostName;
                    }

                    return string.Format("{0} - {1}", hostName, ipAddress);
                }

                if (!string.IsNullOrWhiteSpace(ipAddress))
                {
                    return ipAddress;
                }

                return Address;
            }
        }

        /// <summary>
        /// Gets the server communication port number for the node.
        /// </summary>
        [ElementName("port")]
        public ushort ServerPort
        {
            get
            {
                // If the node is connected get the most updated information
                // otherwise relay on the information recovered from the server
                ushort nodePort = 0;
                if (protocolNode != null && protocolNode.IsConnected)
                {
                    nodePort = protocolNode.Port;
                }
                else if (entityReference != null)
                {
                    nodePort = GetEntityReferenceValue(() => ServerPort, "0").ToSdkUInt16();
                }

                // Set the node value
                if (nodePort == 0)
                {
                    nodePort = serverPort;
                }

                // Save the last valid value
                else if (nodePort != serverPort)
                {
                    serverPort = nodePort;
                }

                return nodePort;
            }
        }

        /// <summary>
        /// Gets the network port number for the node.
        /// </summary>
        [ElementName("streamingport")]
        public ushort StreamingPort
        {
            get
            {
                // If the node is connected get the most updated information
                // otherwise relay on the information recovered from the server
                ushort nodePort = 0;
                if (protocolNode != null && protocolNode.IsConnected)
                {
                    nodePort = protocolNode.StreamingPort;
                }
                else if (entityReference != null)
                {
                    nodePort = GetEntityReferenceValue(() => StreamingPort, "0").ToSdkUInt16();
                }

                // Set the node value
                if (nodePort == 0)
                {
                    nodePort = streamingPort;
                }

                // Save the last valid value
                else if (nodePort != streamingPort)
                {
                    streamingPort = nodePort;
                }

                return nodePort;
            }
        }

        /// <summary>
        /// Gets the build build number of the node's software.
        /// </summary>
        [ElementName("buildNumber")]
        public ulong BuildNumber
        {
            get
            {
                // If the node is connected get the most updated information
                // otherwise relay on the information recovered from the server
                ulong nodeBuildNumber = 0;
                if (protocolNode != null && protocolNode.IsConnected)
                {
                    nodeBuildNumber = protocolNode.BuildNumber;
                }
                else if (entityReference != null)
                {
                    nodeBuildNumber = GetEntityReferenceValue(() => BuildNumber, "0").ToSdkUInt64();
                }

                // Set the node value
                if (nodeBuildNumber == 0)
                {
                    nodeBuildNumber = buildNumber;
                }

                // Save the last valid value
                else
                {
                    buildNumber = nodeBuildNumber;
                }

                return nodeBuildNumber;
            }
        }

        /// <summary>
        /// Gets tha unique identifier of the node which is the system
        /// that allow to communication. This property can be Guid.Empty
        /// if the node is the system contains the current spark protocol instance.
        /// </summary>
        public Guid RouterUid
        {
            get { return protocolNode == null ? Guid.Empty : protocolNode.Router; }
        }

        /// <summary>
        /// Represent the node status in the system.
        /// </summary>
        public bool IsAlive
        {
            get { return (protocolNode == null) ? false : protocolNode.IsAlive; }
        }

        /// <summary>
        /// Gets if the node is not modifiable by the system. You cannot modifiy the node information
        /// for volatile nodes.
        /// Nodes that are not volatile are manually added by the user.
        ///    True - if server port is equal to zero.
        ///    False - otherwise.
        /// </summary>
        public bool IsVolatile
        {
            get { return ServerPort == 0; }
        }

        /// <summary>
        /// A value indicating whether the node was pushed internally to the client or not.
        /// This means that the node is a module node. Return true if the node
        /// was push to the client, otherwise false.
        /// </summary>
        public bool IsClient
        {
            get
            {
                bool isClient = client.GetInnerModule(Uid) != null;
                if (isClient) return isClient;

                // Check the protocol
                if (protocolNode != null)
                {
                    return protocolNode.Modules.FirstOrDefault(pm => pm.Uid == Uid) != null;
                }

                // Check the entity reference
                if (entityReference != null)
                {
                    return client.GetInnerEntityReferenceForTarget(Uid, EntityReferenceCategories.Module) != null;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets whether the node has a UTC server date time.
        /// </summary>
        public bool HasUtcDateTime
        {
            get
            {
                if (protocolNode == null) return false;
                return protocolNode.HasUtcTime;
            }
        }

        public DateTime UtcDateTime
        {
            get
            {
                var dateTime = DateTime.UtcNow;
                if (protocolNode != null)
                {
                    dateTime = protocolNode.UtcTime;
                    if (dateTime.Kind != DateTimeKind.Utc)
                    {
                        dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    }
                }

                return dateTime;
            }
        }

        /// <summary>
        /// Gets whether the node has a local server date time.
        /// The local server date time is a DateTime with DateTimeKind.Unspecified kind.
        /// </summary>
        public bool HasLocalDateTime
        {
            get
            {
                if (protocolNode == null) return false;
                return protocolNode.HasLocalTime;
            }
        }

        public DateTime LocalDateTime
        {
            get
            {
                var dateTime = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
                if (protocolNode != null)
                {
                    dateTime = protocolNode.LocalTime;
                    if (dateTime.Kind != DateTimeKind.Unspecified)
                    {
                        dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
                    }
                }

                return dateTime;
            }
        }

        /// <summary>
        /// Gets an enumerator of modules that belongs to the node.
        /// </summary>
        public IEnumerable<IModule> Modules
        {
            get { return client.GetInnerModules(Uid); }
        }

        /// <summary>
        /// Gets an enumerator of modules by matching on the given type that belongs to the node.
        /// </summary>
        /// <param name="type">The type of the modules to retrieve.</param>
        /// <returns>The enumeration of the modules that match on the given type.</returns>
        public IEnumerable<IModule> GetModules(string type)
        {
            return client.GetInnerModules(Uid, type);
        }

        /// <summary>
        /// Gets the module with the specific unique identifier.
        /// </summary>
        /// <param name="uid">The unique identifier of the module to retrieve</param>
        /// <returns>An IModule instance if the given unique identifier match with a module in the node; otherwise null.</returns>
        public IModule GetModule(Guid uid)
        {
            return client.GetInnerModule(uid);
        }

        /// <summary>
        /// Gets the module with the specific unique identifier.
        /// </summary>
        /// <typeparam name="TModule">The type of the module to retrieve.</typeparam>
        /// <param name="uid">The unique identifier of the module to retrieve.</param>
        /// <returns>An object instance of the specified type corresponding to the unique identifier provided
        /// if there is a module in the node with the provided unique identifier and with the provided TModule type;
        /// otherwise null.
        /// </returns>
        public TModule GetModule<TModule>(Guid uid) where TModule : Module
        {
            return client.GetInnerModule<TModule>(uid);
        }

        /// <summary>
        /// Gets the list of modules of an specific type.
        /// </summary>
        /// <typeparam name="TModule">The type of the modules to retrieve.</typeparam>
        /// <returns>The list of modules of that type.</returns>
        public IEnumerable<TModule> GetModules<TModule>() where TModule : Module
        {
            return client.GetInnerModules<TModule>(Uid);
        }

        /// <summary>
        /// Gets an enumerator of all resources that belongs to the Node.
        /// </summary>
        public IEnumerable<IResource> AllResources
        {
            get { return client.GetInnerNodeResources(Uid); }
        }

        #endregion INode Properties

        #region Protocol SDK Events

        /// <summary>
        /// Occurs when a new module is added to the node.
        /// </summary>
        public event ModuleEventHandler OnModuleAppear;

        /// <summary>
        /// Occurs when a module is expired, due any reason.
        /// </summary>
        public event ModuleEventHandler OnModuleExpire;

        #endregion // Protocol SDK Events

        #region Internal and Private Methods

        internal void FireOnModuleAppear(ModuleEventArgs e)
        {
            if (OnModuleAppear != null)
                OnModuleAppear(this, e);

            client.FireOnModuleAppear(e);
        }

        internal void FireOnModuleExpire(ModuleEventArgs e)
        {
            if (OnModuleExpire != null)
                OnModuleExpire(this, e);
            client.FireOnModuleExpire(e);
        }

        #endregion Private Methods

        #region INode implementation
        public bool AreNodeAddressEquals(string address)
        {
            return AreNodeAddressEquals(address, 0);
        }

        /// <summary>
        /// Determines wether the address of the current node (IpAddress and HostName) is equal
        /// to the provided address and the server port of the current node is equal to the provided
        /// server port.
        /// </summary>
        /// <param name="address">The address to check and compare for equality.</param>
        /// <param name="serverPort">The server port to check and compare for equality.</param>
        /// <returns>True if the current node address and server port are equal to the provided address and port; otherwise false.</returns>
        public bool AreNodeAddressEquals(string address, ushort serverPort)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            if (serverPort == 0)
            {
                serverPort = ServerPort;
            }

            return (IpAddress.Equals(address, StringComparison.InvariantCultureIgnoreCase) ||
                    HostName.Equals(address, StringComparison.InvariantCultureIgnoreCase)) &&
                    ServerPort == serverPort;
        }


        public bool AreNodeAddressEquals(INode node, bool compareServerPort = false)
        {
            if (node == null)
            {
                return false;
            }

            return AreNodeAddressEquals(node.IpAddress, compareServerPort ? node.ServerPort : (ushort)0);
        }

        public LogDownloadTask CreateLogDownloadTask(LogType logType, DateTime from, DateTime to)
        {
            var task = new LogDownloadTask(Uid, logType, from, to);
            return client.SendPacket(task) ? task : null;
        }

        public bool ExecuteTask(LogDownloadTask task)
        {
            return client.Nodes.Any(__node => __node.Uid == task.NodeUid && __node.IsConnected) && client.SendPacket(task);
        }
        #endregion INode implementation

        #region Commands

        /// <summary>
        /// Asks the server to send the contents of the specified file.
        /// </summary>
        /// <param name="filename">The name of the file to download.</param>
        /// <returns>
        /// An asynchronous task of LogDownloadFileResult type used to retrieve
        /// the response from the server.
        /// </returns>
        public Task<LogDownloadFileResult> LogDownloadFile(string filename)
        {
            // Ask the server
            Func<Spark.Protocol.Interop.Packet.Ipc.Packet> packetToSendCreateFunc = () => new Spark.Protocol.Interop.Packet.Ipc.LogDownloadFile(Uid, filename);

            return PacketsManager.SendPacket<LogDownloadFileResult, LogDownloadFileAnswer>(client, packetToSendCreateFunc, result =>
            {
                if (result.PacketAnswer != null)
                {
                    var fileLength = result.PacketAnswer.GetData(null);
                    byte[] buffer = null;
                    if (fileLength != 0)
                    {
                        buffer = new byte[fileLength];
                        result.PacketAnswer.GetData(buffer);
                    }

                    return LogDownloadFileResult.FromAnswer(result.PacketAnswer.Result, fileLength, buffer);
                }

                return LogDownloadFileResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        /// Asks the server's node the list of its log files.
        /// </summary>
        /// <returns>
        /// An asynchronous task of LogEnumFilesResult type used to retrieve
        /// the response from the server.
        /// </returns>
        public Task<LogEnumFilesResult> LogEnumFiles()
        {
            Func<Spark.Protocol.Interop.Packet.Ipc.Packet> packetToSendCreateFunc = () => new Spark.Protocol.Interop.Packet.Ipc.LogEnumFiles(Uid);

            return PacketsManager.SendPacket<LogEnumFilesResult, LogEnumFilesAnswer>(client, packetToSendCreateFunc, result =>
            {
                if (result.PacketAnswer != null)
                {
                    return LogEnumFilesResult.FromAnswer(result.PacketAnswer.Result, result.PacketAnswer.Files);
                }

                return LogEnumFilesResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        /// Get the log level configuration.
        /// </summary>
        /// <returns>
        /// An asynchronous task of GetLogLevelResult type used to retrieve
        /// the response from the server.
        /// </returns>
        public Task<LogLevelResult> GetLogLevel()
        {
            return client.GetLogLevel(Uid);
        }

        /// <summary>
        /// Set the log level configuration.
        /// </summary>
        /// <returns>An asynchronous task of CommandResult type used to retrieve the response from the server.</returns>
        public Task<CommandResult> SetLogLevel(LogLevel level)
        {
            return client.SetLogLevel(Uid, level);
        }

        /// <summary>
        /// Sets the log level to the node and to all its modules.
        /// </summary>
        /// <param name="level">The level to set to the module and node.</param>
        /// <returns>
        /// An asynchronous task with the command result of each entity.
        /// </returns>
        public Task<Dictionary<IEntity, CommandResult>> SetLogLevelToNodeAndAllModules(LogLevel level)
        {
            var task = Task.Factory.StartNew(() =>
            {
                var taskList = new Dictionary<IEntity, Task<CommandResult>>
                {
                    {this, SetLogLevel(level)}
                };
                Modules.ForEach(m => taskList.Add(m, m.SetLogLevel(level)));
                Task.WaitAll(taskList.Values.ToArray());

                var result = new Dictionary<IEntity, CommandResult>();
                taskList.ForEach(t => result.Add(t.Key, t.Value.Result));

                return result;
            });

            return task;
        }
        public Task<ConfigurationResult> GetNodeConfiguration(string username, string password)
        {
            Func<Spark.Protocol.Interop.Packet.Ipc.Packet> packetToSendCreatFunc = () =>
                new NetConfigure(Uid)
                {
                    Username = username,
                    Password = password,
                };

            return PacketsManager.SendPacket<ConfigurationResult, NetConfigureAnswer>(client, packetToSendCreatFunc, result =>
            {
                if (result.PacketAnswer != null)
                {
                    return result.PacketAnswer.Configuration == null ?
                        ConfigurationResult.FromAnswer(false, null) :
                        ConfigurationResult.FromAnswer(result.PacketAnswer.Result, result.PacketAnswer.Configuration.ToSdkNetworkConfiguration());
                }

                return ConfigurationResult.NoAnswer(result.CommandSent);
            });
        }

        public Task<ConfigurationResult> SetNodeConfiguration(NetworkConfiguration configuration, NetworkConfigurationType configurationType, NetworkConfigurationFlags flags, string username, string password)
        {
            Func<Spark.Protocol.Interop.Packet.Ipc.Packet> packetToSendCreatFunc = () =>
                new NetConfigure(Uid, NetConfigure.RequestTypeValues.Set, (NetConfigure.WriteTypeValues)configurationType, (uint)flags, configuration.ToProtocolNetworkConfiguration())
                {
                    Username = username,
                    Password = password,
                };

            return PacketsManager.SendPacket<ConfigurationResult, NetConfigureAnswer>(client, packetToSendCreatFunc, result =>
            {
                if (result.PacketAnswer != null)
                {
                    return result.PacketAnswer.Configuration == null ?
                        ConfigurationResult.FromAnswer(false, null) :
                        ConfigurationResult.FromAnswer(result.PacketAnswer.Result, result.PacketAnswer.Configuration.ToSdkNetworkConfiguration());
                }

                return ConfigurationResult.NoAnswer(result.CommandSent);
            });
        }
        #endregion

        #region Helper methods
        public NetworkEntity ToNetworkEntity()
        {
            return new NetworkEntity
            {
                Uid = Uid,
                Address = IpAddress,
                Port = ServerPort,
                Router = RouterUid
            };
        }

        public BlacklistRule ToBlacklistRule()
        {
            return new BlacklistRule
            {
                Uid = Uid,
                Address = IpAddress,
                Port = ServerPort,
            };
        }

        public NetworkAuthority ToNetworkAuthority(NetworkAuthorityPurpose purpose = NetworkAuthorityPurpose.None)
        {
            if (client.GetInnerModules<AuthenticationModule>(Uid).None())
            {
                throw new InvalidOperationException(
                    string.Format(
                        "The current node cannot be converted to a network authority because it does not contain any authentication module. Node {0} ({1}).",
                        Name,
                        DisplayAddress));
            }

            return new NetworkAuthority
            {
                Uid = Uid,
                Purpose =
                    purpose == NetworkAuthorityPurpose.None
                        ? NetworkAuthorityPurpose.Authentication
                        : purpose
            };
        }

        #endregion

        #region Auxiliar Methods

        internal void SetProtocolNode(Spark.Protocol.Interop.Client.Node protocolNode)
        {
            this.protocolNode = protocolNode;

            if (this.protocolNode != null)
            {
                // Sets the common entity fields
                name = this.protocolNode.Name;
                Uid = this.protocolNode.Uid;
                Type = this.protocolNode.Type;
                ParentUid = client.ClientUid;

                // Ensure that the entity reference is null because those types of nodes are populated by the server repository
                SetEntityReference(null);
            }
        }

        internal override void SetEntityReference(EntityReference entityReference)
        {
            base.SetEntityReference(entityReference);

            // Sets the parent
            if (entityReference != null)
            {
                ParentUid = client.ClientUid;
            }
        }

        internal void Refresh(IEnumerable<Spark.Protocol.Interop.Client.Module> changedModules)
        {
            // Re-assigns the protocol node
            SetProtocolNode(protocolNode);

            // Refresh the internal client modules if any change
            RefreshClientInnerModules(changedModules);
        }

        internal void RefreshClientInnerModules(IEnumerable<Spark.Protocol.Interop.Client.Module> changedModules)
        {
            client.RefreshNodeInnerModules(this, changedModules);
        }

        internal override void SetConnectionStatus(bool isConnected)
        {
            base.SetConnectionStatus(isConnected);

            // If it is not connected set all modules to not connected status
            if (!isConnected)
            {
                client.GetInnerModules(Uid).ForEach(module => module.SetConnectionStatus(false));
            }
        }

        public override string ToString()
        {
            return string.Format("Name: {0} - Address: {1}", Name, DisplayAddress);
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Remove the protocol node
                protocolNode = null;
                disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion Auxiliary Methods
    }
}
