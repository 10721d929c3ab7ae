/*
 * Outcomes of a device DNS operation, where NotSupported is the default.
 */
namespace Spark.Client.Sdk
{
	public enum DeviceDnsResult
	{
		NotSupported,
		Success,
		Failure,
		Error,
	}
}
