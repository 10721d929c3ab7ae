using System.Linq;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Export;
using Spark.Client.Sdk.Export.Factories;
using Xunit;

namespace Spark.Tests.ClientSdk
{
    /// <summary>
    /// Values one part sets under one name and other parts read under another: the reader's
    /// name finds what the producer wrote, and the text written stays the producer's.
    /// </summary>
    public class JoinedNamesTests : ExportPackageTests
    {
        private ExportClientSdk source;
        private Node node;

        private Module CreateModule(string type)
        {
            source = source ?? container.Resolve<ClientFactory>().Create();
            if (node == null)
            {
                node = container.Resolve<NodesFactory>().Create(source, "Spark.Recorder");
                source.AddInnerNode(node);
            }
            var module = container.Resolve<ModulesFactory>().Create(source, node, type);
            source.AddInnerModule(module);
            return module;
        }

        [Fact]
        public void StreamTaggedThumbnailsAndHighIsFoundUnderThePlaybackTilesNames()
        {
            var bridge = (IDeviceBridgeModule)CreateModule("Spark.Module.DeviceBridge");
            var videoInput = bridge.CreateDevice("Vendor", "Model", "admin", "pwd", "127.0.0.1", 80).CreateVideoInput();
            var stream = videoInput.CreateVideoStream();
            stream.AddTag(VideoStreamTags.Thumbnails);
            stream.AddTag(VideoStreamTags.HighQuality);
            stream.AddTag(VideoStreamTags.Main);

            Assert.Same(stream, Assert.Single(videoInput.FindVideoStreamsWithTag(VideoStreamTags.ThumbnailsSecondary)));
            Assert.Contains(VideoStreamTags.HighResolution, stream.Tags);
            Assert.Equal("thumbnails|high", ((XmlEntity)stream).xmlElement["tags"].InnerText);
        }

        [Fact]
        public void NodeSensorTypesReadAsTheTypesTheSensorIconsTestAndAreWrittenBackUnchanged()
        {
            var module = CreateModule("Spark.Module.CIASBridge");
            var sensor = (ICIASSensor)container.Resolve<ResourcesFactory>().Create(source, module, "ciassensor");
            var sensorType = ((XmlEntity)sensor).xmlElement.OwnerDocument.CreateElement("sensortype");
            sensorType.InnerText = "SIOUX";
            ((XmlEntity)sensor).xmlElement.AppendChild(sensorType);

            Assert.Equal(CIASSensorType.SiouxSensor, sensor.SensorType);
            sensor.SensorType = CIASSensorType.QuasarTelephone;
            Assert.Equal("QUASAR_PHONECOM", sensorType.InnerText);
            Assert.Equal(CIASSensorType.quasar_phonecom, sensor.SensorType);
        }

        [Fact]
        public void ExportPlayersAllDayIsWrittenAsEverydayAndReadBackAsEveryday()
        {
            var authentication = (IAuthenticationModule)CreateModule("Spark.Module.Authentication");
            var group = authentication.CreateUsersGroup("Export player");

            group.Scheduler.CreateDay(DayNames.All);

            var day = Assert.Single(group.Scheduler.Days);
            Assert.Equal(DayNames.Everyday, day.Name);
            Assert.Equal("<Everyday><name>everyday</name></Everyday>", ((XmlEntity)day).xmlElement.OuterXml);
        }
    }
}
