using System;
using Spark.Utils.MVVM;

namespace Spark.Tests.UserControls
{
    /// <summary>Test view model resolver: every view model asked for is the one the function creates.</summary>
    internal class DelegateViewModelResolver : IViewModelResolver
    {
        private readonly Func<object> create;
        public DelegateViewModelResolver(Func<object> create) { this.create = create; }
        public T GetViewModel<T>() where T : ICanBeResolvedByViewModelResolver { return (T)create(); }
        public T GetViewModel<T>(Action<T> viewModelInterceptor) where T : ICanBeResolvedByViewModelResolver { var vm = GetViewModel<T>(); viewModelInterceptor(vm); return vm; }
        public object GetViewModel(Type viewModelType) { return create(); }
        public void Release(object viewModel) { }
    }
}
