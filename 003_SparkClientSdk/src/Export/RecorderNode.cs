/*
 * Represents a node registered as "Spark.Recorder", giving typed access to its modules, each the
 * first of its class or null when absent. Related devices come from a lookup on the client, while
 * related IB systems come from the node's CIAS bridge module.
 */
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using System.Linq;

namespace Spark.Client.Sdk.Export
{
    [NodeType("Spark.Recorder")]
    class RecorderNode : Node, IRecorderNode
    {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RecorderNode"/> class.
		/// </summary>
		public RecorderNode() {
		}
		#endregion

		#region IRecorderNode Implementation

        /// <inheritdoc/>
        public IDeviceBridgeModule DeviceBridgeModule
        {
            get { return GetModules<DeviceBridgeModule>().FirstOrDefault(); }
        }

        /// <inheritdoc/>
        public ICIASBridgeModule CIASBridgeModule
        {
            get { return GetModules<CIASBridgeModule>().FirstOrDefault(); }
        }

		/// <inheritdoc/>
		public IRecorderModule RecorderModule
		{
			get { return GetModules<RecorderModule>().FirstOrDefault(); }
		}

		/// <inheritdoc/>
		public ISystemModule SystemModule
		{
			get { return GetModules<SystemModule>().FirstOrDefault(); }
		}

        /// <inheritdoc/>
        public IEnumerable<IDevice> FindRelatedDevices()
        {
            // Delegates to the client, passing this node as the recorder to search for.
            return client.FindRecorderDevices(this);
        }

        /// <inheritdoc/>
        public IEnumerable<ICIASIBSystem> FindRelatedIBSystems()
        {
            var module = CIASBridgeModule;
            // A node without a CIAS bridge module yields an empty sequence instead of null, so
            // callers can enumerate the result directly.
            if (module == null)
                return Enumerable.Empty<ICIASIBSystem>();
            return module.IBSystems;
        }
        #endregion
	}
}
