/*
 * Provides the module registered as "Spark.Module.CIASBridge", which lists its IB system resources
 * ordered by name and creates new ones.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ModuleType("Spark.Module.CIASBridge")]
    internal class CIASBridgeModule : Module, ICIASBridgeModule
    {
        public CIASBridgeModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #region ICIASBridge Members

        public IEnumerable<ICIASIBSystem> IBSystems { get { return GetResources<CIASIBSystem>().OrderBy(d => d.Name); } }
        /// <summary>
        /// The initializer writes the name, the address and port inside the Ip element, and the
        /// connection type onto the new resource. The type is given explicitly, so it replaces the
        /// client default that the CIASIBSystem constructor sets.
        /// </summary>
        public ICIASIBSystem CreateIBSystem(String name, String ipAddress, UInt16 port, CIASConnectionType connectionType)
        {
            return CreateResource<CIASIBSystem>((ibsystem) =>
            {
                ibsystem.Name = name;
                ibsystem.Ip.IpAddress = ipAddress;
                ibsystem.Ip.Port = port;
                ibsystem.ConnectionType = connectionType;
            });
        }

        #endregion
    }
}
