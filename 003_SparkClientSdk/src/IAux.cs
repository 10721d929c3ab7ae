/*
 * An AUX resource on a parent device, with an active flag and a matching change event.
 */
namespace Spark.Client.Sdk
{
	public interface IAux : IResource
	{
		string Id { get; }

		string Description { get; set; }

		IDevice ParentDevice { get; }

		bool IsActive { get; }

		event BooleanStatusEventHandler OnIsActiveStatusChanged;
	}
}
