using System;
using System.IO;
using System.Linq;
using System.Threading;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Installers;
using Spark.Client.Sdk.Protocol;
using Spark.Membership;
using Spark.Protocol.cppWrapper;
using Spark.Utils.CryptoService;
using Xunit;

namespace Spark.Tests.ClientSdk
{
    /// <summary>
    /// A package of the protocol stand-in's camera and recording: the online client's export data filled as
    /// the export process fills it (InternalExportProcess.CreateExportDataAndSaveToConfigXml), then opened
    /// offline as the export player opens it (ExportMembership over the export client; the wrong password is
    /// in ExportMembershipTests). The export process itself does not run under Mono: its first step
    /// (ExportProcessUtility.IsExportFolderTotalLengthValid) names ArchiveCamera, whose base AbstractCamera
    /// has PresentationCore's PixelFormat in a virtual member's signature.
    /// </summary>
    public class NodeExportPackageTests : IDisposable
    {
        private const string PlayerUser = "ExportPlayer";
        private const string PlayerPassword = "s3cret";
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private readonly SparkServer server = SparkServer.Start(SparkServer.DefaultUsersFile);
        private readonly WindsorContainer container = new WindsorContainer();
        private readonly IClientSdk client;
        private readonly string folder;
        private readonly string configFile;

        public NodeExportPackageTests()
        {
            container.Register(Component.For<IWindsorContainer>().Instance(container),
                               Component.For<ISimmetricCryptoService>().ImplementedBy<AesCryptoService>());
            container.Install(new FactoriesInstaller(), new ClientInstaller());
            client = container.Resolve<SparkProtocolClientSdk>();
            client.Identify(Guid.NewGuid(), Path.GetTempPath(), "tests");
            folder = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spark-package-" + Guid.NewGuid().ToString("N"))).FullName;
            configFile = Path.Combine(folder, "config.xml");
        }

        public void Dispose()
        {
            client.Dispose();
            container.Dispose();
            server.Dispose();
            System.IO.Directory.Delete(folder, true);
        }

        /// <summary>Hands the membership the export client (as 002's SDK factory does in export player mode).</summary>
        private sealed class ExportClientSdkFactory : IClientSdkFactory
        {
            private readonly IClientSdk client;
            public ExportClientSdkFactory(IClientSdk client) { this.client = client; }
            public IClientSdk Create() { return client; }
            public IClientSdk Create(Guid clientUid) { return client; }
            public System.Collections.Generic.IEnumerable<IClientSdk> All() { return new[] { client }; }
            public void Dispose() { }
        }

        private void WritePackage()
        {
            client.Connect("127.0.0.1", (ushort)server.Port, "admin", "spark");
            var until = DateTime.UtcNow + Wait;
            while (!(client.IsConnected && client.GetResources<IVolume>().Any() && client.GetActiveDirectoryServiceModule() != null) && DateTime.UtcNow < until) Thread.Sleep(20);
            var device = client.GetResource<IDevice>(server.ResourceUid);
            var recordedStream = client.GetResource<IRecordedStream>(server.RecordedStreamUid);

            using (var exportData = client.CreateExportData())
            {
                exportData.AddNodeFromExistingOne(device.Node);
                exportData.AddModuleFromExistingOne(device.Module);
                exportData.AddResourceFromExistingOne(device);
                var recorder = (IRecorderModule)exportData.AddModuleFromExistingOne(recordedStream.Module);
                var archive = recorder.CreateArchive("ExportArchive");
                exportData.CopyStatuses(client.GetResources<IArchive>().First(), archive);
                var volume = archive.CreateVolume();
                volume.Path = System.IO.Directory.CreateDirectory(Path.Combine(folder, "Camera 1")).FullName;
                exportData.CopyStatuses(client.GetResources<IVolume>().First(), volume);
                ((IRecordedStream)exportData.AddResourceFromExistingOne(recordedStream)).ArchiveUid = archive.Uid;

                var quad = exportData.GetActiveDirectoryServiceModule().CreateQuad(device.Name, 1, 1, QuadFormats.FULL);
                quad.CreateTile(0, device.VideoInputs.First().Uid);
                var authentication = exportData.GetActiveAuthenticationModule();
                var group = authentication.CreateUsersGroup("ExportPlayer");
                authentication.CreateUser(PlayerUser, PlayerPassword, group.Uid);
                exportData.Serialize(configFile);
            }
        }

        [Fact]
        public void Package_of_the_nodes_recording_opens_with_the_player_user_and_its_quad()
        {
            WritePackage();
            IClientSdk offline = container.Resolve<ClientFactory>().Create();

            var session = new ExportMembership(new ExportClientSdkFactory(offline)).Login("127.0.0.1", 0, PlayerUser, PlayerPassword, configFile, LoginType.Client);

            Assert.Equal(PlayerUser, session.User.Name);
            Assert.Equal("Camera 1", Assert.Single(offline.GetResources<IDevice>()).Name);
            var archive = Assert.Single(offline.GetResources<IExportedArchive>());
            Assert.True(archive.IsMounted);
            Assert.Equal(archive.Uid, Assert.Single(offline.GetResources<IRecordedStream>()).ArchiveUid);
            Assert.Equal(server.VideoInputUid, Assert.Single(Assert.Single(offline.GetActiveDirectoryServiceModule().Quads).Tiles).ContentUid);
        }
    }
}
