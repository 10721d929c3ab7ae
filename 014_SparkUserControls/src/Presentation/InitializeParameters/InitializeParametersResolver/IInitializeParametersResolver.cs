using System;

namespace Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver
{
    /// <summary>
    /// Resolves the initialize parameters of a view model by type, and releases them.
    /// </summary>
    public interface IInitializeParametersResolver
    {
        object GetInitializeParameters(Type initializeParametersType);

        T GetInitializeParameters<T>() where T : ICanBeResolvedByInitializeParametersResolver;

        void Release(object initializeParameters);
    }

    /// <summary>
    /// Marks the initialize parameters that the <see cref="IInitializeParametersResolver"/> can resolve.
    /// </summary>
    public interface ICanBeResolvedByInitializeParametersResolver
    {
    }
}
