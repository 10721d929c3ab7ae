using System.Collections.Generic;
using System.Linq;

using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Protocol
{
    [NodeType("Spark.EvaPerimeter")]
    internal class EvaPerimeterNode : Node, IEvaPerimeterNode
    {
        /// <summary>
        /// Gets the associated EvaPerimeter module.
        /// </summary>
        public IEvaPerimeterModule EvaPerimeterModule
        {
            get
            {
                return GetModules<EvaPerimeterModule>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the associated system module.
        /// </summary>
        public ISystemModule SystemModule
        {
            get
            {
                return GetModules<SystemModule>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets any <see cref="IDevice"/>s related to this <see cref="INode"/>.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IDevice> FindRelatedDevices()
        {
            return client.FindEvaPerimeterDevices(this);
        }
    }
}
