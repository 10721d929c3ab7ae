/*
 * Bit flags combine, so Bonjour|Onvif is 5, and All sets every bit.
 */
#pragma warning disable 1591

using System;

namespace Spark.Client.Sdk
{
	[Flags]
	public enum DiscoveryProtocol : uint
	{
		Unknown=0,
		Bonjour=1,
		UPnP=2,
		Onvif=4,
		All=UInt32.MaxValue
	}
}
