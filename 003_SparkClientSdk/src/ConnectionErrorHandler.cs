/*
 * Signature for handlers that receive a sender and ConnectionErrorArgs.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void ConnectionErrorHandler(object sender, ConnectionErrorArgs args);
}
