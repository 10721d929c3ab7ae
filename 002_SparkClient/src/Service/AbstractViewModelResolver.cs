using System;
using Spark.Utils.MVVM;

namespace Spark.Client.Service
{
    /// <summary>
    /// Base of the view model resolvers: the typed forms and the interceptor call are done here, the
    /// creation and release of the instance by <see cref="GetViewModelCore"/> and <see cref="ReleaseCore"/>.
    /// </summary>
    public abstract class AbstractViewModelResolver : IViewModelResolver
    {
        public T GetViewModel<T>() where T : ICanBeResolvedByViewModelResolver
        {
            return (T)GetViewModelCore(typeof(T));
        }

        public T GetViewModel<T>(Action<T> viewModelInterceptor) where T : ICanBeResolvedByViewModelResolver
        {
            var viewModel = GetViewModel<T>();
            if (viewModelInterceptor != null)
            {
                viewModelInterceptor(viewModel);
            }
            return viewModel;
        }

        public object GetViewModel(Type viewModelType)
        {
            return GetViewModelCore(viewModelType);
        }

        public void Release(object viewModel)
        {
            ReleaseCore(viewModel);
        }

        protected abstract object GetViewModelCore(Type viewModelType);

        protected abstract void ReleaseCore(object viewModel);
    }
}
