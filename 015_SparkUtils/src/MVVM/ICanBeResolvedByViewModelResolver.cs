/*
 * A view model that records the IViewModelResolver that created it through
 * ResolvedWithViewModelResolver and can be released.
 */
namespace Spark.Utils.MVVM
{
    public interface ICanBeResolvedByViewModelResolver
    {
        bool WasResolvedByViewModelResolver { get; }
        IViewModelResolver ViewModelResolver { get; }
        void ResolvedWithViewModelResolver(IViewModelResolver viewModelResolver);
        void Release();
    }
}
