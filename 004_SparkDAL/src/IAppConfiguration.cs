/*
 * Contract for the paths and the disk limit the client reads at startup; AppConfiguration is the
 * implementation, and every property is read-only.
 */
namespace Spark.DAL
{
    public interface IAppConfiguration
    {
        string BufferingDownloadPath { get; }

        ulong BufferingMinFreeBytesToLeaveOnDisk { get; }

        string BlitterFontCacheFilePath { get; }

        string WorkingFolder { get; }
    }
}
