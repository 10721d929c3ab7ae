using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Service;
using Spark.Tests.UserControls;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils.MVVM;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.Client
{
    public class ViewModelResolverTests
    {
        /// <summary>
        /// A view model built through the client's own resolver (DefaultInstaller's CastleViewModelResolver over the container) holds that
        /// resolver and gets through it the view models it asks for, as the alarm history page gets its alarm and category filters (the
        /// page itself needs PresentationFramework; the view models are made without the touch service and common settings, which need
        /// WPF); its Release gives it back to the container.
        /// </summary>
        [Fact]
        public void ViewModelBuiltThroughTheResolverGetsTheViewModelsItAsksForThroughItAndIsReleasedByIt()
        {
            var broker = new MessageBroker(null);
            var dispatcher = new InlineDispatcher();
            using (var container = new WindsorContainer())
            {
                container.Register(Component.For<IWindsorContainer>().Instance(container), Component.For<IViewModelResolver>().ImplementedBy<CastleViewModelResolver>(),
                    Component.For<EventAlarmGridViewItemViewModel>().UsingFactoryMethod(() => new EventAlarmGridViewItemViewModel(broker, dispatcher, null, null)).LifestyleTransient(),
                    Component.For<AlarmCategoryViewModel>().UsingFactoryMethod(() => new AlarmCategoryViewModel(broker, dispatcher, null, null)).LifestyleTransient());
                var resolver = container.Resolve<IViewModelResolver>();

                var page = resolver.GetViewModel<EventAlarmGridViewItemViewModel>();
                var filter = page.ViewModelResolver.GetViewModel<AlarmCategoryViewModel>();

                Assert.Same(resolver, filter.ViewModelResolver);
                Assert.True(container.Kernel.ReleasePolicy.HasTrack(page));
                page.Release();
                Assert.False(container.Kernel.ReleasePolicy.HasTrack(page));
            }
        }
    }
}
