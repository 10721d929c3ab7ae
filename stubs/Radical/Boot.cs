// Stand-in for Topics.Radical's Castle Windsor application bootstrapper: container, the exported installers, convention registrations, broker subscriptions of the message handlers and the boot/shutdown callbacks.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Topics.Radical.Threading;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;

namespace Topics.Radical
{
    public static class ServiceProviderExtensions
    {
        public static T GetService<T>(this IServiceProvider provider)
        {
            return (T)provider.GetService(typeof(T));
        }
    }
}

namespace Topics.Radical.Windows.Presentation.Boot
{
    /// <summary>What the bootstrapper scans; set in OnBeforeInstall.</summary>
    public class BootstrapConventions
    {
        public BootstrapConventions()
        {
            this.IncludeAssemblyInContainerScan = a => true;
        }

        public Func<Assembly, bool> IncludeAssemblyInContainerScan { get; set; }
    }

    /// <summary>Keeps a type out of the bootstrapper's convention registrations.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DisableAutomaticRegistrationAttribute : Attribute
    {
    }

    public class ApplicationShutdownArgs : EventArgs
    {
        public ApplicationShutdownArgs(int exitCode)
        {
            this.ExitCode = exitCode;
        }

        public int ExitCode { get; private set; }
    }

    public class WindsorApplicationBootstrapper : IServiceProvider
    {
        private static readonly string[] OutsideAssemblies = { "System", "Microsoft", "mscorlib", "Castle.", "log4net", "Topics.Radical", "Presentation", "WindowsBase", "xunit", "netstandard" };

        private readonly BootstrapConventions conventions = new BootstrapConventions();
        private IWindsorContainer container;
        private Action<BootstrapConventions> onBeforeInstall;
        private Action<IServiceProvider> onBoot;
        private Action<IServiceProvider> onBootCompleted;
        private Action<Exception> onUnhandledException;
        private Action<ApplicationShutdownArgs> onShutdown;
        private bool isBooted;

        /// <summary>Boots when the current WPF application starts and cleans up when it exits.</summary>
        public WindsorApplicationBootstrapper()
        {
            var app = Application.Current;
            if (app != null)
            {
                app.Startup += (s, e) => this.Boot();
                app.Exit += (s, e) => this.Shutdown(e.ApplicationExitCode);
                app.DispatcherUnhandledException += (s, e) => this.onUnhandledException?.Invoke(e.Exception);
            }
        }

        public WindsorApplicationBootstrapper OnBeforeInstall(Action<BootstrapConventions> action)
        {
            this.onBeforeInstall = action;
            return this;
        }

        public WindsorApplicationBootstrapper OnBoot(Action<IServiceProvider> action)
        {
            this.onBoot = action;
            return this;
        }

        public WindsorApplicationBootstrapper OnBootCompleted(Action<IServiceProvider> action)
        {
            this.onBootCompleted = action;
            return this;
        }

        public WindsorApplicationBootstrapper OnUnhandledException(Action<Exception> action)
        {
            this.onUnhandledException = action;
            return this;
        }

        public WindsorApplicationBootstrapper OnShutdown(Action<ApplicationShutdownArgs> action)
        {
            this.onShutdown = action;
            return this;
        }

        /// <summary>The container's component for the type, or null when there is none (or before boot).</summary>
        public object GetService(Type serviceType)
        {
            if (this.container == null)
            {
                return null;
            }

            return this.container.Kernel.HasComponent(serviceType) ? this.container.Resolve(serviceType) : null;
        }

        public void Boot()
        {
            if (this.isBooted)
            {
                return;
            }

            this.isBooted = true;
            this.container = new WindsorContainer();

            var dispatcher = new WpfDispatcher(Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher);
            var broker = new MessageBroker(dispatcher);
            var handler = new ConventionsHandler(broker);

            this.container.Register(
                Component.For<IWindsorContainer>().Instance(this.container),
                Component.For<IServiceProvider>().Instance(this),
                Component.For<IDispatcher>().Instance(dispatcher),
                Component.For<IMessageBroker>().Instance(broker),
                Component.For<IConventionsHandler, ConventionsHandler>().Instance(handler),
                Component.For<IViewResolver>().ImplementedBy<ViewResolver>().LifestyleSingleton(),
                Component.For<IReleaseComponents>().ImplementedBy<ComponentReleaser>().LifestyleSingleton());

            this.onBeforeInstall?.Invoke(this.conventions);

            var assemblies = this.GetAssembliesToScan().ToList();
            foreach (var assembly in assemblies)
            {
                // only the installers exported for the container (MEF's [Export(typeof(IWindsorInstaller))]); the others are
                // run by whoever owns them (003's by its client SDK factory)
                foreach (var installer in GetTypes(assembly).Where(t => typeof(IWindsorInstaller).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(ExportAttribute), false).OfType<ExportAttribute>().Any(e => e.ContractType == typeof(IWindsorInstaller))))
                {
                    this.container.Install((IWindsorInstaller)Activator.CreateInstance(installer, true));
                }
            }

            foreach (var assembly in assemblies)
            {
                this.RegisterByConvention(assembly, broker);
            }

            broker.Subscribe<CloseViewRequest>(this, InvocationModel.Safe, (s, m) =>
            {
                (handler.GetViewOfViewModel(m.ViewOwner) as Window)?.Close();
            });

            this.onBoot?.Invoke(this);
            this.OnBootCompleted(this);
        }

        protected virtual void OnBootCompleted(IServiceProvider serviceProvider)
        {
            this.onBootCompleted?.Invoke(serviceProvider);
        }

        private void Shutdown(int exitCode)
        {
            this.onShutdown?.Invoke(new ApplicationShutdownArgs(exitCode));
            this.container?.Dispose();
            this.container = null;
        }

        private IEnumerable<Assembly> GetAssembliesToScan()
        {
            var entry = Assembly.GetEntryAssembly();
            var folder = entry != null ? Path.GetDirectoryName(entry.Location) : AppDomain.CurrentDomain.BaseDirectory;
            var found = new Dictionary<string, Assembly>();

            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                found[a.GetName().Name] = a;
            }

            foreach (var file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    if (!found.ContainsKey(name.Name) && !IsOutside(name.Name))
                    {
                        found[name.Name] = Assembly.Load(name);
                    }
                }
                catch (BadImageFormatException)
                {
                    // Native libraries next to the program are not .NET assemblies.
                }
                catch (FileLoadException)
                {
                }
            }

            return found.Values.Where(a => !IsOutside(a.GetName().Name) && this.conventions.IncludeAssemblyInContainerScan(a));
        }

        private static bool IsOutside(string name)
        {
            return OutsideAssemblies.Any(p => name.StartsWith(p, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }

            return types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && !t.Name.StartsWith("<"));
        }

        /// <summary>Views and view models (transient, their properties not injected: their own code sets them), message handlers (singleton, subscribed to the broker) and services (singleton, by their interfaces).</summary>
        private void RegisterByConvention(Assembly assembly, MessageBroker broker)
        {
            var registered = new HashSet<Type>(this.container.Kernel.GetAssignableHandlers(typeof(object)).Select(h => h.ComponentModel.Implementation));

            foreach (var type in GetTypes(assembly).Where(t => !t.IsDefined(typeof(DisableAutomaticRegistrationAttribute), false)))
            {
                if (typeof(IHandleMessage).IsAssignableFrom(type))
                {
                    // A handler an installer registered itself is still subscribed.
                    if (!registered.Contains(type))
                    {
                        this.container.Register(Component.For(type).LifestyleSingleton());
                    }

                    var messageType = GetHandledMessageType(type);
                    var model = typeof(INeedSafeSubscription).IsAssignableFrom(type) ? InvocationModel.Safe : InvocationModel.Default;
                    var handlerType = type;
                    broker.Subscribe(type, messageType, model, (s, m) => ((IHandleMessage)this.container.Resolve(handlerType)).Handle(s, m));
                }
                else if (registered.Contains(type))
                {
                    continue;
                }
                else if ((type.Name.EndsWith("View") && typeof(DependencyObject).IsAssignableFrom(type)) || type.Name.EndsWith("ViewModel"))
                {
                    this.container.Register(Component.For(type).LifestyleTransient().PropertiesIgnore(p => true));
                }
                else if (type.Namespace != null && type.Namespace.EndsWith(".Services") && type.IsPublic)
                {
                    var contracts = type.GetInterfaces().Where(i => i.IsPublic && i.Namespace != null && !i.Namespace.StartsWith("System")).ToArray();
                    if (contracts.Length > 0)
                    {
                        this.container.Register(Component.For(contracts).ImplementedBy(type).LifestyleSingleton());
                    }
                }
            }
        }

        private static Type GetHandledMessageType(Type handlerType)
        {
            for (var t = handlerType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(AbstractMessageHandler<>) || t.GetGenericTypeDefinition() == typeof(MessageHandler<>)))
                {
                    return t.GetGenericArguments()[0];
                }
            }

            return typeof(object);
        }
    }
}
