/*
 * Creates view models by type, optionally running an interceptor on the new instance, and releases
 * them; the generic forms require ICanBeResolvedByViewModelResolver.
 */
using System;

namespace Spark.Utils.MVVM
{
    public interface IViewModelResolver
    {
        T GetViewModel<T>() where T : ICanBeResolvedByViewModelResolver;
        T GetViewModel<T>(Action<T> viewModelInterceptor) where T : ICanBeResolvedByViewModelResolver;
        object GetViewModel(Type viewModelType);
        void Release(object viewModel);
    }
}
