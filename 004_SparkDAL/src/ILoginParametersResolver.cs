/*
 * Resolves login parameters either from a generic type argument or from a runtime Type.
 */
namespace Spark.DAL
{
    public interface ILoginParametersResolver
    {
        T GetLoginParameters<T>() where T : ICanBeResolvedByLoginParametersResolver;
        object GetLoginParameters(System.Type loginParametersType);
    }
}
