namespace Spark.Client.Sdk
{
	public enum CIASConnectionType
	{
		client,
		server
	}
}
