namespace Spark.Client.Sdk
{
	public enum DeviceDateTimeResult
	{
		NotSupported,
		Success,
		Error,
		// members that callers use
		Unresponsive,
	}
}
