using System.IO;
using Spark.UserControls.Presentation;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class CertificateDetailsTests
    {
        private static string CertificatePath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(CertificateDetailsTests).Assembly.Location), "UserControls", "node-certificate.cer"); }
        }

        [Fact]
        public void Details_show_the_name_and_metadata_of_the_certificate_file()
        {
            var vm = new SparkProtocolCertificateDetailsViewModel(null, null, null, null);

            vm.Initialize(CertificatePath);

            Assert.Equal("spark-node.local", vm.CertificateName);
            Assert.Equal("Spark Test", vm.CertificateMetdata["O"]);
            Assert.Equal("IT", vm.CertificateMetdata["C"]);
        }

        [Fact]
        public void A_file_that_is_no_certificate_leaves_the_details_empty()
        {
            var vm = new SparkProtocolCertificateDetailsViewModel(null, null, null, null);
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "not a certificate");

            vm.Initialize(path);

            Assert.Equal(string.Empty, vm.CertificateName);
            Assert.Empty(vm.CertificateMetdata);
            File.Delete(path);
        }
    }
}
