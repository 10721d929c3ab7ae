/*
 * Signature for handlers that receive a sender and BooleanStatusEventArgs.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void BooleanStatusEventHandler(object sender, BooleanStatusEventArgs e);
}
