/*
 * Two event modes, where Post is value 0 and the default.
 */
namespace Spark.Client.Sdk
{
	public enum EventModeType
	{
		Post,
		Duration,
	}
}
