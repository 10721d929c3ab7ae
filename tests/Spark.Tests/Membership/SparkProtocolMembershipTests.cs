using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Installers;
using Spark.Client.Sdk.Protocol;
using Spark.DAL;
using Spark.Membership;
using Spark.Protocol.cppWrapper;
using Xunit;

namespace Spark.Tests.Membership
{
    /// <summary>
    /// SparkProtocolMembership logging in through the online client (SparkProtocolClientSdk) to the
    /// protocol stand-in's node, with the login parameters saved in the common settings. Skipped under
    /// Mono: CommonSettings (as every ICommonSettings) holds the WPF BitmapScalingMode, which Mono
    /// cannot load, and the membership takes its login parameters from there.
    /// </summary>
    public class SparkProtocolMembershipTests : IDisposable
    {
        private readonly SparkServer server = SparkServer.Start(SparkServer.DefaultUsersFile);
        private readonly WindsorContainer container = new WindsorContainer();
        private readonly CommonSettings settings = new CommonSettings();

        private const string NeedsPresentationCore = "ICommonSettings holds PresentationCore's BitmapScalingMode, which Mono lacks";

        public SparkProtocolMembershipTests()
        {
            // the client's own installers (ClientSdkFactory's control keyboards installer loads a WPF type)
            container.Register(Component.For<IWindsorContainer>().Instance(container));
            container.Install(new FactoriesInstaller(), new ClientInstaller());
        }

        public void Dispose()
        {
            settings.Dispose();
            container.Dispose();
            server.Dispose();
        }

        private sealed class OneClientFactory : IClientSdkFactory
        {
            private readonly IClientSdk client;
            public OneClientFactory(IClientSdk client) { this.client = client; }
            public IClientSdk Create() { return client; }
            public IClientSdk Create(Guid clientUid) { return client; }
            public IEnumerable<IClientSdk> All() { return new[] { client }; }
            public void Dispose() { }
        }

        /// <summary>
        /// The common settings as the membership reads them: their login parameters. CommonSettings, and any
        /// class implementing ICommonSettings, holds the WPF BitmapScalingMode, which Mono cannot load;
        /// a remoting proxy answers the interface's calls without a class implementing it.
        /// </summary>
        private sealed class Settings : System.Runtime.Remoting.Proxies.RealProxy
        {
            public readonly List<LoginParameters> LoginParameters = new List<LoginParameters>();

            public Settings() : base(typeof(ICommonSettings)) { }

            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg;
                var result = call.MethodName == "get_LoginParameters" ? LoginParameters : null;
                return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private sealed class OneSettingsFactory : ICommonSettingsFactory
        {
            private readonly ICommonSettings settings;
            public OneSettingsFactory(ICommonSettings settings) { this.settings = settings; }
            public ICommonSettings Create() { return settings; }
        }

        private SparkProtocolMembership CreateMembership(ushort port)
        {
            settings.LoginParameters.Add(new SparkProtocolLoginParameters
            {
                Id = Guid.NewGuid(), Address = "127.0.0.1", Port = port, Username = "admin", Password = "spark",
                CertificateFilename = string.Empty, ConfigurationPath = System.IO.Path.GetTempPath(), Name = "tests"
            });
            var client = container.Resolve<SparkProtocolClientSdk>();
            return new SparkProtocolMembership(new OneClientFactory(client), new OneSettingsFactory(settings));
        }

        [Fact(Skip = NeedsPresentationCore)]
        public void Good_login_gives_the_users_session()
        {
            using (var membership = CreateMembership((ushort)server.Port))
            {
                var session = membership.Login("127.0.0.1", (ushort)server.Port, "admin", "spark", string.Empty, LoginType.Client);

                Assert.NotNull(session);
                Assert.Equal("admin", session.Name);
                Assert.Same(session, membership.GetCurrentUserSession());
            }
        }

        [Fact(Skip = NeedsPresentationCore)]
        public void Wrong_password_reaches_the_caller_as_wrong_credentials()
        {
            using (var membership = CreateMembership((ushort)server.Port))
            {
                var error = Assert.Throws<ClientSdkMembershipException>(
                    () => membership.Login("127.0.0.1", (ushort)server.Port, "admin", "wrong", string.Empty, LoginType.Client));
                Assert.Equal(ClientSdkLoginFailedReason.AuthenticationWrongCredentials, error.Reason);
            }
        }

        [Fact(Skip = NeedsPresentationCore)]
        public void Node_nobody_listens_for_reaches_the_caller_as_not_available()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (var membership = CreateMembership(port))
            {
                var error = Assert.Throws<ClientSdkMembershipException>(
                    () => membership.Login("127.0.0.1", port, "admin", "spark", string.Empty, LoginType.Client));
                Assert.Equal(ClientSdkLoginFailedReason.NodeNotAvailable, error.Reason);
            }
        }
    }
}
