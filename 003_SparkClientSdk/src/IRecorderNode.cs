using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IRecorderNode : INode
    {
        IDeviceBridgeModule DeviceBridgeModule { get; }

        ICIASBridgeModule CIASBridgeModule { get; }

        IRecorderModule RecorderModule { get; }

        ISystemModule SystemModule { get; }


        /// <summary>
        /// All Devices of Device Bridge Module.
        /// </summary>
        IEnumerable<IDevice> FindRelatedDevices();

        /// <summary>
        /// All IB Systems of IB Module.
        /// </summary>
        IEnumerable<ICIASIBSystem> FindRelatedIBSystems();
    }
}
