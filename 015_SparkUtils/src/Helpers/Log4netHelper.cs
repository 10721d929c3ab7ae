/*
 * Configures log4net from the <log4net> section of the application's configuration file, with
 * the log files of its appenders placed for one application: the #{SPARKAPPLICATIONNAME} macro in
 * a file name becomes the application name, and a relative file name is put under the given
 * folder.
 */
using System;
using System.IO;
using System.Xml;
using log4net.Config;

namespace Spark.Utils.Helpers
{
    public static class Log4netHelper
    {
        private const string LOG4NET_SECTION = "log4net";

        public static void Configure(string folder, string applicationName)
        {
            var configurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            XmlElement log4netElement = null;
            if (File.Exists(configurationFile))
            {
                var document = new XmlDocument();
                document.Load(configurationFile);
                log4netElement = document.DocumentElement[LOG4NET_SECTION];
            }

            if (log4netElement == null)
            {
                // No section to adjust: log4net reads whatever the configuration offers.
                XmlConfigurator.Configure();
                return;
            }

            foreach (XmlElement fileElement in log4netElement.SelectNodes("appender/file"))
            {
                var file = fileElement.GetAttribute("value")
                    .Replace(Constants.LOG_APPLICATIONNAME_MACRO, applicationName ?? string.Empty)
                    .Replace('\\', Path.DirectorySeparatorChar);
                if (!Path.IsPathRooted(file) && !string.IsNullOrWhiteSpace(folder))
                {
                    file = Path.Combine(folder, file);
                }
                fileElement.SetAttribute("value", file);
            }

            XmlConfigurator.Configure(log4netElement);
        }
    }
}
