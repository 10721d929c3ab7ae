/*
 * Detail on a license download, where None is 0 and the default.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public enum DownloadLicenseDetails
	{
		None,
		VirtualMachine,
		Unavailable,
		UnknownError
	}
}
