using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Spark.Utils.CryptoService;
using Xunit;

namespace Spark.Tests.Utils
{
    public class AesCryptoServiceTests
    {
        [Fact]
        public void String_encrypted_as_the_export_writes_it_decrypts_as_the_player_reads_it()
        {
            ISimmetricCryptoService writer = new AesCryptoService();
            ISimmetricCryptoService reader = new AesCryptoService();

            var cipher = writer.Encrypt("opérateur & <pwd>", Encoding.Unicode, Encoding.UTF8);

            Assert.DoesNotContain("pwd", cipher);
            Assert.Equal("opérateur & <pwd>", reader.Decrypt(cipher, Encoding.UTF8, Encoding.Unicode));
        }

        [Fact]
        public void Wrong_cipher_text_fails()
        {
            var service = new AesCryptoService();

            Assert.Throws<FormatException>(() => service.Decrypt("not base64!", Encoding.UTF8, Encoding.Unicode));
            Assert.ThrowsAny<CryptographicException>(() => service.Decrypt(Convert.ToBase64String(Encoding.ASCII.GetBytes("plain text")), Encoding.UTF8, Encoding.Unicode));
        }

        [Fact]
        public void File_round_trip_and_plain_file_is_refused()
        {
            var dir = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spark-aes-" + Guid.NewGuid().ToString("N")));
            try
            {
                var plain = Path.Combine(dir.FullName, "settings.xml");
                var encrypted = Path.Combine(dir.FullName, "settings.enc");
                var decrypted = Path.Combine(dir.FullName, "settings.out");
                File.WriteAllText(plain, "<CommonSettings><Value>42</Value></CommonSettings>");
                var service = new AesCryptoService();

                using (var source = new MemoryStream(File.ReadAllBytes(plain)))
                {
                    source.Seek(0, SeekOrigin.End);
                    service.Encrypt(source, encrypted);
                }
                service.Decrypt(encrypted, decrypted);

                Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(encrypted));
                Assert.Equal(File.ReadAllText(plain), File.ReadAllText(decrypted));
                using (var stream = service.Decrypt(encrypted))
                using (var text = new StreamReader(stream))
                {
                    Assert.Equal(File.ReadAllText(plain), text.ReadToEnd());
                }
                Assert.ThrowsAny<CryptographicException>(() => service.Decrypt(plain));
            }
            finally
            {
                dir.Delete(true);
            }
        }
    }
}
