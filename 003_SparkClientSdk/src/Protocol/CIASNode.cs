/*
 * Represents a CIAS node. It returns the node's first bridge module and first system module, and
 * looks up its IBSystems through the client.
 */
using System.Linq;
using Spark.Client.Sdk.Attributes;
using System.Collections.Generic;

namespace Spark.Client.Sdk.Protocol
{
    [NodeType("Spark.CIAS")]
    internal class CIASNode : Node, ICIASNode
    {
        public CIASNode()
        {
        }

        public ICIASBridgeModule CIASBridgeModule
        {
            // FirstOrDefault yields null when the node has no module of this type, and ignores any
            // modules after the first.
            get { return GetModules<CIASBridgeModule>().FirstOrDefault(); }
        }

        public ISystemModule SystemModule
        {
            get { return GetModules<SystemModule>().FirstOrDefault(); }
        }

        public IEnumerable<ICIASIBSystem> FindRelatedIBSystem()
        {
            return client.FindCIASIBSystem(this);
        }
    }
}
