using System;
using System.IO;
using Spark.DAL.Properties;
using Spark.Utils.Settings;
using Xunit;

namespace Spark.Tests.Utils
{
    public class XmlSettingsProviderTests
    {
        [Fact]
        public void A_null_value_is_saved_with_the_others()
        {
            var dir = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spark-xmlsettings-" + Guid.NewGuid().ToString("N")));
            try
            {
                var file = Path.Combine(dir.FullName, "Spark.DAL.config");
                var settings = new Settings();
                settings.Context[XmlSettingsProvider.XML_FILENAME_KEY] = file;
                settings.TileSizeMode = null;
                settings.PreAlarmVisualizationTimeRange = 42;
                settings.Save();

                var again = new Settings();
                again.Context[XmlSettingsProvider.XML_FILENAME_KEY] = file;
                Assert.Equal(42u, again.PreAlarmVisualizationTimeRange);
            }
            finally
            {
                dir.Delete(true);
            }
        }
    }
}
