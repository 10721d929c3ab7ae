namespace Spark.Client.Sdk
{
	public enum CIASConnectionType
	{
		client,
		server,
		// members that callers in other parts use
		None,
	}
}
