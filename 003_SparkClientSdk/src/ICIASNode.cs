/*
 * A CIAS node that exposes its bridge and system modules and its related IB systems.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	public interface ICIASNode : INode
	{
		ICIASBridgeModule CIASBridgeModule { get; }

		ISystemModule SystemModule { get; }

		IEnumerable<ICIASIBSystem> FindRelatedIBSystem();
	}
}
