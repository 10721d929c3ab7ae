/*
 * Represents a "Spark.CIAS" node. Each module property returns the node's first module of that
 * type, or null if it has none.
 */
using log4net;
using System.Linq;
using System.Collections.Generic;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [NodeType("Spark.CIAS")]
    internal class CIASNode : Node, ICIASNode
    {
        public CIASNode() { }

        public ICIASBridgeModule CIASBridgeModule { get { return GetModules<CIASBridgeModule>().FirstOrDefault(); } }

        public ISystemModule SystemModule { get { return GetModules<SystemModule>().FirstOrDefault(); } }

        /// <summary>
        /// The lookup is passed to the client object with this node.
        /// </summary>
        public IEnumerable<ICIASIBSystem> FindRelatedIBSystem()
        {
            // Returns this node related CIASIBSystems.
            return client.FindCIASIBSystem(this);
        }
    }
}
