/*
 * Registers ControlKeyboardManager as the singleton IControlKeyboardManager in a Windsor
 * container, unless a component for that service is already registered.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Spark.Client.Sdk.ControlKeyboards;

namespace Spark.Client.Sdk.Installers
{
    public class ControlKeyboardsInstaller : IWindsorInstaller
    {
        /// <summary>
        /// Only the service type is checked, so an existing registration is kept whatever its
        /// implementation or lifestyle.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Check whether the IControlKeyboardManager is registered and register it if necessary.
            if (container.Kernel.HasComponent(typeof(IControlKeyboardManager)) == false)
                container.Register(Component.For<IControlKeyboardManager>().ImplementedBy<ControlKeyboardManager>().LifestyleSingleton());
        }
    }

}
