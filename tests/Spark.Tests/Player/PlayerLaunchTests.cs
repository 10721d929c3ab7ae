using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using Spark.Utils.CryptoService;
using Spark.Utils.Extensions;
using Xunit;

namespace Spark.Tests.Player
{
    /// <summary>
    /// Spark.Player.exe started as a process (under Mono, MONO_IOMAP=all for its backslash paths)
    /// in a folder laid out as an export leaves it, with the client stand-in in place of
    /// Spark.Client.exe and the prerequisites key in a registry of the test's own.
    /// </summary>
    public class PlayerLaunchTests : IDisposable
    {
        private static readonly string TestOutput = Path.GetDirectoryName(typeof(PlayerLaunchTests).Assembly.Location);
        private readonly string root;

        public PlayerLaunchTests()
        {
            root = Path.Combine(Path.GetTempPath(), "spark-player-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(root, true);
        }

        /// <summary>
        /// Writes the player's user settings the way the export does (UpdateExportPlayerConfigurationFile).
        /// </summary>
        private static void WriteSetting(ClientSettingsSection section, string name, string value)
        {
            var setting = section.Settings.Get(name);
            section.Settings.Remove(setting);
            setting.Value.ValueXml.InnerText = value;
            section.Settings.Add(setting);
        }

        [Theory]
        [InlineData("work", "S3cret&<x>")]
        [InlineData("work dir", "S3cret &<x>")]
        public void Player_launches_the_client_with_decrypted_workspace_credentials(string workingFolderName, string password)
        {
            var exportFolder = System.IO.Directory.CreateDirectory(Path.Combine(root, "export")).FullName;
            var workingFolder = System.IO.Directory.CreateDirectory(Path.Combine(root, workingFolderName)).FullName;
            foreach (var file in new[] { "Spark.Player.exe", "Spark.Player.exe.config", "Spark.Utils.dll", "Spark.Utils.dll.config", "libWin32Native.so", "log4net.dll" })
            {
                File.Copy(Path.Combine(TestOutput, file), Path.Combine(exportFolder, file));
            }
            var clientFolder = System.IO.Directory.CreateDirectory(Path.Combine(exportFolder, "Spark Format", "Libs", Environment.Is64BitOperatingSystem ? "x64" : "x86")).FullName;
            File.Copy(Path.Combine(TestOutput, "Spark.Client.StandIn.exe"), Path.Combine(clientFolder, "Spark.Client.exe"));
            File.WriteAllText(Path.Combine(clientFolder, "Spark.Client.exe.config"),
                "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"ExitCode\" value=\"7\" /></appSettings></configuration>");
            var registry = Path.Combine(root, "registry");
            foreach (var runtime in new[] { "x64", "x86" })
            {
                var key = System.IO.Directory.CreateDirectory(Path.Combine(registry, "LocalMachine", "software", "microsoft", "visualstudio", "14.0", "vc", "runtimes", runtime)).FullName;
                File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"Installed\" type=\"int\">1</value></values>");
            }

            var quadId = Guid.NewGuid();
            ISimmetricCryptoService cryptoService = new AesCryptoService();
            var configuration = ConfigurationManager.OpenExeConfiguration(Path.Combine(exportFolder, "Spark.Player.exe"));
            var section = (ClientSettingsSection)configuration.SectionGroups["userSettings"].Sections["Spark.Player.Properties.Settings"];
            WriteSetting(section, "StartUpQuadId", quadId.ToString());
            WriteSetting(section, "WorkingFolder", workingFolder);
            WriteSetting(section, "WorkspaceLoginUserName", cryptoService.Encrypt("operator", Encoding.Unicode, Encoding.UTF8).EscapeXmlCharacters());
            WriteSetting(section, "WorkspaceLoginPassword", cryptoService.Encrypt(password, Encoding.Unicode, Encoding.UTF8).EscapeXmlCharacters());
            WriteSetting(section, "EnableWorkspaceAuthentication", true.ToString());
            configuration.Save(ConfigurationSaveMode.Modified);

            var startInfo = new ProcessStartInfo(Path.Combine(exportFolder, "Spark.Player.exe"))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = exportFolder
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (var player = Process.Start(startInfo))
            {
                Assert.True(player.WaitForExit(60000), "player did not exit");
                Assert.Equal(0, player.ExitCode);
            }

            var arguments = File.ReadAllLines(Path.Combine(clientFolder, "Spark.Client.args.txt"));
            Assert.Equal(new[]
            {
                "/m:ExportPlayer",
                "/w:" + Path.Combine(exportFolder, @"Spark Format\Data\config.xml"),
                "/wsq:" + quadId,
                "/wlu:operator",
                "/wlp:" + password,
                "/wf:" + workingFolder
            }, arguments);
            var log = File.ReadAllText(Path.Combine(workingFolder, "Logs", "Spark Player.log"));
            Assert.Contains("Spark Client process terminated with exit code 7", log);
        }
    }
}
