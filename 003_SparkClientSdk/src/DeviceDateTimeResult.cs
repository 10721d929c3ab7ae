namespace Spark.Client.Sdk
{
	public enum DeviceDateTimeResult
	{
		NotSupported,
		Success,
		Error,
	}
}
