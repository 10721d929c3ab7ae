/*
 * Adds a TypedFactoryFacility when the kernel has none, then registers LivePlayersManager as the
 * singleton ILivePlayersManager.
 */
using System.Linq;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Spark.Client.Sdk.Players;

namespace Spark.Client.Sdk.Installers
{
    public class LivePlayersManagerInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            if (!container.Kernel.GetFacilities().OfType<TypedFactoryFacility>().Any())
                container.Kernel.AddFacility<TypedFactoryFacility>();

            // This registration is unconditional, unlike the facility step above, so a second
            // install registers the service again.
            container.Register(Component.For<ILivePlayersManager>().ImplementedBy<LivePlayersManager>().LifestyleSingleton());
        }
    }
}
