/*
 * Signature for handlers that receive a sender and BooleanRequestResultEventArgs.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void BooleanRequestResultEventHandler(object sender, BooleanRequestResultEventArgs e);
}
