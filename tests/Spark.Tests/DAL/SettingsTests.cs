using System;
using System.IO;
using Spark.DAL.Properties;
using Spark.Utils.Settings;
using Xunit;

namespace Spark.Tests.DAL
{
    public class SettingsTests
    {
        private static Settings Open(string file, string key)
        {
            var settings = new Settings();
            settings.Context[XmlSettingsProvider.XML_FILENAME_KEY] = file;
            settings.SettingsKey = key;
            // .NET Framework's SettingsKey setter also puts the key in the context the provider reads;
            // Mono's does not, so the test puts it there as .NET does.
            settings.Context["SettingsKey"] = key;
            return settings;
        }

        [Fact]
        public void Value_saved_under_one_key_is_read_back_under_it_and_not_under_another()
        {
            var dir = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spark-settings-" + Guid.NewGuid().ToString("N")));
            try
            {
                var file = Path.Combine(dir.FullName, "Spark.DAL.config");

                var exportPlayer = Open(file, "ExportPlayer");
                exportPlayer.BufferingDownloadPath = @"D:\ExportBuffering";
                exportPlayer.PreAlarmVisualizationTimeRange = 42;
                exportPlayer.Save();

                var again = Open(file, "ExportPlayer");
                Assert.Equal(@"D:\ExportBuffering", again.BufferingDownloadPath);
                Assert.Equal(42u, again.PreAlarmVisualizationTimeRange);

                var full = Open(file, "Full");
                Assert.Equal("Buffering", full.BufferingDownloadPath);
                Assert.Equal(10u, full.PreAlarmVisualizationTimeRange);
            }
            finally
            {
                dir.Delete(true);
            }
        }
    }
}
