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
using Spark.Membership;
using Spark.Utils.CryptoService;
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

        [Fact]
        public void Package_user_logs_in_and_wrong_password_is_refused()
        {
            WritePackage();

            var session = CreateMembership().Login("127.0.0.1", 0, PlayerUser, PlayerPassword, configFile, LoginType.Client);
            Assert.Equal(PlayerUser, session.User.Name);

            Assert.Throws<ClientSdkMembershipException>(
                () => CreateMembership().Login("127.0.0.1", 0, PlayerUser, "wrong", configFile, LoginType.Client));
        }
    }
}
