/*
 * Marker for login parameter types that LoginParametersResolver may build through the container.
 */
namespace Spark.DAL
{
    public interface ICanBeResolvedByLoginParametersResolver
    {
    }
}
