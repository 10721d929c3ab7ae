/*
 * The folders where the Spark applications keep their configuration, settings, maps and logs:
 * <common application data>/Spark, and below it Configuration, Configuration/Maps and one folder
 * per client product.
 */
using System;
using System.IO;

namespace Spark.Utils.Extensions
{
    public static class ConfigurationExtensions
    {
        private const string SPARK_ROOT_FOLDER = "Spark";
        private const string CONFIGURATION_FOLDER = "Configuration";
        private const string MAPS_FOLDER = "Maps";
        private const string DEFAULT_CLIENT_PRODUCT_NAME = "Spark Client";

        public static string GetSparkConfigurationRootDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SPARK_ROOT_FOLDER);
        }

        public static string GetSparkConfigurationDirectory()
        {
            return Path.Combine(GetSparkConfigurationRootDirectory(), CONFIGURATION_FOLDER);
        }

        public static string GetSparkConfigurationMapsDirectory()
        {
            return Path.Combine(GetSparkConfigurationDirectory(), MAPS_FOLDER);
        }

        public static string GetSparkClientConfigurationDirectory(string productName = DEFAULT_CLIENT_PRODUCT_NAME)
        {
            return Path.Combine(GetSparkConfigurationDirectory(), string.IsNullOrWhiteSpace(productName) ? DEFAULT_CLIENT_PRODUCT_NAME : productName);
        }
    }
}
