using System;
using System.Collections.Generic;
using System.Threading;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Installers;
using Spark.Client.Sdk.Protocol;
using Spark.Protocol.cppWrapper;
using Spark.UserControls.Services;
using Xunit;

namespace Spark.Tests.UserControls
{
    /// <summary>
    /// The licences monitor created at the boot, before the login, on the protocol stand-in's node (which
    /// announces no licence module).
    /// </summary>
    public class LicensesStatusMonitorTests
    {
        private sealed class OneClientFactory : IClientSdkFactory
        {
            private readonly IClientSdk client;
            public OneClientFactory(IClientSdk client) { this.client = client; }
            public IClientSdk Create() { return client; }
            public IClientSdk Create(Guid clientUid) { return client; }
            public IEnumerable<IClientSdk> All() { return new[] { client }; }
            public void Dispose() { }
        }

        [Fact]
        public void MonitorCreatedBeforeTheLoginWarnsOnceLoggedIn()
        {
            using (var server = SparkServer.Start(SparkServer.DefaultUsersFile))
            using (var container = new WindsorContainer())
            {
                container.Register(Component.For<IWindsorContainer>().Instance(container));
                container.Install(new FactoriesInstaller(), new ClientInstaller());
                var client = container.Resolve<SparkProtocolClientSdk>();
                client.Identify(Guid.NewGuid(), System.IO.Path.GetTempPath(), "tests");

                using (var monitor = new LicensesStatusMonitor(new OneClientFactory(client)))
                {
                    Assert.False(monitor.AreLicensesInWarning);

                    client.Connect("127.0.0.1", (ushort)server.Port, "admin", "spark");

                    var until = DateTime.UtcNow.AddSeconds(10);
                    while (!(client.IsConnected && monitor.AreLicensesInWarning) && DateTime.UtcNow < until) Thread.Sleep(20);
                    Assert.True(client.IsConnected);
                    Assert.True(monitor.AreLicensesInWarning);
                }

                client.Dispose();
            }
        }
    }
}
