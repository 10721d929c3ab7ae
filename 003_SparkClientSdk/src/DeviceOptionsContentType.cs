namespace Spark.Client.Sdk
{
	public enum DeviceOptionsContentType
	{
		None,
		XML
	}
}
