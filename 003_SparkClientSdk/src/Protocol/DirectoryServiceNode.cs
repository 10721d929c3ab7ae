/*
 * Exposes the modules hosted by a directory-service node as typed properties. Each property asks
 * the base node for its modules of one concrete type and takes the first. A property yields null
 * when the node holds no module of that type, so callers must check before use.
 */
using System.Linq;

namespace Spark.Client.Sdk.Protocol
{
    using Spark.Client.Sdk.Attributes;

    [NodeType("Spark.DirectoryService")]
    internal class DirectoryServiceNode : Node, IDirectoryServiceNode
    {
        public IAuthenticationModule AuthenticationModule
        {
            get
            {
                return GetModules<AuthenticationModule>().FirstOrDefault();
            }
        }

        public IDirectoryServiceModule DirectoryServiceModule
        {
            get
            {
                return GetModules<DirectoryServiceModule>().FirstOrDefault();
            }
        }

        public IEventManagerModule EventManagerModule
        {
            get
            {
                return GetModules<EventManagerModule>().FirstOrDefault();
            }
        }

        public ILicenseModule LicenseModule
        {
            get
            {
                return GetModules<LicenseModule>().FirstOrDefault();
            }
        }

        public ISystemModule SystemModule
        {
            get
            {
                return GetModules<SystemModule>().FirstOrDefault();
            }
        }
    }
}
