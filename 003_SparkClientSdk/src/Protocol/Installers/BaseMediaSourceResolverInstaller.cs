/*
 * Adds a TypedFactoryFacility when the kernel has none, and registers BaseMediaSourceResolver as
 * the singleton Spark.Media.IBaseMediaSourceResolver only when no component serves that service
 * yet. A resolver registered earlier by the host is therefore kept.
 */
using System.Linq;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Spark.Client.Sdk.Players;

namespace Spark.Client.Sdk.Protocol.Installers
{
    public class BaseMediaSourceResolverInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            if (!container.Kernel.GetFacilities().OfType<TypedFactoryFacility>().Any())
                container.Kernel.AddFacility<TypedFactoryFacility>();

            // Only the service type is checked, so any existing implementation or lifestyle wins.
            if (!container.Kernel.HasComponent(typeof (Spark.Media.IBaseMediaSourceResolver)))
                container.Register(Component.For<Spark.Media.IBaseMediaSourceResolver>().ImplementedBy<BaseMediaSourceResolver>().LifestyleSingleton());
        }
    }
}
