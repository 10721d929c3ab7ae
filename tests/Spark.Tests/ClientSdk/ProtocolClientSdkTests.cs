using System;
using System.Linq;
using System.Threading;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Alarms;
using Spark.Client.Sdk.Installers;
using Spark.Client.Sdk.Protocol;
using Spark.Protocol.cppWrapper;
using TourOperationType = Spark.Protocol.Interop.Packets.PTZ.TourOperationType;
using Spark.UserControls.Presentation.InitializeParameters;
using Xunit;

namespace Spark.Tests.ClientSdk
{
    /// <summary>
    /// The online client (SparkProtocolClientSdk from the SDK's installers) on the protocol stand-in's node:
    /// log in, browse the camera, find the recorder's camera (device list), list new folders and quads
    /// (quad list), list the node's map layer and keep a created one (map list), read a recorded stream's timeline, move the PTZ and record its tours,
    /// acknowledge, log, assign and forward an alarm, search the alarm history, count alarms from the events manager's status changes,
    /// a failed authentication, and the reading of the node's perimeter licence status.
    /// </summary>
    public class ProtocolClientSdkTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private readonly SparkServer server = SparkServer.Start(SparkServer.DefaultUsersFile);
        private readonly WindsorContainer container = new WindsorContainer();
        private readonly IClientSdk client;

        /// <summary>
        /// The client's own installers (ClientSdkFactory also runs the control keyboards installer,
        /// whose manager holds a WPF HwndSource that Mono cannot load).
        /// </summary>
        public ProtocolClientSdkTests()
        {
            container.Register(Component.For<IWindsorContainer>().Instance(container));
            container.Install(new FactoriesInstaller(), new ClientInstaller());
            client = container.Resolve<SparkProtocolClientSdk>();
            client.Identify(Guid.NewGuid(), System.IO.Path.GetTempPath(), "tests");
        }

        public void Dispose()
        {
            client.Dispose();
            container.Dispose();
            server.Dispose();
        }

        /// <summary>Hands the test's client to the alarms manager.</summary>
        private sealed class OneClientFactory : IClientSdkFactory
        {
            private readonly IClientSdk client;
            public OneClientFactory(IClientSdk client) { this.client = client; }
            public IClientSdk Create() { return client; }
            public IClientSdk Create(Guid clientUid) { return client; }
            public System.Collections.Generic.IEnumerable<IClientSdk> All() { return new[] { client }; }
            public void Dispose() { }
        }

        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.UtcNow + Wait;
            while (!condition() && DateTime.UtcNow < until) Thread.Sleep(20);
            Assert.True(condition());
        }

        private void ConnectAndWaitForModules()
        {
            client.Connect("127.0.0.1", (ushort)server.Port, "admin", "spark");
            // the node's resources appear one by one once its modules are told: the event appears after the camera's and the recorder's
            WaitFor(() => client.IsConnected && client.GetResource<IEvent>(server.EventUid) != null && client.GetActiveEventManagerModule() != null);
        }

        [Fact]
        public void LogsInAndSeesTheNode()
        {
            ConnectAndWaitForModules();

            var node = client.GetNode(server.NodeUid);
            Assert.NotNull(node);
            Assert.IsAssignableFrom<IRecorderNode>(node);
            Assert.Equal("Recorder", node.Name);
            // the user's session is one of the authentication module's own resources
            WaitFor(() => client.GetActiveAuthenticationModule()?.UserSessions.SingleOrDefault()?.Name == "admin");
        }

        [Fact]
        public void RecorderNodeListsItsCameraForTheDeviceList()
        {
            ConnectAndWaitForModules();

            // the device list's recorder node item takes its children from FindRelatedDevices
            var recorder = client.GetNodes<IRecorderNode>().Single();
            var device = recorder.FindRelatedDevices().Single();
            Assert.Equal("Camera 1", device.Name);
            // connected as DeviceViewModel.EvaluateIsConnected computes it (the view model's base reads WPF's Application
            // and StreamGeometry, which Mono lacks, so the SDK device is read here)
            WaitFor(() => device.IsConnected && device.IsDeviceConnected && !device.IsDeviceUnavailable);
        }

        [Fact]
        public void DirectoryServiceListsNewFoldersAndQuadsWithTheirLayoutForTheQuadList()
        {
            ConnectAndWaitForModules();
            WaitFor(() => client.GetActiveDirectoryServiceModule() != null);
            var directory = client.GetActiveDirectoryServiceModule();

            // the quad list's tree is built from the module's Folders and Quads and each folder's Folders and Quads
            var folder = directory.CreateFolder("Folder");
            var quad = folder.CreateQuad("Quad 2x2", 2, 2, QuadFormats.MatrixFitSquare);
            Assert.Same(folder, directory.Folders.Single());
            Assert.Same(quad, folder.Quads.Single());
            Assert.Equal(2, quad.Rows);
            Assert.Equal(2, quad.Columns);

            var rootQuad = directory.CreateQuad("Root quad", 1, 3, QuadFormats.MatrixFitSquare);
            Assert.Same(rootQuad, directory.Quads.Single(q => q.Name == "Root quad"));

            // as the quad editor saves it
            quad.Rows = 3;
            Assert.Equal(3, folder.Quads.Single().Rows);
        }

        /// <summary>
        /// The single-camera start opens the directory's first quad, the node's, asking for it live (the request's default mode);
        /// QuadViewModel builds a tile per row and column, each looked up by its index in the quad's tiles: the camera's tile is the
        /// live tile of its video input (which keeps the streams the user holds the live privilege of), the others are empty. A
        /// video input dropped on an empty tile is looked up the same way (none found) and its live tile built from the dropped input.
        /// Through the SDK: QuadViewModel and EditTileViewModel hold WPF views, and the drop command's arguments carry
        /// PresentationCore's IDataObject, none of which Mono loads.
        /// </summary>
        [Fact]
        public void DirectorysFirstQuadOpensLiveWithATilePerRowAndColumnAndTheCameraInItsTile()
        {
            ConnectAndWaitForModules();
            WaitFor(() => client.GetActiveDirectoryServiceModule()?.FindFirstQuad() != null);
            var request = new ActivateQuadViewRequested { Quad = client.GetActiveDirectoryServiceModule().FindFirstQuad() };
            Assert.Equal(QuadMode.Live, request.QuadMode);

            var tiles = Enumerable.Range(0, request.Quad.Rows * request.Quad.Columns).Select(i => request.Quad.Tiles.FirstOrDefault(t => t.Index == i)).ToList();

            Assert.Equal(4, tiles.Count);
            var videoInput = Assert.IsAssignableFrom<IVideoInput>(client.GetResource(tiles[0].ContentUid));
            Assert.Equal(server.VideoInputUid, videoInput.Uid);
            Assert.Same(client.GetResource<IDevice>(server.ResourceUid), videoInput.ParentDevice);
            WaitFor(() => videoInput.VideoStreams.Any(s => s.IsLivePrivilegeAcquired));
            Assert.All(tiles.Skip(1), Assert.Null);
        }

        /// <summary>
        /// The map list's public maps as MapListViewModel.Initialize fills its root (MapListViewModel itself needs PresentationFramework's
        /// PanningMode): the node's layer with its image, and the camera on it as its designer item reads it (that item, and the SDK's map
        /// label and shape, hold PresentationCore types: Mono cannot create the shape, so its field of view is read from its element).
        /// </summary>
        [Fact]
        public void MapListShowsTheNodesMapLayerWithTheCameraOnIt()
        {
            ConnectAndWaitForModules();
            WaitFor(() => client.GetActiveDirectoryServiceModule()?.MapLayers.SingleOrDefault()?.VideoCams.Any() == true);
            var directory = client.GetActiveDirectoryServiceModule();
            var broker = new Topics.Radical.Messaging.MessageBroker(null);
            var dispatcher = new Spark.Tests.UserControls.InlineDispatcher();
            var root = new Spark.Client.Presentation.ComponentModel.GhostMapFolderTreeViewItemViewModel(broker, dispatcher, null,
                new Spark.Tests.UserControls.DelegateViewModelResolver(() => new Spark.Client.Presentation.ComponentModel.MapLayerTreeViewItemViewModel(broker, dispatcher, null, null)), null);

            root.Initialize(Spark.Localization.Strings.PublicMaps, directory.Uid, directory.MapFolders, directory.MapLayers, Guid.Empty);

            Assert.True(directory.IsMapsClientAccessPrivilegeAcquired);
            var layer = ((Spark.Client.Presentation.ComponentModel.MapLayerTreeViewItemViewModel)root.Children.Single()).MapLayer;
            Assert.Equal("Floor 1.png", layer.BkImagePath);
            Assert.Equal(ImageFileFormats.PNG, layer.Format);
            var camera = layer.VideoCams.Single();
            Assert.Equal(new System.Windows.Point(400, 300), camera.Position);
            Assert.Equal(server.VideoInputUid, camera.SourceID);
            Assert.Equal("Camera 1", camera.Alias);
            // its field of view holds the points the map tile's designer locks (0 and 3), read from the element the SDK's shape wraps
            var fov = ((Spark.Client.Sdk.Protocol.Resource)camera).protocolResource.GetElement("shape").GetElement("vertexes").Elements
                .Select(v => v.GetElement("pointx").Value + "," + v.GetElement("pointy").Value).ToList();
            Assert.Equal(4, fov.Count);
            Assert.Equal(new[] { "450,300", "450,350" }, new[] { fov[0], fov[3] });
        }

        /// <summary>
        /// A layer as the new map layer dialog makes it (its AddMapLayerToRepository needs PresentationFramework's message box types), and
        /// a camera placed on it as the map layer's drop does (SetNewDeviceLabel sets PresentationCore colours on the label it finds): both
        /// keep what they are given.
        /// </summary>
        [Fact]
        public void CreatedMapLayerAndTheCameraPlacedOnItKeepWhatTheyAreGiven()
        {
            ConnectAndWaitForModules();
            WaitFor(() => client.GetActiveDirectoryServiceModule()?.MapLayers.Any() == true);
            var layer = client.GetActiveDirectoryServiceModule().CreateMapLayer("Floor 2");

            layer.BkImagePath = "/maps/floor 2.jpg";
            layer.Format = ImageFileFormats.JPG;
            layer.ImageWidth = 800;
            layer.ImageHeight = 600;
            layer.CanvasWidth = 1600;
            layer.CanvasHeight = (ushort)((double)layer.CanvasWidth * layer.ImageHeight / layer.ImageWidth);
            var camera = layer.CreateVideoCam(server.VideoInputUid, "Camera 1");
            camera.Position = new System.Windows.Point(120, 80);

            Assert.Equal("/maps/floor 2.jpg", layer.BkImagePath);
            Assert.Equal(ImageFileFormats.JPG, layer.Format);
            Assert.Equal(1200, layer.CanvasHeight);
            Assert.Same(camera, layer.VideoCams.Single());
            Assert.Equal(server.VideoInputUid, camera.SourceID);
            Assert.Equal("Camera 1", camera.Alias);
            Assert.Equal(new System.Windows.Point(120, 80), camera.Position);
            Assert.True(camera.HasElement("label"));
        }

        [Fact]
        public void WrongPasswordIsReportedAsWrongCredentials()
        {
            var error = ConnectionError.None;
            client.OnConnectionError += (s, e) => error = e.ConnectionError;
            client.Connect("127.0.0.1", (ushort)server.Port, "admin", "wrong");

            WaitFor(() => error != ConnectionError.None);
            Assert.Equal(ConnectionError.AuthenticationWrongCredentials, error);
            Assert.False(client.IsConnected);
        }

        /// <summary>
        /// The node cannot read its users, so the authentication fails (not refused): the error is the one the
        /// membership turns into its authentication error (SparkProtocolMembership itself needs CommonSettings,
        /// whose fields are PresentationCore types).
        /// </summary>
        [Fact]
        public void FailedAuthenticationIsReportedAsTheAuthenticationModuleErrorTheLoginHandles()
        {
            var usersFile = System.IO.Path.GetTempFileName();
            System.IO.File.Copy(SparkServer.DefaultUsersFile, usersFile, true);
            using (var failing = SparkServer.Start(usersFile))
            {
                System.IO.File.Delete(usersFile);
                var error = ConnectionError.None;
                client.OnConnectionError += (s, e) => error = e.ConnectionError;
                client.Connect("127.0.0.1", (ushort)failing.Port, "admin", "spark");

                WaitFor(() => error != ConnectionError.None);
                Assert.Equal(ConnectionError.AuthenticationModuleError, error);
            }
        }

        [Fact]
        public void NodeNobodyListensForIsReportedAsNotAvailableOnceDisconnected()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = (ushort)((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var error = ConnectionError.None;
            var disconnectedFirst = false;
            // the membership clears the error it stored when the client reports Disconnected
            client.OnConnectionError += (s, e) => { error = e.ConnectionError; disconnectedFirst = client.IsDisconnected; };

            client.Connect("127.0.0.1", port, "admin", "spark");

            Assert.Equal(ConnectionError.NodeNotAvailable, error);
            Assert.True(disconnectedFirst);
        }

        [Fact]
        public void BrowsesTheCameraWithItsVideoInputAndPtz()
        {
            ConnectAndWaitForModules();

            var device = client.GetResources<IDevice>().Single();
            Assert.Equal("Camera 1", device.Name);
            Assert.Equal("Spark", device.Vendor);
            Assert.IsAssignableFrom<IDeviceBridgeModule>(device.Module);
            var videoInput = device.VideoInputs.Single();
            Assert.Equal(server.VideoInputUid, videoInput.Uid);
            Assert.Equal(server.PtzControllerUid, videoInput.PtzControllers.Single().Uid);
        }

        /// <summary>
        /// The live tile's stream: the video input lists its video stream with its tag and the live privilege, and the
        /// live media source the SDK builds for it (the SDK's live player hands it to 007's pipeline, whose pixel format
        /// is PresentationCore's) plays through the native pipeline entry points and delivers frames.
        /// </summary>
        [Fact]
        public unsafe void VideoInputListsItsLiveStreamWhosePlayerDeliversFrames()
        {
            ConnectAndWaitForModules();
            var videoInput = client.GetResource<IDevice>(server.ResourceUid).VideoInputs.Single();
            WaitFor(() => videoInput.VideoStreams.Any() && videoInput.VideoStreams.Single().IsLivePrivilegeAcquired);
            var stream = videoInput.VideoStreams.Single();
            Assert.Equal(server.VideoStreamUid, stream.Uid);
            Assert.Contains(VideoStreamTags.HighQuality, stream.Tags);
            Assert.Same(stream, client.GetResource<IRecordedStream>(server.RecordedStreamUid).SourceVideoStreams.Single());

            var frames = 0;
            uint width = 0;
            var callbacks = new Spark.Interop.MediaSources.Wrapper.MediaSourcePipelineCallbacks
            {
                GetAndLockVideoRenderingBufferPool = (p, u, buffer, size, error) => { *buffer = (void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((int)size); *error = 0; },
                UnlockVideoRenderingBufferPool = (p, u, buffer, error) => System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)buffer),
                RenderVideoFrame = (p, u, buffer, size, w, h, stride, format, time, npt, index) => { width = w; frames++; },
            };
            var pipeline = Spark.Interop.MediaSources.Helpers.Internal.NewMediaSourcePipelineWrapper(callbacks, null);
            try
            {
                Spark.Interop.MediaSources.Helpers.Internal.MediaSourcePipeline_SetMediaSourceParameters(pipeline, ((VideoStream)stream).CreateMediaSourceParameters(), Spark.Media.PixelFormats.Bgr24, 1, 1, 0);
                Assert.Equal(0u, Spark.Interop.MediaSources.Helpers.Internal.MediaSourcePipeline_Play(pipeline));
                WaitFor(() => frames >= 3);
                Assert.Equal(NativePlayer.Width, width);
            }
            finally
            {
                Spark.Interop.MediaSources.Helpers.Internal.DeleteMediaSourcePipelineWrapper(pipeline, 1);
            }
        }

        [Fact]
        public void RecordingTimestampsLieInsideTheAskedRange()
        {
            ConnectAndWaitForModules();
            var recordedStream = client.GetResource<IRecordedStream>(server.RecordedStreamUid);
            var end = DateTime.UtcNow.AddMinutes(-30);
            var begin = end.AddMinutes(-10);

            var result = recordedStream.GetRecordingTimestamps(begin, end, TimeSpan.FromSeconds(5)).Result;

            Assert.True(result.AnswerReceived);
            Assert.InRange(result.Timestamps.Length, 9, 11);
            Assert.All(result.Timestamps, t => Assert.True(t.StartTimeUTC >= begin.AddSeconds(-1) && t.StopTimeUTC <= end.AddSeconds(1) && t.StartTimeUTC < t.StopTimeUTC));
        }

        [Fact]
        public void PtzMoveReachesTheControllerAndSucceeds()
        {
            ConnectAndWaitForModules();
            var ptz = client.GetResource<IDevice>(server.ResourceUid).VideoInputs.Single().PtzControllers.Single();

            var result = ptz.Move(10, 5, 0).Result;

            Assert.True(result.AnswerReceived);
            Assert.Equal(PtzOperationResult.Success, result.AnswerDetails);
            NativePacket move;
            lock (server.Received) move = server.Received.Last(p => p["pan_speed"] != null);
            Assert.Equal(server.PtzControllerUid, ((boost.uuids.uuid)move["ptz"]).g);
            Assert.Equal(10, move["pan_speed"]);
            Assert.Equal(-5, move["tilt_speed"]);
        }

        [Fact]
        public void PtzTourRecordingStartsAndStopsTheRecordingOfThatTourAndOfTheHomeTour()
        {
            ConnectAndWaitForModules();
            var ptz = client.GetResource<IDevice>(server.ResourceUid).VideoInputs.Single().PtzControllers.Single();

            Assert.True(ptz.StartTourRecording(2).Result.AnswerReceived);
            Assert.True(ptz.StopTourRecording(2).Result.AnswerReceived);
            Assert.True(ptz.GoToHomeTourRecording().Result.AnswerReceived);
            Assert.True(ptz.StopToHomeTourRecording().Result.AnswerReceived);

            NativePacket[] tours;
            lock (server.Received) tours = server.Received.Where(p => p["ptz"] != null && p["index"] != null).ToArray();
            Assert.Equal(new[] { (int)TourOperationType.StartTourRecording, (int)TourOperationType.StopTourRecording, (int)TourOperationType.StartHomeRecording, (int)TourOperationType.StopHomeRecording },
                tours.Select(p => Convert.ToInt32(p["type"])));
            Assert.Equal(new uint[] { 2, 2, 0, 0 }, tours.Select(p => (uint)p["index"]));
        }

        [Fact]
        public void SignaledAlarmIsAcknowledgedAndItsLogListsItsSteps()
        {
            ConnectAndWaitForModules();
            var eventManager = client.GetActiveEventManagerModule();
            IAlarmStatus status = null;
            eventManager.OnAlarmStatusChanged += (s, e) => status = e.AlarmStatus;

            server.SignalAlarm(7, 2);
            WaitFor(() => status != null);
            Assert.Equal(AlarmStatusType.Signaled, status.Status);
            Assert.Equal(server.EventUid, status.Uid);

            var alarm = eventManager.GetAlarmFromAlarmStatus(status);
            var result = alarm.Ack(AcknowledgeType.Acknowledge, "checked").Result;

            Assert.True(result.AnswerReceived);
            Assert.True(result.Result);
            WaitFor(() => status.Status == AlarmStatusType.Acknowledged);
            NativePacket ack;
            lock (server.Received) ack = server.Received.Last(p => p["comment"] != null);
            Assert.Equal(server.EventUid, (Guid)ack["alarm"]);
            Assert.Equal("checked", ack["comment"]);

            // the alarm log dialog's query (AlarmLogViewModel: the alarm's uid, all times)
            var log = eventManager.GetAlarmsLog(new AlarmsLogQueryRequestParameters { Alarms = new[] { alarm.Uid } }).Result;
            Assert.True(log.AnswerReceived);
            Assert.Equal(new[] { AlarmStatusType.Signaled, AlarmStatusType.Acknowledged }, log.AlarmLogs.Select(l => l.Status).ToArray());
            Assert.All(log.AlarmLogs, l => Assert.Equal(7, l.Id));
            Assert.Equal("admin", log.AlarmLogs.Last().Operator.UserName);
            Assert.Equal("checked", log.AlarmLogs.Last().Comment);
        }

        /// <summary>
        /// The alarm history's search, with the filter AlarmsHistoryViewModel builds from the events that are alarms and the
        /// categories repository (the view model itself needs WPF), finds the alarms the node signalled inside the range.
        /// </summary>
        [Fact]
        public void HistorySearchFindsTheAlarmsSignaledInsideTheRange()
        {
            ConnectAndWaitForModules();
            var eventManager = client.GetActiveEventManagerModule();
            WaitFor(() => eventManager.AlarmsCategoriesRepository != null);
            server.SignalAlarm(6, 2);
            Thread.Sleep(50);
            var from = DateTime.UtcNow;
            server.SignalAlarm(7, 2);
            var to = DateTime.UtcNow;

            var alarmEvents = eventManager.Events.Where(e => e.Alarm.IsAlarm).ToArray();
            var categories = eventManager.AlarmsCategoriesRepository.Categories.ToArray();
            Assert.Equal(server.EventUid, alarmEvents.Single().Uid);
            Assert.Equal("Motion", categories.Single().Name);

            var result = eventManager.GetAlarms(new AlarmsQueryRequestParameters { AlarmEvents = alarmEvents, Categories = categories, BeginTimeStamp = from, EndTimeStamp = to }).Result;

            Assert.True(result.AnswerReceived);
            var alarm = result.Alarms.Single();
            Assert.Equal(7, alarm.Id);
            Assert.Equal("Motion alarm", alarm.Name);
            Assert.Equal(AlarmStatusType.Signaled, alarm.Status);
            Assert.Equal(server.ResourceUid, alarm.Resources.Single().Resource.Uid);
        }

        /// <summary>
        /// The alarms page's "assign to me" on an alarm assigned to me meanwhile is refused as the owner already changed; a forward to
        /// another user logged in to the node reaches that user's client: it hears the alarm assigned to its user, and its live alarms
        /// page's load (the user's active alarms) lists it.
        /// </summary>
        [Fact]
        public void AssigningToMeAnAlarmAssignedToMeMeanwhileAnswersTheOwnerAlreadyChangedTheAlarmsPageLetsThroughAndAForwardReachesTheAssignee()
        {
            ConnectAndWaitForModules();
            WaitFor(() => client.GetCurrentUserSession()?.User != null);
            var eventManager = client.GetActiveEventManagerModule();
            IAlarmStatus status = null;
            eventManager.OnAlarmStatusChanged += (s, e) => status = e.AlarmStatus;
            server.SignalAlarm(7, 2);
            WaitFor(() => status != null);
            var alarm = eventManager.GetAlarmFromAlarmStatus(status);
            status = null;
            server.SignalAlarm(7, 8);
            WaitFor(() => status != null);

            // the alarms page's "assign to me" on the alarm as it listed it
            var result = alarm.AssignTo(client.GetCurrentUserSession().User.Uid, "self").Result;

            Assert.True(result.AnswerReceived);
            Assert.False(result.Result);
            Assert.Equal(OpResultDetails.AlarmOwnerAlreadyChanged, result.ResultDetails);

            using (var supervisor = container.Resolve<SparkProtocolClientSdk>())
            {
                supervisor.Identify(Guid.NewGuid(), System.IO.Path.GetTempPath(), "tests");
                supervisor.Connect("127.0.0.1", (ushort)server.Port, "supervisor", "watch");
                WaitFor(() => supervisor.GetActiveEventManagerModule() != null && supervisor.GetCurrentUserSession()?.User != null);
                IAlarmStatus heard = null;
                supervisor.GetActiveEventManagerModule().OnAlarmStatusChanged += (s, e) => heard = e.AlarmStatus;

                Assert.True(alarm.AssignTo(supervisor.GetCurrentUserSession().User.Uid, "yours").Result.Result);

                WaitFor(() => heard?.Status == AlarmStatusType.Assigned && heard.Assignee.UserName == "supervisor");
                Assert.Equal(7, supervisor.GetActiveEventManagerModule().GetAssignedActiveAlarms(DateTime.MinValue, DateTime.MaxValue).Result.Alarms.Single().Id);
            }
        }

        /// <summary>
        /// The licences monitor, created at the boot before the login, follows the login: the node grants no
        /// licence (it has no licence module), so About's warning is on once logged in.
        /// </summary>
        [Fact]
        public void LicencesMonitorCreatedBeforeTheLoginWarnsOnceLoggedIn()
        {
            using (var monitor = new Spark.UserControls.Services.LicensesStatusMonitor(new OneClientFactory(client)))
            {
                Assert.False(monitor.AreLicensesInWarning);

                client.Connect("127.0.0.1", (ushort)server.Port, "admin", "spark");

                WaitFor(() => client.IsConnected && monitor.AreLicensesInWarning);
            }
        }

        /// <summary>The perimeter licence the node reports NOT_AVAILABLE reads, in About's licence list, as no licence service.</summary>
        [Fact]
        public void PerimeterLicenceReportedNotAvailableReadsAsNoLicenceService()
        {
            ConnectAndWaitForModules();
            WaitFor(() => client.GetModules<IEvaPerimeterModule>().SingleOrDefault()?.ServerSettings?.LicenseStatus == EvaPerimeterLicenseStatus.NotAvailable);
            var information = new Spark.UserControls.Presentation.ComponentModel.EvaPerimeterLicenseInformationViewModel(
                new Topics.Radical.Messaging.MessageBroker(null), new Spark.Tests.UserControls.InlineDispatcher(), null, null);

            information.Initialize(client.GetModules<IEvaPerimeterModule>().Single());

            Assert.False(information.IsLicensed);
            Assert.False(information.IsLicenseServiceAvailable);
        }

        /// <summary>
        /// The alarms manager as the boot creates it, before the login (the SDK factory's installer registers it; the boot's own
        /// line runs in the WPF application's boot-completed handler), counts the alarms the node signals once logged in, and
        /// the logout's module expiry finds the events manager it follows.
        /// </summary>
        [Fact]
        public void AlarmsManagerCreatedBeforeTheLoginCountsTheAlarmsTheEventsManagerSignals()
        {
            container.Register(Component.For<IClientSdkFactory>().Instance(new OneClientFactory(client)));
            container.Install(new AlarmsManagerInstaller());
            using (var manager = container.Resolve<IAlarmsManager>())
            {
                ConnectAndWaitForModules();
                // the manager first loads the user's active alarms; its (empty) answer must not clear later ones
                WaitFor(() => { lock (server.Received) return server.Received.Any(p => p.Type == Module1.UserAlarmsQueryRequestId.g); });
                Thread.Sleep(300);

                server.SignalAlarm(7, 2);
                WaitFor(() => manager.GetAlarmedAlarmsCount() == 1 && manager.GetAlarmedAlarmResourcesCount() == 1);

                server.SignalAlarm(7, 16);
                WaitFor(() => manager.GetAlarmedAlarmsCount() == 0);
                client.Disconnect();
            }
        }

        /// <summary>
        /// An alarms manager first resolved once logged in has seen no events manager appear: the logout's module expiry
        /// must still let the client disconnect.
        /// </summary>
        [Fact]
        public void AlarmsManagerCreatedOnceLoggedInLetsTheLogoutDisconnect()
        {
            ConnectAndWaitForModules();
            container.Register(Component.For<IClientSdkFactory>().Instance(new OneClientFactory(client)));
            container.Install(new AlarmsManagerInstaller());
            using (container.Resolve<IAlarmsManager>())
            {
                client.Disconnect();

                Assert.True(client.IsDisconnected);
            }
        }
    }
}
