/*
 * Two kinds of factory defaults, where Hard is value 0 and the default.
 */
namespace Spark.Client.Sdk
{
	public enum DeviceFactoryDefaultsType
	{
		Hard,
		Soft,
	}
}
