/*
 * Signature for handlers that receive a sender and ChangesEventArgs.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void ChangesEventHandler(object sender, ChangesEventArgs e);
}
