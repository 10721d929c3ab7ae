/*
 * Registers the client's services with a Castle Windsor container and is exported through MEF so
 * it can be discovered as an IWindsorInstaller. Install first makes sure the typed-factory
 * facility exists, because the dockable-windows factory registration further down depends on it.
 * Most services are singletons shared across the application. The initialize-parameter and
 * login-parameter classes are transient, so each resolve returns a new object.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Castle.Core;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Spark.Cameras.Export;
using Spark.Client.Service;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Membership;
using Spark.Utils;
using Spark.Utils.BusyManagement;
using Spark.Utils.CryptoService;
using Spark.Utils.MVVM;

namespace Spark.Client
{
    /// <summary>
    /// The MEF export lets a composition container discover this installer by its IWindsorInstaller
    /// contract alongside other exported installers.
    /// </summary>
    [Export(typeof (IWindsorInstaller))]
    public class DefaultInstaller : IWindsorInstaller
    {
        #region A. IWindsorInstaller related methods...

        /// <summary>
        /// The registrations are not guarded. If Install runs twice on the same container, Windsor
        /// rejects the second registration of each component, because the default component name is
        /// the implementation type name and it would already be taken.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Windsor throws if a facility of the same type is added twice, so the facility is
            // added only when no earlier installer has added it. The AsFactory registration below
            // needs this facility to be present.
            if (!container.Kernel.GetFacilities().OfType<TypedFactoryFacility>().Any())
            {
                container.Kernel.AddFacility<TypedFactoryFacility>();
            }

            // The settings factory and the settings object are both singletons, so every consumer
            // shares one settings instance.
            container.Register(
                Component
                    .For<ICommonSettingsFactory>()
                    .ImplementedBy<Service.CommonSettingsFactory>()
                    .LifeStyle.Is(LifestyleType.Singleton),
                Component
                    .For<ICommonSettings>()
                    .ImplementedBy<CommonSettings>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

            // A single dispatcher instance is shared by every component that needs to marshal work
            // onto the WPF thread.
            container.Register(
                Component
                    .For<ISmartDispatcher>()
                    .ImplementedBy<WpfSmartDispatcher>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );
            
            container.Register(
                Component
                    .For<IViewModelResolver>()
                    .ImplementedBy<CastleViewModelResolver>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

            container.Register(
                Component
                    .For<IUserControlResolver>()
                    .ImplementedBy<UserControlResolver>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

            // The resolver is a singleton, while each parameter class is transient. Every resolve
            // therefore yields a fresh parameter object that its caller can fill in without
            // affecting other view-models. The full-screen handler, for example, sets the hosted
            // view-model and the boot-mode flags on the object it receives.
            container.Register(
                Component
                    .For<UserControls.Presentation.InitializeParameters.InitializeParametersResolver.IInitializeParametersResolver>()
                    .ImplementedBy<UserControls.Presentation.InitializeParameters.InitializeParametersResolver.InitializeParametersResolver>()
                    .LifeStyle.Is(LifestyleType.Singleton),
                Component
                    .For<UserControls.Presentation.InitializeParameters.SingleVideoInputDevicePlaybackViewModelInitializeParameters>()
                    .LifeStyle.Is(LifestyleType.Transient),
                Component
                    .For<UserControls.Presentation.InitializeParameters.SingleVideoInputDeviceInstantReplayViewModelInitializeParameters>()
                    .LifeStyle.Is(LifestyleType.Transient),
                Component
                    .For<UserControls.Presentation.InitializeParameters.SingleVideoInputDeviceViewModelInitializeParameters>()
                    .LifeStyle.Is(LifestyleType.Transient),
                Component
                    .For<UserControls.Presentation.InitializeParameters.FullScreenViewModelInitializeParameters>()
                    .LifeStyle.Is(LifestyleType.Transient),
                Component
                    .For<UserControls.Presentation.InitializeParameters.QuadViewModelInitializeParameters>()
                    .LifeStyle.Is(LifestyleType.Transient)
            );

            container.Register(
                Component
                    .For<UserControls.IRenderingPerfomanceMonitor>()
                    .ImplementedBy<UserControls.RenderingPerfomanceMonitor>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

             // IMembership has two implementations, each named by its namespace-qualified type
             // name from Type.ToString(). A caller can select one by that name. An unnamed resolve
             // of IMembership returns the first one registered, SparkProtocolMembership.
             container.Register(
                 Component
                     .For<IMembershipFactory>()
                     .ImplementedBy<MembershipFactory>()
                     .LifeStyle.Is(LifestyleType.Singleton),
                Component
                    .For<IMembership>()
                    .ImplementedBy<SparkProtocolMembership>()
                    .Named(typeof(SparkProtocolMembership).ToString())
                    .LifeStyle.Is(LifestyleType.Singleton),
                Component
                    .For<IMembership>()
                    .ImplementedBy<ExportMembership>()
                    .Named(typeof(ExportMembership).ToString())
                    .LifeStyle.Is(LifestyleType.Singleton)
             );

            // Both login-parameter types are transient, so each login attempt gets its own
            // parameter object.
            container.Register(
                Component
                    .For<ILoginParametersResolver>()
                    .ImplementedBy<LoginParametersResolver>()
                    .LifeStyle.Is(LifestyleType.Singleton),
                Component
                    .For<Norvaren12000LoginParameters>()
                    .LifeStyle.Is(LifestyleType.Transient),
                Component
                    .For<SparkProtocolLoginParameters>()
                    .LifeStyle.Is(LifestyleType.Transient)
            );

            container.Register(
                Component
                    .For<IBusyManager>()
                    .ImplementedBy<BusyManager>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

            // AsFactory makes Windsor generate the factory implementation at runtime. Because
            // IDockableWindowsManager is a singleton, each call to the factory's Create method
            // hands back the same DockableWindowsManager instance. The full-screen handler relies
            // on this when it switches a tile to full screen.
            container.Register(
                 Component
                     .For<IDockableWindowsManagerFactory>()
                     .AsFactory(),
                 Component
                     .For<IDockableWindowsManager>()
                     .ImplementedBy<DockableWindowsManager>()
                     .Named("SetupDockableWindowsManager")
                     .LifeStyle.Is(LifestyleType.Singleton)
            );

            // The symmetric crypto service is bound to the AES implementation as a single shared
            // instance.
            container.Register(
                Component
                    .For<ISimmetricCryptoService>()
                    .ImplementedBy<AesCryptoService>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

            container.Register(
                Component
                    .For<UserControls.Services.Notifications.INotificationCenterService>()
                    .ImplementedBy<UserControls.Services.Notifications.NotificationCenterService>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

            container.Register(
                Component
                    .For<UserControls.Services.Notifications.IMetroNotificationPopupManagerService>()
                    .ImplementedBy<UserControls.Services.Notifications.MetroNotificationPopupManagerService>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

            // The export process manager is a singleton even though a factory for it is also
            // registered.
            container.Register(
                Component
                    .For<IExportProcessManagerFactory>()
                    .ImplementedBy<ExportProcessManagerFactory>()
                    .LifeStyle.Is(LifestyleType.Singleton),
                Component
                    .For<IExportProcessManager>()
                    .ImplementedBy<ExportProcessManager>()
                    .LifeStyle.Is(LifestyleType.Singleton)
            );

             // The SDK factory is registered last. Nothing in this method depends on registration
             // order apart from the facility check and the IMembership default.
             container.Register(
                 Component
                     .For<IClientSdkFactory>()
                     .ImplementedBy<SparkClientSdkFactory>()
                     .LifeStyle.Is(LifestyleType.Singleton)
             );

        }//Install
        #endregion // A. IWindsorInstaller related methods...

    }//DefaultInstaller
}
