/*
 * Modes of discovery iteration, where Default is 0 and the default value.
 */
namespace Spark.Client.Sdk
{
	public enum DiscoveryIterationType
	{
		Default,
		Iterative,
		OneShot,
	}
}
