using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Export;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.Membership;
using Spark.Tests.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.Utils.CryptoService;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.Membership
{
    /// <summary>
    /// ExportMembership logging in to an exported package (written as in the client SDK tests).
    /// </summary>
    public class ExportMembershipTests : ClientSdk.ExportPackageTests
    {
        /// <summary>
        /// A recorder node with a device bridge (one camera with one video input) and an
        /// authentication module, as the online model would hand them to the export.
        /// </summary>
        private Module directoryService;

        private IDevice BuildSourceSystem(out IAuthenticationModule authenticationModule)
        {
            var source = container.Resolve<ClientFactory>().Create();
            var node = container.Resolve<NodesFactory>().Create(source, "Spark.Recorder");
            node.Name = "Recorder 1";
            source.AddInnerNode(node);

            var bridge = container.Resolve<ModulesFactory>().Create(source, node, "Spark.Module.DeviceBridge");
            source.AddInnerModule(bridge);
            var authentication = container.Resolve<ModulesFactory>().Create(source, node, "Spark.Module.Authentication");
            source.AddInnerModule(authentication);
            authenticationModule = (IAuthenticationModule)authentication;
            directoryService = container.Resolve<ModulesFactory>().Create(source, node, Constants.Resources.DirectoryServiceModule);
            source.AddInnerModule(directoryService);

            var device = ((IDeviceBridgeModule)bridge).CreateDevice("Vendor", "Model", "admin", "pwd", "127.0.0.1", 80);
            device.Name = "Camera 1";
            var videoInput = device.CreateVideoInput();
            videoInput.Name = "Input 1";
            return device;
        }

        private void WritePackage()
        {
            IAuthenticationModule sourceAuthentication;
            var device = BuildSourceSystem(out sourceAuthentication);

            using (IExportData exportData = container.Resolve<ClientFactory>().Create())
            {
                exportData.AddResourceFromExistingOne(device);
                device.VideoInputs.ToList().ForEach(vi => exportData.AddResourceFromExistingOne(vi));
                exportData.AddModuleFromExistingOne(sourceAuthentication);
                exportData.AddModuleFromExistingOne(directoryService);

                var authentication = exportData.GetActiveAuthenticationModule();
                var group = authentication.CreateUsersGroup("Export player");
                authentication.CreateUser(PlayerUser, PlayerPassword, group.Uid);

                exportData.Serialize(configFile);
            }
        }

        private sealed class ExportClientSdkFactory : IClientSdkFactory
        {
            private readonly ClientFactory factory;

            public ExportClientSdkFactory(ClientFactory factory)
            {
                this.factory = factory;
            }

            public IClientSdk Create() => factory.Create();

            public IClientSdk Create(Guid clientUid) => factory.Create();

            public IEnumerable<IClientSdk> All() => Enumerable.Empty<IClientSdk>();

            public void Dispose()
            {
            }
        }

        private ExportMembership CreateMembership() => new ExportMembership(new ExportClientSdkFactory(container.Resolve<ClientFactory>()));

        private sealed class ExportMembershipFactory : IMembershipFactory
        {
            private readonly Func<IMembership> create;

            public ExportMembershipFactory(Func<IMembership> create)
            {
                this.create = create;
            }

            public IMembership Create() => create();
        }

        [Fact]
        public void Package_user_logs_in_and_wrong_password_is_refused()
        {
            WritePackage();

            var session = CreateMembership().Login("127.0.0.1", 0, PlayerUser, PlayerPassword, configFile, LoginType.Client);
            Assert.Equal(PlayerUser, session.User.Name);

            Assert.Throws<ClientSdkMembershipException>(
                () => CreateMembership().Login("127.0.0.1", 0, PlayerUser, "wrong", configFile, LoginType.Client));
        }

        /// <summary>
        /// The export player logs in by itself: the main window hands the parsed /w, /wlu and /wlp to the login's
        /// LoginToWorkspace, which logs in through ExportMembership and announces the session; a refused login fails
        /// the login (the client then ends with its exit code).
        /// </summary>
        [Fact]
        public void Export_player_logs_in_to_the_workspace_its_command_line_names()
        {
            WritePackage();
            var parameters = new CommandLineUtilities.Parameters();
            new Spark.Utils.CommandLineParser(parameters).Parse(string.Format("Spark.Client.exe /m:ExportPlayer /w:\"{0}\" /wlu:{1} /wlp:{2}", configFile, PlayerUser, PlayerPassword));
            Assert.True(CommandLineUtilities.ValidateParameters(parameters));

            var broker = new MessageBroker(null);
            IUserSession session = null;
            var loggedIn = new ManualResetEventSlim();
            broker.Subscribe<UserLoggedIn>(this, (s, m) => { session = m.UserSession; loggedIn.Set(); });

            var login = new SparkProtocolLoginParametersViewModel(broker, new InlineDispatcher(), new ExportMembershipFactory(CreateMembership), null, null, null, null, null);
            login.LoginToWorkspace(parameters.WorspaceFile, parameters.WorskpaceLoginUserName, parameters.WorskpaceLoginPassword);

            Assert.True(loggedIn.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(PlayerUser, session.User.Name);

            var failed = new ManualResetEventSlim();
            var refused = new SparkProtocolLoginParametersViewModel(broker, new InlineDispatcher(), new ExportMembershipFactory(CreateMembership), null, null, null, null, null);
            refused.OnLoginFailed += (s, e) => failed.Set();
            refused.LoginToWorkspace(parameters.WorspaceFile, parameters.WorskpaceLoginUserName, "wrong");

            Assert.True(failed.Wait(TimeSpan.FromSeconds(30)));
        }
    }
}
