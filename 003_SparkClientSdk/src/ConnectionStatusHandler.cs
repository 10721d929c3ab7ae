/*
 * Signature for handlers that receive a sender and ConnectionStatusArgs.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void ConnectionStatusHandler(object sender, ConnectionStatusArgs args);
}
