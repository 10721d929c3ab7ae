/*
 * A bridge module that lists IB systems and creates one from a name, address, port and connection
 * type.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	public interface ICIASBridgeModule : IModule
	{
		IEnumerable<ICIASIBSystem> IBSystems { get; }
		ICIASIBSystem CreateIBSystem(string name, string ipAddress, ushort port, CIASConnectionType connectionType);

	}
}
