using System;
using Spark.Utils;

namespace Spark.Directory.Cleaner.Services
{
    /// <summary>
    /// Provides a mechanism to clean directories on the local filesystem.
    /// </summary>
    public interface IDirectoryCleanerService
    {
        /// <summary>
        /// Starts a delete operation to delete specified path.
        /// </summary>
        /// <param name="path">The file or folder path to delete.</param>
        /// <param name="recursive">A value indicating whether sub-directories are also deleted.</param>
        CleanOperation DeleteDirectory( string path, bool recursive );

        /// <summary>
        /// Starts a delete operation to delete empty sub directories from specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        CleanOperation DeleteEmptySubDirectories( string path );

        /// <summary>
        /// Starts a delete operation to delete empty sub directories from the specified path with search pattern condition.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern defining what sub directories are deleted.</param>
        CleanOperation DeleteEmptySubDirectories( string path, string pattern );

        /// <summary>
        /// Starts a delete operation to delete empty sub directories from the specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern defining what sub directories are deleted.</param>
        /// <param name="recursive">A value indicating whether sub directories are recursively searched.</param>
        CleanOperation DeleteEmptySubDirectories( string path, string pattern, bool recursive );

        /// <summary>
        /// Deletes all sub folders creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time next sub folders creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteEmptySubDirectories( string path, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes all sub folders creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time next sub folders creation time utc older than this value will be deleted.</param>
        /// <param name="recursive">A value indicating whether sub-directories are also deleted.</param>
        CleanOperation DeleteEmptySubDirectories( string path, DateTime creationTimeUtcOlderThan, bool recursive );

        /// <summary>
        /// Deletes sub directories that match a search pattern and were created before a specified time.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what sub directories to delete.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time a sub directory creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteEmptySubDirectories( string path, string pattern, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes sub directories that match a search pattern and were created before a specified time.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what sub directories to delete.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time a sub directory creation time utc older than this value will be deleted.</param>
        /// <param name="recursive">A value indicating whether subdirectories are recursively deleted.</param>
        CleanOperation DeleteEmptySubDirectories( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Starts a delete operation to delete directory content on the specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        CleanOperation DeleteDirectoryContent( string path );

        /// <summary>
        /// Starts a delete operation to delete directory content on the specified path that match a search pattern condition.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern defining what sub directories are deleted.</param>
        CleanOperation DeleteDirectoryContent( string path, string pattern );

        /// <summary>
        /// Starts a delete operation to delete directory content on the specified path that match a search pattern condition.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern defining what sub directories are deleted.</param>
        /// <param name="recursive">A value indicating whether sub directories are recursively searched.</param>
        CleanOperation DeleteDirectoryContent( string path, string pattern, bool recursive );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteDirectoryContent( string path, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        /// <param name="recursive">A value indicating whether sub-directories are recursively deleted.</param>
        CleanOperation DeleteDirectoryContent( string path, DateTime creationTimeUtcOlderThan, bool recursive );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than that match a search pattern.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what sub directories to delete.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time a sub directory creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteDirectoryContent( string path, string pattern, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than that match a search pattern.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what sub directories to delete.</param>
        /// <param name="recursive">A value indicating whether sub-directories are recursively deleted.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteDirectoryContent( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Starts a delete operation to delete content of all sub directories recursively on the specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        CleanOperation DeleteSubDirectoriesContent( string path );

        /// <summary>
        /// Starts a delete operation to delete content of all sub directories recursively on the specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        CleanOperation DeleteSubDirectoriesContent( string path, string pattern );

        /// <summary>
        /// Starts a delete operation to delete content of all sub directories recursively on the specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern defining what sub directories are deleted.</param>
        /// <param name="recursive">A value indicating whether sub directories are recursively searched.</param>
        CleanOperation DeleteSubDirectoriesContent( string path, string pattern, bool recursive );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteSubDirectoriesContent( string path, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        /// <param name="recursive">A value indicating whether sub-directories are deleted recursively.</param>
        CleanOperation DeleteSubDirectoriesContent( string path, DateTime creationTimeUtcOlderThan, bool recursive );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than that match a search pattern.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what sub directories to delete.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time a sub directory creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteSubDirectoriesContent( string path, string pattern, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes all files and sub directories creation time utc older than that match a search pattern.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what sub directories to delete.</param>
        /// <param name="recursive">A value indicating whether sub drirectories are deleted recursively.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteSubDirectoriesContent( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Starts a delete operation to delete all files in specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        CleanOperation DeleteFiles( string path );

        /// <summary>
        /// Starts a delete operation to delete all files in specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        CleanOperation DeleteFiles( string path, string pattern );

        /// <summary>
        /// Starts a delete operation to delete all files in specified path.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern defining what sub directories are deleted.</param>
        /// <param name="recursive">A value indicating whether files are recursively deleted.</param>
        CleanOperation DeleteFiles( string path, string pattern, bool recursive );

        /// <summary>
        /// Deletes all files creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteFiles( string path, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes all files creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time creation time utc older than this value will be deleted.</param>
        /// <param name="recursive">A value indicating whether files are deleted recursively.</param>
        CleanOperation DeleteFiles( string path, DateTime creationTimeUtcOlderThan, bool recursive );

        /// <summary>
        /// Deletes files with a matching search pattern and creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what files to delete.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time a file creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteFiles( string path, string pattern, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Deletes files with a matching search pattern and creation time utc older than.
        /// </summary>
        /// <param name="path">The path to clean.</param>
        /// <param name="pattern">The search pattern that define what files to delete.</param>
        /// <param name="recursive">A value indicating whether files are deleted recursively.</param>
        /// <param name="creationTimeUtcOlderThan">The time relative to service local time a file creation time utc older than this value will be deleted.</param>
        CleanOperation DeleteFiles( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan );

        /// <summary>
        /// Returns a value indicating whether the clean operation is running.
        /// </summary>
        /// <param name="cleanOperationId">The id of the clean operation to check.</param>
        bool IsCleanOperationRunning( Guid cleanOperationId );
        /// <summary>
        /// Aborts a clean operation.
        /// </summary>
        /// <param name="cleanOperationId">The id of the clean operation to abort.</param>
        void AbortCleanOperation( Guid cleanOperationId );

        /// <summary>
        /// Occurs when a clean operation has started.
        /// </summary>
        event CleanOperationHandler OnCleanOperationStarted;

        /// <summary>
        /// Occurs when a clean operation has stopped or aborted.
        /// </summary>
        event CleanOperationHandler OnCleanOperationStopped;
    }
}
