using System;
using System.IO;
using System.Xml.Serialization;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.DAL;
using Xunit;

namespace Spark.Tests.DAL
{
    public class LoginParametersTests
    {
        [Fact]
        public void Password_is_kept_and_serialized_only_encrypted()
        {
            var parameters = new SparkProtocolLoginParameters { Username = "operator", Password = "s3cret" };

            var serializer = new XmlSerializer(typeof(SparkProtocolLoginParameters));
            var writer = new StringWriter();
            serializer.Serialize(writer, parameters);

            Assert.DoesNotContain("s3cret", writer.ToString());
            var read = (SparkProtocolLoginParameters)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal("s3cret", read.Password);
            Assert.True(read == parameters);
        }

        [Fact]
        public void Resolver_builds_only_types_marked_as_resolvable()
        {
            var container = new WindsorContainer();
            container.Register(Component.For<SparkProtocolLoginParameters>().LifestyleTransient());
            var resolver = new LoginParametersResolver(container);

            Assert.IsType<SparkProtocolLoginParameters>(resolver.GetLoginParameters<SparkProtocolLoginParameters>());
            Assert.Throws<ArgumentException>(() => resolver.GetLoginParameters(typeof(string)));
        }

        [Fact]
        public void Certificate_is_placed_in_the_store_under_the_working_folder_by_login_id()
        {
            var id = Guid.NewGuid();

            var filename = SparkProtocolLoginParameters.CreateCertificateStoreFilename("/work", "/certs/server.cer", id);

            Assert.Equal(Path.Combine("/work", "Spark Certificates", "server.cer_" + id), filename);
            Assert.Equal(260, SparkProtocolLoginParameters.CreateCertificateStoreFilename(new string('w', 300), "server.cer", id).Length);
        }
    }
}
