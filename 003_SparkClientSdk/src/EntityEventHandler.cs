/*
 * Signature for handlers that receive a sender and EntityEventArgs.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void EntityEventHandler(object sender, EntityEventArgs e);
}
