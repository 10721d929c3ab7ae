using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Export;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using Spark.Utils.CryptoService;
using Xunit;

namespace Spark.Tests.ClientSdk
{
    /// <summary>
    /// The offline client: a package description written by IExportData.Serialize (as the export
    /// process writes config.xml) opened by the export client and logged in to with the package's
    /// player user.
    /// </summary>
    public class ExportClientSdkTests : ExportPackageTests
    {
        /// <summary>
        /// A recorder node with a device bridge (one camera with one video input) and an
        /// authentication module, as the online model would hand them to the export.
        /// </summary>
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

                var authentication = exportData.GetActiveAuthenticationModule();
                var group = authentication.CreateUsersGroup("Export player");
                authentication.CreateUser(PlayerUser, PlayerPassword, group.Uid);

                exportData.Serialize(configFile);
            }
        }

        private IClientSdk Open(string user, string password, List<ConnectionError> errors)
        {
            IClientSdk client = container.Resolve<ClientFactory>().Create();
            client.OnConnectionError += (s, e) => errors.Add(e.ConnectionError);
            client.Identify(Guid.Empty, configFile);
            client.Connect("127.0.0.1", 0, string.Empty, user, password);
            return client;
        }

        [Fact]
        public void PackageUserLogsInAndListsNodesDevicesAndVideoInputs()
        {
            WritePackage();
            var errors = new List<ConnectionError>();

            var client = Open(PlayerUser, PlayerPassword, errors);

            Assert.Empty(errors);
            Assert.True(client.IsConnected);
            var node = Assert.Single(client.Nodes);
            Assert.Equal("Recorder 1", node.Name);
            var device = Assert.Single(client.GetResources<IDevice>());
            Assert.Equal("Camera 1", device.Name);
            Assert.Equal(node.Uid, device.Node.Uid);
            Assert.Equal("Input 1", Assert.Single(device.VideoInputs).Name);
            var session = client.GetCurrentUserSession();
            Assert.NotNull(session);
            Assert.Equal(PlayerUser, session.User.Name);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndLeavesTheClientEmpty()
        {
            WritePackage();
            var errors = new List<ConnectionError>();

            var client = Open(PlayerUser, "wrong", errors);

            Assert.Equal(ConnectionError.AuthenticationWrongCredentials, Assert.Single(errors));
            Assert.True(client.IsDisconnected);
            Assert.Empty(client.Nodes);
            Assert.Null(client.GetCurrentUserSession());
        }

        [Fact]
        public void MissingPackageReportsTheNodeAsNotAvailable()
        {
            var errors = new List<ConnectionError>();

            var client = Open(PlayerUser, PlayerPassword, errors);

            Assert.Equal(ConnectionError.NodeNotAvailable, Assert.Single(errors));
            Assert.True(client.IsDisconnected);
        }

        [Fact]
        public void RecordingActionInThePackageListsNoTargetResources()
        {
            var source = container.Resolve<ClientFactory>().Create();
            var node = container.Resolve<NodesFactory>().Create(source, "Spark.Recorder");
            source.AddInnerNode(node);
            var module = container.Resolve<ModulesFactory>().Create(source, node, "Spark.Module.EventManager");
            source.AddInnerModule(module);

            var action = (IRecordingAction)container.Resolve<ResourcesFactory>().Create(source, module, "recordingaction");

            Assert.Empty(action.TargetResources);
        }

        [Fact]
        public void IntervalOfFiveDaysIsReadBackAsWritten()
        {
            var text = TimeSpan.FromDays(5).ToSdkStringInterval();

            Assert.Equal("120:00:00.000", text);
            Assert.Equal(TimeSpan.FromDays(5), text.ToSdkTimeSpan());
        }

        [Fact]
        public void StatusValueThatIsNotAGuidReadsAsTheGivenDefault()
        {
            var status = new Status();
            status.SetStringValue("pending");
            var defaultValue = Guid.NewGuid();

            Assert.Equal(defaultValue, status.GetGuidValue(defaultValue));
        }
    }
}
