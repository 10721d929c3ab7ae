using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// Represents an Eva Perimeter Node in the system.
    /// </summary>
    [NodeType("Spark.EvaPerimeter")]
    internal class EvaPerimeterNode : Node, IEvaPerimeterNode
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaPerimeterNode"/> class.
        /// </summary>
        public EvaPerimeterNode()
        {
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Gets the Eva Perimeter Module.
        /// </summary>
        /// <returns>The Eva Perimeter Module associated to this node.</returns>
        public IEvaPerimeterModule EvaPerimeterModule
        {
            get
            {
                return GetModules<EvaPerimeterModule>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the associated System Module.
        /// </summary>
        /// <returns>Gets the first system module.</returns>
        public ISystemModule SystemModule
        {
            get { return GetModules<SystemModule>().FirstOrDefault(); }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Gets Eva Perimeter related devices.
        /// </summary>
        /// <returns>All EvaPerimeter devices.</returns>
        public IEnumerable<IDevice> FindRelatedDevices()
        {
            return client.FindEvaPerimeterDevices(this);
        }

        #endregion // Methods
    }
}
