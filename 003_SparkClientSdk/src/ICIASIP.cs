/*
 * An editable address and port pair, where the ushort port limits it to 0 to 65535.
 */
namespace Spark.Client.Sdk
{
	public interface ICIASIP
	{
		string IpAddress { get; set; }

		ushort Port { get; set; }
	}
}
