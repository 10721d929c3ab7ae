/*
 * Categories that an entity reference may name, where None is 0.
 */
namespace Spark.Client.Sdk
{
	public enum EntityReferenceCategories
	{
		None,
		Node,
		Module,
		Resource,
	}
}
