using System;
using System.Linq;
using System.Threading;
using Spark.Protocol.cppWrapper;
using Spark.Protocol.Interop.Client;
using Spark.Protocol.Interop.Packets.Recording;
using Xunit;
using IpcPacket = Spark.Protocol.Interop.Packet.Ipc.Packet;

namespace Spark.Tests.ProtocolInterop
{
    using Client = Spark.Protocol.Interop.Client.Client;
    using Player = Spark.Protocol.Interop.Client.Player;
    public class ProtocolClientTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly SparkServer server = SparkServer.Start(SparkServer.DefaultUsersFile);

        public void Dispose()
        {
            server.Dispose();
        }

        private Client Connect(string password, Action<Client> subscribe = null)
        {
            var client = new Client(Guid.NewGuid(), "admin", password);
            client.OnAuthenticate += (sender, node) => true;
            if (subscribe != null) subscribe(client);
            Assert.True(client.Start("127.0.0.1", (ushort)server.Port));
            return client;
        }

        private Client Connected()
        {
            var connected = new ManualResetEvent(false);
            var client = Connect("spark", c => c.OnNodeConnected += (s, node) => connected.Set());
            Assert.True(connected.WaitOne(Wait));
            return client;
        }

        [Fact]
        public void GoodPasswordConnectsTheNode()
        {
            var result = AuthenticateResult.Refused;
            var connected = new ManualResetEvent(false);
            Guid alive = Guid.Empty;
            using (var client = Connect("spark", c =>
            {
                c.OnNodeAlive += (s, node) => alive = node.Uid;
                c.OnAuthenticateResult += (s, node, r) => { result = r; return true; };
                c.OnNodeConnected += (s, node) => connected.Set();
            }))
            {
                Assert.True(connected.WaitOne(Wait));
                Assert.Equal(server.NodeUid, alive);
                Assert.Equal(AuthenticateResult.Authenticated, result);
                Assert.True(client.IsNodeConnected(server.NodeUid));
                Assert.Equal(ConnectionStatus.Connected, client.ConnectionStatus);
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var done = new ManualResetEvent(false);
            var result = AuthenticateResult.Authenticated;
            using (var client = Connect("wrong", c => c.OnAuthenticateResult += (s, node, r) => { result = r; done.Set(); return true; }))
            {
                Assert.True(done.WaitOne(Wait));
                Assert.Equal(AuthenticateResult.Refused, result);
                Assert.False(client.IsNodeConnected(server.NodeUid));
            }
        }

        [Fact]
        public void ConfigurationCredentialsAuthenticate()
        {
            var uid = Guid.NewGuid();
            using (var configuration = new Spark.Protocol.Interop.Common.NetworkConfiguration
            {
                Identity = new Spark.Protocol.Interop.Common.NetworkConfiguration.IdentityCnfg { Uid = uid, Name = "console" },
                Authentication = new Spark.Protocol.Interop.Common.NetworkConfiguration.AuthenticationCnfg { Username = "admin", Password = "spark" }
            })
            {
                var result = AuthenticateResult.Refused;
                var done = new ManualResetEvent(false);
                using (var client = new Client(configuration))
                {
                    client.OnAuthenticate += (s, node) => true;
                    client.OnAuthenticateResult += (s, node, r) => { result = r; done.Set(); return true; };
                    Assert.True(client.Start("localhost", (ushort)server.Port));
                    Assert.True(done.WaitOne(Wait));
                    Assert.Equal(uid, client.Uid);
                    Assert.Equal("console", configuration.Identity.Name);
                    Assert.Equal(AuthenticateResult.Authenticated, result);
                }
            }
        }

        [Fact]
        public void SecondDisposeOfAClientIsHarmless()
        {
            using (var client = new Client(Guid.NewGuid(), "admin", "spark"))
                client.Dispose();
        }

        [Fact]
        public void NoNodeOnThatPortDoesNotStart()
        {
            using (var client = new Client(Guid.NewGuid(), "admin", "spark"))
                Assert.False(client.Start("127.0.0.1", 1));
        }

        [Fact]
        public void ConfigAnnouncesModuleWithResourcePrivilegeAndStatus()
        {
            Guid resource = Guid.Empty, module = Guid.Empty;
            string privilege = null, status = null;
            var connected = new ManualResetEvent(false);
            using (Connect("spark", c =>
            {
                c.OnNodeConfig += (s, node, modules) =>
                {
                    var m = modules.Single(x => x.Uid == server.ModuleUid);
                    module = m.Uid;
                    m.ResourceAppear += (o, e) => { if (e.Resource == server.ResourceUid) resource = e.Resource; };
                    m.PrivilegeAppear += (o, e) => privilege = e.Privilege;
                    m.StatusAppear += (o, e) => status = e.Status;
                };
                c.OnNodeStatuses += (s, node) => connected.Set();
            }))
            {
                Assert.True(connected.WaitOne(Wait));
                Assert.Equal(server.ModuleUid, module);
                Assert.Equal(server.ResourceUid, resource);
                Assert.Equal(server.Privilege, privilege);
                Assert.Equal(server.Status, status);
            }
        }

        [Fact]
        public void RecordingTimestampsAnswerHoldsTheRecordingsInsideTheAskedRange()
        {
            using (var client = Connected())
            {
                var end = DateTime.UtcNow.AddMinutes(-30);
                var begin = end.AddMinutes(-10);
                var request = new RecordingTimestamps(Guid.NewGuid(), begin, end) { Filter = TimeSpan.FromSeconds(5) };
                RecordingTimestampsAnswer answer = null;
                var answered = new ManualResetEvent(false);
                request.OnAnswer += (s, a) => { answer = a as RecordingTimestampsAnswer; answered.Set(); };
                Assert.True(client.Send(request));
                Assert.True(answered.WaitOne(Wait));

                Assert.NotNull(answer);
                Assert.Equal(begin.ToFileTimeUtc(), answer.Begin.ToFileTimeUtc());
                Assert.Equal(end.ToFileTimeUtc(), answer.End.ToFileTimeUtc());
                var intervals = answer.Result.ToList();
                Assert.InRange(intervals.Count, 9, 11);
                Assert.All(intervals, i => Assert.True(i.Item1 >= answer.Begin && i.Item2 <= answer.End && i.Item1 < i.Item2));
            }
        }

        [Fact]
        public void RecordingTimestampsFilterJoinsShortGaps()
        {
            using (var client = Connected())
            {
                var end = DateTime.UtcNow.AddMinutes(-30);
                var request = new RecordingTimestamps(Guid.NewGuid(), end.AddMinutes(-10), end) { Filter = TimeSpan.FromSeconds(30) };
                RecordingTimestampsAnswer answer = null;
                var answered = new ManualResetEvent(false);
                request.OnAnswer += (s, a) => { answer = a as RecordingTimestampsAnswer; answered.Set(); };
                client.Send(request);
                Assert.True(answered.WaitOne(Wait));
                Assert.Single(answer.Result);
            }
        }

        [Fact]
        public void PlayerPlaysOnlyOverAConnectedClient()
        {
            using (var client = new Client(Guid.NewGuid(), "admin", "spark"))
            using (var player = new Player(client, Guid.NewGuid()))
                Assert.False(player.Play());

            using (var client = Connected())
            using (var player = new Player(client, Guid.NewGuid()))
            {
                var status = PlayerStatus.Stopped;
                ushort width = 0;
                var framed = new ManualResetEvent(false);
                player.OnStatus += (s, old, now) => status = now;
                player.OnVideoFrame += (s, t, data, size, stride, w, h, x, y, gw, gh) => { width = w; framed.Set(); };
                Assert.True(player.Play());
                Assert.True(framed.WaitOne(Wait));
                Assert.Equal(PlayerStatus.Playing, status);
                Assert.Equal(NativePlayer.Width, width);
                player.Stop();
                Assert.Equal(PlayerStatus.Stopped, status);
            }
        }

        [Fact]
        public void UnansweredPacketTimesOutWithNullAnswer()
        {
            using (var client = Connected())
            {
                var request = new Spark.Protocol.Interop.Packet.Ipc.InterModulePacket(Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.Empty);
                request.AnswerTimeout = TimeSpan.FromMilliseconds(300);
                var answered = new ManualResetEvent(false);
                IpcPacket answer = request;
                request.OnAnswer += (s, a) => { answer = a; answered.Set(); };
                Assert.True(client.Send(request));
                Assert.True(answered.WaitOne(Wait));
                Assert.Null(answer);
            }
        }
    }
}
