/*
 * Outcomes of a device NTP operation, where NotSupported is the default.
 */
namespace Spark.Client.Sdk
{
	public enum DeviceNtpResult
	{
		NotSupported,
		Success,
		Failure,
		Error,
	}
}
