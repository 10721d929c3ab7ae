using System;
using System.IO;
using System.Linq;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Factories;
using Spark.Localization;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Spark.Utils.CryptoService;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.UserControls
{
    /// <summary>
    /// The user form over the client SDK's offline client, logged in to a package whose authentication module
    /// holds the users "operator" and "supervisor" (the factory builds the client as 003's ClientSdkFactory builds
    /// its export clients).
    /// </summary>
    public class UserFormTests : IDisposable
    {
        private const string ExistingUser = "operator";
        private const string EditedUser = "supervisor";
        private const string Password = "s3cret";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "spark-users-" + Guid.NewGuid().ToString("N"));

        private class PackageClientSdkFactory : AbstractClientSdkFactory
        {
            private readonly WindsorContainer container = new WindsorContainer();
            private readonly string configFile;

            public PackageClientSdkFactory(string folder)
            {
                container.Kernel.AddFacility<TypedFactoryFacility>();
                container.Register(
                    Component.For<IWindsorContainer>().Instance(container),
                    Component.For<ISimmetricCryptoService>().ImplementedBy<AesCryptoService>(),
                    Component.For<ResourcesFactory>().LifestyleSingleton(),
                    Component.For<ModulesFactory>().LifestyleSingleton(),
                    Component.For<NodesFactory>().LifestyleSingleton(),
                    Component.For<PlayersFactory>().LifestyleSingleton(),
                    Component.For<ClientFactory>().LifestyleSingleton());

                configFile = Path.Combine(folder, "config.xml");
                WritePackage();
            }

            private void WritePackage()
            {
                var source = container.Resolve<ClientFactory>().Create();
                var node = container.Resolve<NodesFactory>().Create(source, "Spark.Recorder");
                source.AddInnerNode(node);
                var authentication = container.Resolve<ModulesFactory>().Create(source, node, "Spark.Module.Authentication");
                source.AddInnerModule(authentication);

                using (IExportData exportData = container.Resolve<ClientFactory>().Create())
                {
                    exportData.AddModuleFromExistingOne(authentication);
                    var module = exportData.GetActiveAuthenticationModule();
                    var group = module.CreateUsersGroup("Operators");
                    module.CreateUser(ExistingUser, Password, group.Uid);
                    module.CreateUser(EditedUser, Password, group.Uid);
                    exportData.Serialize(configFile);
                }
            }

            protected override IClientSdk CreateCore()
            {
                IClientSdk client = container.Resolve<ClientFactory>().Create();
                client.Identify(Guid.Empty, configFile);
                client.Connect("127.0.0.1", 0, string.Empty, ExistingUser, Password);
                clients.Add(client);
                return client;
            }

            protected override IClientSdk CreateProtocolCore()
            {
                return CreateCore();
            }

            protected override IClientSdk CreateExportCore()
            {
                return CreateCore();
            }

            protected override void ReleaseCore()
            {
                container.Dispose();
            }
        }

        public UserFormTests()
        {
            System.IO.Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(folder, true);
        }

        [Fact]
        public void A_user_cannot_be_renamed_to_the_name_of_another_user()
        {
            using (var factory = new PackageClientSdkFactory(folder))
            {
                var supervisor = factory.Create().GetActiveAuthenticationModule().Users.Single(u => u.Name == EditedUser);
                var form = new UserViewModel(new MessageBroker(null), new InlineDispatcher(), factory, null, null);
                form.Initialize(supervisor);

                form.UserName = ExistingUser;
                Assert.False(form.Validate());
                Assert.Contains(Strings.UsernameAlreadyExists, form["UserName"]);

                form.UserName = "night shift";
                form.Validate();
                Assert.Null(form["UserName"]);
            }
        }
    }
}
