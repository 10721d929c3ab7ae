using System;
using Spark.Utils.MVVM;

namespace Spark.Client.Service
{
    /// <summary>
    /// Base of the view model resolvers: the typed forms, the interceptor call and the hand-over of the resolver to the
    /// view model it creates are done here, the creation and release of the instance by <see cref="GetViewModelCore"/> and <see cref="ReleaseCore"/>.
    /// </summary>
    public abstract class AbstractViewModelResolver : IViewModelResolver
    {
        public T GetViewModel<T>() where T : ICanBeResolvedByViewModelResolver
        {
            return (T)GetViewModel(typeof(T));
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
            var viewModel = GetViewModelCore(viewModelType);
            var resolvable = viewModel as ICanBeResolvedByViewModelResolver;
            if (resolvable != null)
            {
                resolvable.ResolvedWithViewModelResolver(this);
            }
            return viewModel;
        }

        public void Release(object viewModel)
        {
            ReleaseCore(viewModel);
        }

        protected abstract object GetViewModelCore(Type viewModelType);

        protected abstract void ReleaseCore(object viewModel);
    }
}
