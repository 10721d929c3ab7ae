/*
 * Lists the intrusion-panel systems of the CIAS bridge module, sorted by name, and creates new
 * ones with their connection settings filled in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ModuleType("Spark.Module.CIASBridge")]
    internal class CIASBridgeModule : Module, ICIASBridgeModule
    {
        #region Constructors

        public CIASBridgeModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Resources

        public IEnumerable<ICIASIBSystem> IBSystems
        {
            get { return GetResources<CIASIBSystem>().OrderBy(d => d.Name); }
        }

        public ICIASIBSystem CreateIBSystem(string name, string ipAddress, ushort port, CIASConnectionType connectionType)
        {
            // Address and port are written onto the new system's Ip complex element. The
            // connection type given here replaces the client default set in the CIASIBSystem
            // constructor.
            return CreateResource<CIASIBSystem>(ibsystem =>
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
