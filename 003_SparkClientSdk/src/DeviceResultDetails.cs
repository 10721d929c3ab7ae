/*
 * Extra detail on a device result, where None is value 0 and the default.
 */
namespace Spark.Client.Sdk
{
	public enum DeviceResultDetails
	{
		None,
		Unsupported,
		NotFound,
		NotEnoughPrivileges
	}
}
