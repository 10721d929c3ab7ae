/*
 * Registers AlarmsManager as the singleton IAlarmsManager in a Windsor container. It skips the
 * registration when any component for that service already exists, so an earlier registration
 * stays in place.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Spark.Client.Sdk.Alarms;

namespace Spark.Client.Sdk.Installers
{
    public class AlarmsManagerInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Check whether the IAlarmsManager is registered and register it if necessary.
            if (!container.Kernel.HasComponent(typeof (IAlarmsManager)))
                container.Register(Component.For<IAlarmsManager>().ImplementedBy<AlarmsManager>().LifestyleSingleton());
        }
    }
}
