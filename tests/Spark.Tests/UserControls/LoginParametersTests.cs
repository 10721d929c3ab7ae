using System.IO;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls.Presentation;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class LoginParametersTests
    {
        private class TempFolderConfiguration : IAppConfiguration
        {
            public string BufferingDownloadPath { get { return Path.GetTempPath(); } }
            public ulong BufferingMinFreeBytesToLeaveOnDisk { get { return 0; } }
            public string BlitterFontCacheFilePath { get { return null; } }
            public string WorkingFolder { get { return Path.GetTempPath(); } }
        }

        [Fact]
        public void The_server_login_refuses_an_empty_address_and_a_port_out_of_range()
        {
            var login = new SparkProtocolLoginParametersViewModel(new MessageBroker(null), new InlineDispatcher(), null, null, null, new TempFolderConfiguration(), null, null);

            login.Address = string.Empty;
            login.Port = "70000";

            Assert.False(login.Validate());
            Assert.Contains(Strings.IpAddressCannotBeNull, login["Address"]);
            Assert.Contains(Strings.PortFormat, login["Port"]);

            login.Address = "recorder-1";
            login.Port = "4500";
            login.Validate();

            Assert.Null(login["Address"]);
            Assert.Null(login["Port"]);
        }
    }
}
