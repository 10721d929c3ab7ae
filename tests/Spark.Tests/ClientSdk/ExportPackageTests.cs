using System;
using System.IO;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk.Export.Factories;
using Spark.Utils.CryptoService;

namespace Spark.Tests.ClientSdk
{
    /// <summary>
    /// The export client's factories in a container, and a temporary folder for the package's config.xml.
    /// </summary>
    public abstract class ExportPackageTests : IDisposable
    {
        protected const string PlayerUser = "exportplayer";
        protected const string PlayerPassword = "s3cret";

        protected readonly WindsorContainer container;
        protected readonly string folder;
        protected readonly string configFile;

        protected ExportPackageTests()
        {
            container = new WindsorContainer();
            container.Kernel.AddFacility<TypedFactoryFacility>();
            container.Register(
                Component.For<IWindsorContainer>().Instance(container),
                Component.For<ISimmetricCryptoService>().ImplementedBy<AesCryptoService>(),
                Component.For<ResourcesFactory>().LifestyleSingleton(),
                Component.For<ModulesFactory>().LifestyleSingleton(),
                Component.For<NodesFactory>().LifestyleSingleton(),
                Component.For<PlayersFactory>().LifestyleSingleton(),
                Component.For<ClientFactory>().LifestyleSingleton());

            folder = Path.Combine(Path.GetTempPath(), "spark-export-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            configFile = Path.Combine(folder, "config.xml");
        }

        public void Dispose()
        {
            container.Dispose();
            System.IO.Directory.Delete(folder, true);
        }
    }
}
