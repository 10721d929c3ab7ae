/*
 * Holds the paths and the disk limit the client reads at startup, taken either from the
 * application's stored default settings or from explicit values. The properties are set only in
 * the constructors, so an instance never changes after it is created.
 */
using System.Runtime.CompilerServices;
using log4net;
using Spark.DAL.Properties;
using Spark.Utils.Extensions;
using Spark.Utils.Settings;


namespace Spark.DAL
{
    public class AppConfiguration : IAppConfiguration
    {
        #region fields

        private static readonly ILog log = LogManager.GetLogger(typeof(AppConfiguration));

        #endregion

        #region constructors

        public AppConfiguration()
        {
            // These values come from Settings.Default as stored, and the working folder comes from
            // ConfigurationExtensions.GetSparkConfigurationDirectory.
            BufferingDownloadPath = Settings.Default.BufferingDownloadPath;
            BufferingMinFreeBytesToLeaveOnDisk = Settings.Default.BufferingMinFreeBytesToLeaveOnDisk;
            BlitterFontCacheFilePath = Settings.Default.BlitterFontCacheFilePath;
            WorkingFolder = ConfigurationExtensions.GetSparkConfigurationDirectory();

            log.InfoFormat(
                "Setting DEFAULT AppConfiguration parameters. BufferingDownloadPath = {0}, BufferingMinFreeBytesToLeaveOnDisk = {1}, BlitterFontCacheFilePath = {2}",
                BufferingDownloadPath, BufferingMinFreeBytesToLeaveOnDisk, BlitterFontCacheFilePath);
        }

        public AppConfiguration(string bufferingDownloadPath, ulong bufferingMinFreeBytesToLeaveOnDisk,
                                string blitterFontCacheFilePath,
                                string workingFolder)
        {
            // Trailing backslashes are removed, so "D:\Buffer\" becomes "D:\Buffer". Only this
            // constructor trims, and a null argument throws here.
            BufferingDownloadPath = bufferingDownloadPath.TrimEnd('\\');
            BufferingMinFreeBytesToLeaveOnDisk = bufferingMinFreeBytesToLeaveOnDisk;
            BlitterFontCacheFilePath = blitterFontCacheFilePath;
            WorkingFolder = workingFolder;

            log.InfoFormat(
                "Setting AppConfiguration parameters. BufferingDownloadPath = {0}, BufferingMinFreeBytesToLeaveOnDisk = {1}, BlitterFontCacheFilePath = {2}, WorkingFolder = {3}",
                BufferingDownloadPath, BufferingMinFreeBytesToLeaveOnDisk, BlitterFontCacheFilePath, WorkingFolder);
        }

        #endregion

        #region properties

        public string BufferingDownloadPath { get; private set; }

        /// <summary>
        /// A byte count held as an unsigned 64-bit value, so it cannot be negative.
        /// </summary>
        public ulong BufferingMinFreeBytesToLeaveOnDisk { get; private set; }

        public string BlitterFontCacheFilePath { get; private set; }

        /// <summary>
        /// The folder in which CommonSettingsFactory places the settings file.
        /// </summary>
        public string WorkingFolder { get; private set; }

        #endregion
    }
}
