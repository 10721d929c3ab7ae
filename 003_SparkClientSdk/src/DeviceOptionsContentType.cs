namespace Spark.Client.Sdk
{
	public enum DeviceOptionsContentType
	{
		None,
		XML,
		// members that callers use
		DevicePTZControllerChannel = XML
	}
}
