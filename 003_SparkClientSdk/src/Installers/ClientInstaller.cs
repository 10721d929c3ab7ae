/*
 * Registers SparkProtocolClientSdk and ExportClientSdk as transient Windsor components, so each
 * resolve creates a new instance.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Spark.Client.Sdk.Export;
using Spark.Client.Sdk.Protocol;

namespace Spark.Client.Sdk.Installers
{
    public class ClientInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // No HasComponent check guards these two registrations, unlike the manager installers.
            container.Register(Component.For<SparkProtocolClientSdk>().LifestyleTransient());
            container.Register(Component.For<ExportClientSdk>().LifestyleTransient());
        }
    }
}
