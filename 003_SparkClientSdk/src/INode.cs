using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Spark.Client.Sdk
{
    /// <summary>
    /// Node entity.
    /// </summary>
    public interface INode : IEntity
    {
        //----------------------------------------------------------------------
        // elements
        //----------------------------------------------------------------------

        string Address { get; }

        string IpAddress { get; }

        string HostName { get; }

        string DisplayAddress { get; }

        ushort ServerPort { get; }

        ushort StreamingPort { get; }

        ulong BuildNumber { get; }

        Guid RouterUid { get; }

        //----------------------------------------------------------------------
        // statuses
        //----------------------------------------------------------------------

        bool IsAlive { get; }
        bool IsVolatile { get; }
        bool IsClient { get; }

        bool HasUtcDateTime { get; }

        DateTime UtcDateTime { get; }

        bool HasLocalDateTime { get; }

        DateTime LocalDateTime { get; }

        //----------------------------------------------------------------------

        /// <summary>
        /// All Modules. This includes all Server and Client side Module instances.
        /// </summary>
        IEnumerable<IModule> Modules { get; }

        /// <summary>
        /// Collection of Module instances of type.
        /// </summary>
        /// <param name="type">Module type.</param>
        /// <returns>A collection of Module instances of type.</returns>
        IEnumerable<IModule> GetModules(string type);

        /// <summary>
        /// Get Module instance by uid.
        /// </summary>
        /// <param name="uid">Module uid.</param>
        /// <returns>Module instance.</returns>
        IModule GetModule(Guid uid);

        /// <summary>
        /// All Resources of Node's Server Modules.
        /// This does not include resources of Client Module instances.
        /// </summary>
        IEnumerable<IResource> AllResources { get; }

        //----------------------------------------------------------------------

        /// <summary>
        /// Event is invoked when a Module instance appears on the Node.
        /// </summary>
        event ModuleEventHandler OnModuleAppear;

        /// <summary>
        /// Event is invoked when a Module instance disappears from the Node.
        /// </summary>
        event ModuleEventHandler OnModuleExpire;

        //----------------------------------------------------------------------

        bool AreNodeAddressEquals(string address);

        bool AreNodeAddressEquals(string address, ushort serverPort);
        bool AreNodeAddressEquals(INode node, bool compareServerPort = false);

        LogDownloadTask CreateLogDownloadTask(LogType logType, DateTime from, DateTime to);

        bool ExecuteTask(LogDownloadTask task);

        Task<LogDownloadFileResult> LogDownloadFile(string filename);
        Task<LogEnumFilesResult> LogEnumFiles();

        Task<LogLevelResult> GetLogLevel();

        Task<CommandResult> SetLogLevel(LogLevel level);

        Task<Dictionary<IEntity,CommandResult>> SetLogLevelToNodeAndAllModules(LogLevel level);

        Task<ConfigurationResult> GetNodeConfiguration(string username, string password);

        Task<ConfigurationResult> SetNodeConfiguration(
            NetworkConfiguration configuration,
            NetworkConfigurationType configurationType,
            NetworkConfigurationFlags flags,
            string username, 
            string password);

        NetworkEntity ToNetworkEntity();
        
        BlacklistRule ToBlacklistRule();
        
        NetworkAuthority ToNetworkAuthority(NetworkAuthorityPurpose purpose = NetworkAuthorityPurpose.None);
    }
}
