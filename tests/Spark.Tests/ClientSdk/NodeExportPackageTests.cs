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
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Spark.Interop.MediaSources.Helpers;
using Spark.Interop.MediaSources.Wrapper;
using Spark.Membership;
using Spark.Protocol.cppWrapper;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils.CryptoService;
using Xunit;
using Cpp = Spark.Utils.Cpp;

namespace Spark.Tests.ClientSdk
{
    /// <summary>
    /// A package of the protocol stand-in's camera and recording: the online client's export data filled as
    /// the export process fills it (InternalExportProcess.CreateExportDataAndSaveToConfigXml), then opened
    /// offline as the export player opens it (ExportMembership over the export client; the wrong password is
    /// in ExportMembershipTests). The export process itself does not run under Mono: its first step
    /// (ExportProcessUtility.IsExportFolderTotalLengthValid) names ArchiveCamera, whose base AbstractCamera
    /// has PresentationCore's PixelFormat in a virtual member's signature; nor do the SDK players or 007's
    /// MediaSourcePipelineNet (PresentationCore's PixelFormats). So the recording is read as they read it:
    /// the recorded stream's own media source parameters handed to the native pipeline functions 007 calls.
    /// </summary>
    public unsafe class NodeExportPackageTests : IDisposable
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
            while (!(client.IsConnected && client.GetResource<IRecordedStream>(server.RecordedStreamUid) != null && client.GetActiveDirectoryServiceModule() != null) && DateTime.UtcNow < until) Thread.Sleep(20);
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
                // the export task's download (SparkProtocolExportPlayer.Start: a Spark archive of the range, scale 0)
                var download = new DownloadParametersFactory(new FormatParametersFactory(), new VideoEncoderParametersFactory()).Create(FormatsType.SparkArchive, VideoCodecIds.H264, volume.Path);
                var start = server.RecordingSince.AddSeconds(58);
                Cpp.DateTime from, to;
                Cpp.DateTimeWrapper.Construct(&from, start.Ticks, Cpp.DateTimeKind.Utc);
                Cpp.DateTimeWrapper.Construct(&to, start.AddSeconds(14).Ticks, Cpp.DateTimeKind.Utc);
                var stopped = new ManualResetEventSlim();
                var pipeline = Pipeline(((RecordedStream)recordedStream).CreateExportMediaSourceParameters(), new MediaSourcePipelineCallbacks { Stop = (p, u) => stopped.Set() });
                Assert.Equal(ReturnCodes.SUCCESS, Internal.MediaSourcePipeline_Download(pipeline, download.Serialize(), &from, &to, 0f));
                Assert.True(stopped.Wait(Wait));
                Assert.Equal(MediaSourceStatus.Stopped, Internal.MediaSourcePipeline_GetStatus(pipeline));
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

        /// <summary>A native pipeline of the source, as MediaSourcePipelineNet creates it.</summary>
        private static MediaSourcePipelineWrapper* Pipeline(MediaSourceParameters source, MediaSourcePipelineCallbacks callbacks)
        {
            var pipeline = Internal.NewMediaSourcePipelineWrapper(callbacks, null);
            Assert.Equal(ReturnCodes.SUCCESS, Internal.MediaSourcePipeline_SetMediaSourceParameters(pipeline, source, Spark.Media.PixelFormats.Bgr24, 500, 1, 0));
            return pipeline;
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
            var tile = Assert.Single(Assert.Single(offline.GetActiveDirectoryServiceModule().Quads).Tiles);
            Assert.Equal(server.VideoInputUid, tile.ContentUid);
            Assert.Equal(tile.ContentUid, Assert.Single(Assert.Single(offline.GetResources<IDevice>()).VideoInputs).Uid);
            // the range's recorded parts: 2 s before the first gap, 2 s after it, as frames archived in the volume
            Assert.Equal(100, System.IO.Directory.GetFiles(Path.Combine(folder, "Camera 1"), "*.frm", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void Playback_of_the_recorded_stream_plays_the_recorded_interval_and_seeks()
        {
            client.Connect("127.0.0.1", (ushort)server.Port, "admin", "spark");
            var until = DateTime.UtcNow + Wait;
            while (!(client.IsConnected && client.GetResource<IRecordedStream>(server.RecordedStreamUid) != null) && DateTime.UtcNow < until) Thread.Sleep(20);
            var recordedStream = (RecordedStream)client.GetResource<IRecordedStream>(server.RecordedStreamUid);
            // the user may play it back (the playback tile keeps the streams with IsPlaybackPrivilegeAcquired; the tile's
            // base holds WPF types Mono lacks) and export it (the export view's stream reads recordings, not NoExportPrivilege)
            var exportStream = new VideoExportOptionsRecordedStreamViewModel(new Topics.Radical.Messaging.MessageBroker(null), new Spark.Tests.UserControls.InlineDispatcher(), null, null);
            exportStream.Initialize(recordedStream, server.RecordingSince, server.RecordingSince.AddMinutes(1));
            for (until = DateTime.UtcNow + Wait; exportStream.Status != VideoExportOptionsRecordedStreamStatus.RecordingsAvailable && DateTime.UtcNow < until;) Thread.Sleep(20);
            Assert.True(recordedStream.IsPlaybackPrivilegeAcquired && exportStream.Status == VideoExportOptionsRecordedStreamStatus.RecordingsAvailable);
            var times = new System.Collections.Concurrent.BlockingCollection<DateTime>();
            var pipeline = Pipeline(recordedStream.CreatePlaybackMediaSourceParameters(), new MediaSourcePipelineCallbacks
            {
                GetAndLockVideoRenderingBufferPool = (p, u, buffer, size, error) => { *buffer = (void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((int)size); *error = 0; },
                UnlockVideoRenderingBufferPool = (p, u, buffer, error) => System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)buffer),
                RenderVideoFrame = (p, u, buffer, size, width, height, stride, format, time, npt, index) => times.Add(new DateTime(Cpp.DateTimeWrapper.Ticks(time))),
            });
            Cpp.DateTime from;
            Cpp.DateTimeWrapper.Construct(&from, server.RecordingSince.AddSeconds(30).Ticks, Cpp.DateTimeKind.Utc);
            Assert.Equal(ReturnCodes.SUCCESS, Internal.MediaSourcePipeline_Play(pipeline, &from, null, 1f));
            DateTime first;
            Assert.True(times.TryTake(out first, Wait));
            Assert.Equal(server.RecordingSince.AddSeconds(30), first);

            // a seek into the gap after the first minute plays from the next recorded interval
            Cpp.DateTimeWrapper.Construct(&from, server.RecordingSince.AddSeconds(65).Ticks, Cpp.DateTimeKind.Utc);
            Assert.Equal(ReturnCodes.SUCCESS, Internal.MediaSourcePipeline_Play(pipeline, &from, null, 1f));
            do Assert.True(times.TryTake(out first, Wait)); while (first < server.RecordingSince.AddSeconds(60));
            Assert.Equal(server.RecordingSince.AddSeconds(70), first);

            // a seek's still frame (GetFrame: from the time to the same time) inside a recording is the one frame at that time
            var still = server.RecordingSince.AddSeconds(100.5);
            Cpp.DateTimeWrapper.Construct(&from, still.Ticks, Cpp.DateTimeKind.Utc);
            Assert.Equal(ReturnCodes.SUCCESS, Internal.MediaSourcePipeline_Play(pipeline, &from, &from, 1f));
            do Assert.True(times.TryTake(out first, Wait)); while (first < server.RecordingSince.AddSeconds(90));
            Assert.Equal(still, first);
            Assert.False(times.TryTake(out first, TimeSpan.FromMilliseconds(300)));
            Internal.DeleteMediaSourcePipelineWrapper(pipeline, 1);
        }
    }
}
