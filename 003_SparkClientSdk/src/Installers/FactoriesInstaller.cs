/*
 * Prepares a Windsor container for the SDK factories. It first adds a TypedFactoryFacility when
 * the kernel has none, then registers ten factory classes as singletons: five from the Protocol
 * factories namespace and five from Export. The using aliases settle the short names that exist in
 * both namespaces, so the unqualified names resolve to Protocol (ClientFactory to Export), and the
 * Export ones are written with their namespace prefix.
 */
using System.Linq;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Protocol.Factories;
using AlarmFactory = Spark.Client.Sdk.Protocol.Factories.AlarmFactory;
using ClientFactory = Spark.Client.Sdk.Export.Factories.ClientFactory;
using ModulesFactory = Spark.Client.Sdk.Protocol.Factories.ModulesFactory;
using NodesFactory = Spark.Client.Sdk.Protocol.Factories.NodesFactory;
using PlayersFactory = Spark.Client.Sdk.Protocol.Factories.PlayersFactory;
using ResourcesFactory = Spark.Client.Sdk.Protocol.Factories.ResourcesFactory;

namespace Spark.Client.Sdk.Installers
{
    public class FactoriesInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Check whether the TypedFactoryFacility (Needed for resource creation) is valid.
            if (!container.Kernel.GetFacilities().OfType<TypedFactoryFacility>().Any())
                container.Kernel.AddFacility<TypedFactoryFacility>();

            // These singleton registrations are not guarded by HasComponent, so the installer
            // registers all ten every time it runs.
            container.Register(
                Component.For<ResourcesFactory>().LifestyleSingleton(),
                Component.For<ModulesFactory>().LifestyleSingleton(),
                Component.For<NodesFactory>().LifestyleSingleton(),
                Component.For<AlarmFactory>().LifestyleSingleton(),
                Component.For<PlayersFactory>().LifestyleSingleton(),
                Component.For<Export.Factories.ResourcesFactory>().LifestyleSingleton(),
                Component.For<Export.Factories.ModulesFactory>().LifestyleSingleton(),
                Component.For<Export.Factories.NodesFactory>().LifestyleSingleton(),
                Component.For<Export.Factories.PlayersFactory>().LifestyleSingleton(),
                Component.For<ClientFactory>().LifestyleSingleton());
        }
    }
}
