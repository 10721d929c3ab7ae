/*
 * Presents a recorder node's modules as typed properties and lets callers find devices and CIAS IB
 * systems related to it. Each property takes the first module of its concrete type, or null when
 * none is present. The two finder methods hand this node to the base class's client field, which
 * does the search.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Collections.Generic;
    using System.Linq;

    using Spark.Client.Sdk.Attributes;

    [NodeType("Spark.Recorder")]
    internal class RecorderNode : Node, IRecorderNode
    {
        #region Properties

        public IDeviceBridgeModule DeviceBridgeModule
        {
            get
            {
                return GetModules<DeviceBridgeModule>().FirstOrDefault();
            }
        }

        public ICIASBridgeModule CIASBridgeModule
        {
            get
            {
                return GetModules<CIASBridgeModule>().FirstOrDefault();
            }
        }

        public IRecorderModule RecorderModule
        {
            get
            {
                return GetModules<RecorderModule>().FirstOrDefault();
            }
        }

        public ISystemModule SystemModule
        {
            get
            {
                return GetModules<SystemModule>().FirstOrDefault();
            }
        }

        #endregion

        #region Methods

        public IEnumerable<IDevice> FindRelatedDevices()
        {
            return client.FindRecorderDevices(this);
        }

        public IEnumerable<ICIASIBSystem> FindRelatedIBSystems()
        {
            return client.FindCIASIBSystem(this);
        }

        #endregion
    }
}
