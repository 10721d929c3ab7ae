/*
 * Names three network protocols: HTTP, HTTPS and RTSP, in that order.
 */
namespace Spark.Client.Sdk
{
	public enum DeviceNetworkProtocolName
	{
		HTTP,
		HTTPS,
		RTSP
	}
}
