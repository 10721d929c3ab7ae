namespace Spark.Client.Sdk
{
	public interface IAuxInput : IAux
	{
	}
}
