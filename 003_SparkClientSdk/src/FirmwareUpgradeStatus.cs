/*
 * Firmware upgrade states, where Unknown is 0 and the default value.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public enum FirmwareUpgradeStatus
	{
		Unknown,
		InProgress,
		Complete,
		Error
	}
}
