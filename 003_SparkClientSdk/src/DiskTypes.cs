/*
 * Kinds of disk, where Unknown is 0 and the default value.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public enum DiskTypes
	{
		Unknown,
		Invalid,
		Removable,
		Fixed,
		Remote,
		CdRom,
		RamDisk
	}
}
