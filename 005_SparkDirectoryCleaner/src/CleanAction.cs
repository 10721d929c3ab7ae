/*
 * Names the clean actions; the service passes the chosen name to the cleaner process.
 */
namespace Spark.Directory.Cleaner
{
    public enum CleanAction
    {
        None = 0,
        DeleteEmptySubDirectories = 1,
        DeleteDirectoryContent = 2,
        DeleteSubDirectoriesContent = 3,
        DeleteFiles = 4,
        DeleteDirectory = 5
    }
}
