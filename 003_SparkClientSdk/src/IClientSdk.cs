using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Spark.Client.Sdk
{
	public interface IClientSdk : IDisposable
	{
		/// <summary>
		/// Gets the SDK client unique identifier.
		/// </summary>
		Guid ClientUid { get; }

		/// <summary>
		/// Gets the SDK client name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the SDK client description.
		/// </summary>
        string Description { get; }

		/// <summary>
		/// Gets the SDK configuration path, which is used to load and store SDK settings.
		/// </summary>
		string ConfigurationPath { get; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="IClientSdk"/> instance is identified or not.
		/// </summary>
		bool IsIdentified { get; }

		/// <summary>
        /// Identifies the SDK client.
		/// Use this method to apply a specific identification.
		/// Please call this method immediatly after Create.
		/// </summary>
		/// <param name="clientId">The <see cref="IClientSdk"/> unique identifier.</param>
		/// <param name="configurationPath">The path to the client configuration file.</param>
		/// <param name="name">The name.</param>
		/// <param name="description">The description.</param>
		void Identify(Guid clientId, string configurationPath, string name = "", string description = "");

		/// <summary>
		/// Gets a value indicating whether the dsk client can identify or not.
		/// </summary>
		bool CanIdentify { get; }

		/// <summary>
		/// Gets the SDK client ip address.
		/// </summary>
		string Ip { get; }

		/// <summary>
		/// Gets the SDK client port.
		/// </summary>
		ushort Port { get; }

		/// <summary>
		/// Gets the SDK client certificate filename.
		/// </summary>
		string CertificateFilename { get; }

		/// <summary>
		/// Gets the SDK client username.
		/// </summary>
		string Username { get; }

		/// <summary>
		/// Gets the SDK client password.
		/// </summary>
		string Password { get; }

		/// <summary>
		/// Establishes the connection with a peer SDK server.
		/// </summary>
		/// <param name="ip"></param>
		/// <param name="port"></param>
		/// <param name="certificateFilename"></param>
		/// <param name="username"></param>
		/// <param name="password"></param>
		void Connect(string ip, ushort port, string certificateFilename, string username, string password);

		void SingletonConnect(string ip, ushort port, string certificateFilename, string username, string password);

		/// <summary>
		/// Establishes the connection with a peer SDK server if the certificate filename is the same as the preceding call.
		/// </summary>
		/// <param name="ip"></param>
		/// <param name="port"></param>
		/// <param name="username"></param>
		/// <param name="password"></param>
		void Connect(string ip, ushort port, string username, string password);

		/// <summary>
		/// Disconnects from the SDK server.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Gets a value indicating whether the client SDK can connect or not.
		/// </summary>
		bool CanConnect { get; }

		/// <summary>
		/// Gets a value indicating whether the client SDK can disconnect or not.
		/// </summary>
		bool CanDisconnect { get; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="IClientSdk"/> instance is connected or not.
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="IClientSdk"/> instance is connecting or not.
		/// </summary>
		bool IsConnecting { get; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="IClientSdk"/> instance is reconnecting or not.
		/// </summary>
		bool IsReconnecting { get; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="IClientSdk"/> instance is disconnecting or not.
		/// </summary>
		bool IsDisconnecting { get; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="IClientSdk"/> instance is disconnected or not.
		/// </summary>
		bool IsDisconnected { get; }

		/// <summary>
		/// Gets a value indicating whether the <see cref="IClientSdk"/> instance is disconnected or faulted.
		/// </summary>
		bool IsFaulted { get; }

		/// <summary>
		/// Gets the actual <see cref="ConnectionStatus"/> of the client SDK.
		/// </summary>
		ConnectionStatus ConnectionStatus { get; }

		/// <summary>
		/// Gets a value indicating whether the SDK client has changes or not.
		/// </summary>
		bool HasChanges { get; }

		/// <summary>
		/// Gets a value indicating whether the SDK client can commit/discard changes or not.
		/// </summary>
		bool CanCommitDiscardChanges { get; }

		/// <summary>
		/// Commits the SDK Client changes
		/// </summary>
		Task<ClientCommitResult> CommitChanges();

		/// <summary>
		/// Discards the SDK Client changes
		/// </summary>
		Task<ClientDiscardResult> DiscardChanges();

		/// <summary>
		/// Gets the collection of <see cref="INode"/>.
		/// </summary>
		IEnumerable<INode> Nodes { get; }

		/// <summary>
		/// Gets a node using its unique identifier.
		/// </summary>
		/// <param name="uid"></param>
		/// <returns></returns>
		INode GetNode(Guid uid);

		/// <summary>
		/// get all nodes defined by client
		/// </summary>
		IEnumerable<INode> ClientNodes { get; }

		/// <summary>
		/// gets all nodes defined as servers
		/// </summary>
		IEnumerable<INode> ServerNodes { get; }

		/// <summary>
		/// Gets the nodes connected defined as clients
		/// </summary>
		IEnumerable<INode> ConnectedClientNodes { get; }

		/// <summary>
		/// Gets the nodes connected defined as servers
		/// </summary>
		IEnumerable<INode> ConnectedServerNodes { get; }

		/// <summary>
		/// Gets the local node of the client.
		/// </summary>
		INode LocalClientNode { get; }

		/// <summary>
		/// Gets the collection of <see cref="INode"/> per type.
		/// </summary>
		IEnumerable<TNode> GetNodes<TNode>() where TNode : INode;

		/// <summary>
		/// Gets a node per type using its unique identifier.
		/// </summary>
		/// <param name="uid"></param>
		/// <returns></returns>
		TNode GetNode<TNode>(Guid uid) where TNode : INode;

		/// <summary>
		/// Gets the collection of <see cref="IModule"/>.
		/// </summary>
		IEnumerable<IModule> Modules { get; }

		/// <summary>
		/// Gets a module using its unique identifier.
		/// </summary>
		/// <param name="uid"></param>
		/// <returns></returns>
		IModule GetModule(Guid uid);

		/// <summary>
		/// Gets the local <see cref="IModule"/> of the client.
		/// </summary>
		IModule LocalClientModule { get; }

		/// <summary>
		/// Gets the collection of <see cref="IModule"/> per type.
		/// </summary>
		IEnumerable<TModule> GetModules<TModule>() where TModule : IModule;

		/// <summary>
		/// Gets the collection of <see cref="IModule"/> per type.
		/// </summary>
		IEnumerable<IModule> GetModules(string type);

		/// <summary>
		/// Gets a module per type using its unique identifier.
		/// </summary>
		/// <param name="uid"></param>
		/// <returns></returns>
		TModule GetModule<TModule>(Guid uid) where TModule : IModule;

		/// <summary>
		/// Gets the collection of <see cref="IResource"/> of the <see cref="IClientSdk"/>.
		/// </summary>
		IEnumerable<IResource> Resources { get; }

		/// <summary>
		/// Gets a <see cref="IResource"/> per unique identifier.
		/// </summary>
		/// <param name="uid"></param>
		/// <returns></returns>
		IResource GetResource(Guid uid);

		/// <summary>
		/// Gets a <see cref="IResource"/> per type and unique identifier.
		/// </summary>
		/// <typeparam name="TResource"></typeparam>
		/// <param name="uid"></param>
		/// <returns></returns>
		TResource GetResource<TResource>(Guid uid) where TResource : IResource;

		/// <summary>
		/// Gets the collection of <see cref="IResource"/> per type.
		/// </summary>
		/// <typeparam name="TResource"></typeparam>
		/// <returns></returns>
		IEnumerable<TResource> GetResources<TResource>() where TResource : IResource;

		/// <summary>
		/// Gets the collection of <see cref="IResource"/> per type.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		IEnumerable<IResource> GetResources(string type);

		/// <summary>
		/// Gets the collection of <see cref="IResource"/> defined by a guid list.
		/// </summary>
		/// <param name="uids">the list if guids.</param>
		/// <returns>the collection of resources;</returns>
		IEnumerable<IResource> GetResources(IEnumerable<Guid> uids);

		/// <summary>
		/// Gets the collection of <see cref="IResource"/> defined by a guid list.
		/// </summary>
		/// <param name="uids">the list if guids.</param>
		/// <returns>the collection of resources;</returns>
		IEnumerable<TResource> GetResources<TResource>(IEnumerable<Guid> uids) where TResource : IResource;

		/// <summary>
		/// Gets the active <see cref="IAuthenticationModule"/>.
		/// </summary>
		/// <returns></returns>
		IAuthenticationModule GetActiveAuthenticationModule();

		/// <summary>
		/// Gets the active <see cref="IEventManagerModule"/>.
		/// </summary>
		/// <returns></returns>
		IEventManagerModule GetActiveEventManagerModule();

		/// <summary>
		/// Gets the active <see cref="IDirectoryServiceModule"/>.
		/// </summary>
		/// <returns></returns>
		IDirectoryServiceModule GetActiveDirectoryServiceModule();

		/// <summary>
		/// Gets the active <see cref="ILicenseModule"/>.
		/// </summary>
		/// <returns></returns>
		ILicenseModule GetActiveLicenseModule();

		/// <summary>
		/// Gets the active <see cref="ICIASBridgeModule"/>.
		/// </summary>
		/// <returns></returns>
		ICIASBridgeModule GetActiveCIASBridgeModule();

		/// <summary>
		/// Gets the active authentication module <see cref="INode"/> of the <see cref="IClientSdk"/>.
		/// </summary>
		/// <returns></returns>
		INode GetActiveAuthenticationModuleNode();

		/// <summary>
		/// Gets the active event manager module <see cref="INode"/> of the <see cref="IClientSdk"/>.
		/// </summary>
		/// <returns></returns>
		INode GetActiveEventManagerModuleNode();

		/// <summary>
		/// Gets the active directory service module <see cref="INode"/> of the <see cref="IClientSdk"/>.
		/// </summary>
		/// <returns></returns>
		INode GetActiveDirectoryServiceModuleNode();

		/// <summary>
		/// Gets the active license module <see cref="INode"/> of the <see cref="IClientSdk"/>.
		/// </summary>
		/// <returns></returns>
		INode GetActiveLicenseModuleNode();

		/// <summary>
		/// Gets the actual <see cref="IUserSession"/> of the <see cref="IClientSdk"/>.
		/// </summary>
		/// <returns></returns>
		IUserSession GetCurrentUserSession();

		/// <summary>
		/// Determnines whether a Privilege or RolePrivilege is acquired for the current UserSession
		/// </summary>
		/// <param name="ownerUid">The owner UID.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		bool IsPrivilegeAcquired(Guid ownerUid, string name);

		/// <summary>
		/// Occurs when a connection error happens.
		/// </summary>
		event ConnectionErrorHandler OnConnectionError;

		/// <summary>
		/// Occurs when the connection status has changed.
		/// </summary>
		event ConnectionStatusHandler OnConnectionStatusChanged;

		/// <summary>
		/// Occurs when the SDK client has changes.
		/// </summary>
		event ChangesEventHandler OnHasChanges;

		/// <summary>
		/// Occurs when the SDK client has changes and can commit/discard changes.
		/// </summary>
		event ChangesEventHandler OnCanCommitDiscardChangesChanged;

		/// <summary>
		/// Occurs when a node has appear.
		/// </summary>
		event NodeEventHandler OnNodeAppear;

		/// <summary>
		/// Occurs when a node has expire.
		/// </summary>
		event NodeEventHandler OnNodeExpire;

		/// <summary>
		/// Occurs when a node is connected changed.
		/// </summary>
		event NodeEventHandler OnNodeIsConnectedChanged;

		/// <summary>
		/// Occurs when a module has appear.
		/// </summary>
		event ModuleEventHandler OnModuleAppear;

		/// <summary>
		/// Occurs when a module has expire.
		/// </summary>
		event ModuleEventHandler OnModuleExpire;

		/// <summary>
		/// Occurs when a module is connected changed.
		/// </summary>
		event ModuleEventHandler OnModuleIsConnectedChanged;

		/// <summary>
		/// Occurs when a resource has appear.
		/// </summary>
		event ResourceEventHandler OnResourceAppear;

		/// <summary>
		/// Occurs when a resource is changing.
		/// </summary>
		event ResourceEventHandler OnResourceChanging;

		/// <summary>
		/// Occurs when a resource changed.
		/// </summary>
		event ResourceEventHandler OnResourceChanged;

		/// <summary>
		/// Occurs when a resource has expire.
		/// </summary>
		event ResourceEventHandler OnResourceExpire;

		/// <summary>
		/// Occurs when a resource is connected changed.
		/// </summary>
		event ResourceEventHandler OnResourceIsConnectedChanged;

		/// <summary>
		/// Occurs when a privilege has changed.
		/// </summary>
		event PrivilegeChangedEventHandler OnPrivilegeChanged;

		/// <summary>
		/// Occurs when a status has changed.
		/// </summary>
		event StatusEventHandler OnStatusChanged;

		event EntityEventHandler OnEntityIsConnectedChanged;

		/// <summary>
		/// Queries for statuses categories.
		/// </summary>
		/// <returns></returns>
		IEnumerable<string> QueryStatusesCategories();

		/// <summary>
		/// Queries for statuses by category.
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		IEnumerable<IStatus> QueryStatusesByCategory(string category);

		/// <summary>
		/// Queries for <see cref="IStatus"/> by name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		IEnumerable<IStatus> QueryStatusByName(string name);

		/// <summary>
		/// Queries for <see cref="IEntity"/> by statusName.
		/// </summary>
		/// <param name="statusName"></param>
		/// <returns></returns>
		IEnumerable<IEntity> QueryEntitiesByStatusName(string statusName);

		/// <summary>
		/// Queries for <see cref="IEntity"/> by status.
		/// </summary>
		/// <param name="uniqueTypeUid"></param>
		/// <returns></returns>
		IEnumerable<IEntity> QueryEntitiesByStatus(string uniqueTypeUid);

		/// <summary>
		/// Queries for <see cref="IStatus"/> by category analytics.
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		IEnumerable<IStatus> QueryStatusesByAnalyticSubcategory(string category);
		
		/// <summary>
		/// Queries for <see cref="IResource"/> by resource type and event name.
		/// </summary>
		/// <param name="resourceType"></param>
		/// <param name="eventName"></param>
		/// <returns></returns>
		IEnumerable<IResource> QueryResourcesByResourceTypeAndName(string resourceType, string eventName);

		/// <summary>
		/// Queries for <see cref="IStatus"/> by resource type and event name.
		/// </summary>
		/// <param name="resourceType"></param>
		/// <param name="eventName"></param>
		/// <returns></returns>
		IStatus QueryStatusByResourceTypeAndName(string resourceType, string eventName);

		/// <summary>
		/// Queries for <see cref="IStatus"/> by entity uid.
		/// </summary>
		/// <param name="owneruid"></param>
		/// <returns></returns>
		string QueryStatusFromOwnerUid(string owneruid);

		/// <summary>
		/// Determines whether a new peer <see cref="INode"/> can invite another or not.
		/// </summary>
		bool CanInviteNetworkNode { get; }

		/// <summary>
		/// Determines whether an <see cref="INode"/> can be invited from this uri.
		/// </summary>
		/// <param name="nodeToInviteAddress"></param>
		/// <param name="nodeToInvitePort"></param>
		/// <returns></returns>
		bool CanInviteThisNetworkNode(string nodeToInviteAddress, ushort nodeToInvitePort);

		/// <summary>
		/// Invites a peer <see cref="INode"/>.
		/// </summary>
		/// <param name="networkEntityToInvite"></param>
		/// <param name="onNodeInviteDetinationNodeFQDN">the host string of the destination node</param>
		/// <param name="configuration"></param>
		/// <returns></returns>
		Task<NetworkNodeInviteResult> InviteNetworkNode(NetworkInvitationEntity networkEntityToInvite, NetworkInvitationConfiguration configuration,	Func<INode, string> onNodeInviteDetinationNodeFQDN = null );

		/// <summary>
		/// Determines whether a peer <see cref="INode"/> can be delete or not.
		/// </summary>
		/// <param name="nodeToDelete"></param>
		/// <returns></returns>
		bool CanDeleteThisNetworkNode(INode nodeToDelete);

		/// <summary>
		/// Deletes this peer <see cref="INode"/> from the network.
		/// </summary>
		/// <param name="nodeToDelete"></param>
		/// <param name="resetMode"></param>
		/// <returns></returns>
		Task<CommandResult> DeleteNetworkNode(INode nodeToDelete, ResetMode resetMode);
		
		/// <summary>
		/// Determines whether the connection parameters of a <see cref="INode"/> can be changed or not.
		/// </summary>
		/// <param name="node">the <see cref="INode"/> on which we must check the rights.</param>
		/// <returns></returns>
		bool CanChangeNodeConnectionParameters(INode node);
		
		/// <summary>
		/// Changes the node connection parameters.
		/// </summary>
        /// <param name="node">the <see cref="INode"/> on which we must change the connection parameters.</param>
		/// <param name="newIpAddress">The new ip address for the remote <see cref="INode"/>.</param>
		/// <param name="newPort">The new port for the remote <see cref="INode"/>.</param>
		/// <param name="nodeUsername">The username of the node administrative user.</param>
		/// <param name="nodePassword">The password of the node administrative user.</param>
		/// <returns></returns>
        Task<CommandResult> ChangeNodeConnectionParameters(INode node, string newIpAddress, ushort newPort, string nodeUsername, string nodePassword);

		/// <summary>
		/// Creates an export data object.
		/// </summary>
		/// <returns></returns>
		IExportData CreateExportData();
	}

	/// <summary>
    /// Manages the <see cref="IClientSdk"/> instances.
	/// </summary>
	public interface IClientSdkFactory : IDisposable
	{
		/// <summary>
		/// Creates a new <see cref="IClientSdk"/> instance.
		/// </summary>
		/// <returns></returns>
		IClientSdk Create();

		/// <summary>
		/// Creates a new <see cref="IClientSdk"/> instance with the specified unique identifier.
		/// </summary>
		/// <param name="clientUid"></param>
		/// <returns></returns>
		IClientSdk Create(Guid clientUid);

		/// <summary>
		/// Gets the collection of created <see cref="IClientSdk"/> instances.
		/// </summary>
		/// <returns></returns>
		IEnumerable<IClientSdk> All();
	}

    /// <summary>
    /// Defines a CPU resource.
    /// </summary>
    public interface ICpu : IResource
    {
        /// <summary>
        /// Gets id of Cpu.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets vendor of Cpu.
        /// </summary>
        string Vendor { get; }

        /// <summary>
        /// Gets model of Cpu.
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Gets nominal speed in Mhz.
        /// </summary>
        string Mhz { get; }

		/// <summary>
		/// Gets current usage level
		/// </summary>
		long Usage { get; }

		/// <summary>
		/// Gets current kernelusage level
		/// </summary>
		long KernelUsage { get; }

		/// <summary>
		/// Occurs when the usage status level has changed.
		/// </summary>
		event SignedStatusEventHandler OnUsageStatusChanged;

		/// <summary>
		/// Occurs when the kernelusage status level has changed.
		/// </summary>
		event SignedStatusEventHandler OnKernelUsageStatusChanged;
    }
}
