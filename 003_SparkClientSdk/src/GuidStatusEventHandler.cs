/*
 * Signature for handlers that receive a sender and GuidStatusEventArgs.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void GuidStatusEventHandler(object sender, GuidStatusEventArgs e);
}
