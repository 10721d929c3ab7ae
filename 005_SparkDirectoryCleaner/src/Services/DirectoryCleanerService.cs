/*
 * Starts clean operations by relaunching the file this assembly was loaded from as a hidden child
 * process, with command-line switches built from the requested action, path, pattern, recursion
 * flag and age cutoff. Every public Delete overload funnels into ExecuteCleanOperation, which
 * returns an operation already registered for the same path and action, or else starts a process,
 * registers the operation in the shared runningOperations list and raises OnCleanOperationStarted.
 * When the process exits, its exit code is mapped onto DirectoryCleanerExitCode,
 * OnCleanOperationStopped is raised and the operation is removed from the list. All access to the
 * list is locked on the list itself.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using log4net;
using System.Linq;
using Spark.Utils.Extensions;
using Spark.Utils;

namespace Spark.Directory.Cleaner.Services
{
    public class DirectoryCleanerService : IDirectoryCleanerService
    {
        private readonly static ILog log = LogManager.GetLogger( typeof( DirectoryCleanerService ) );

        /// <summary>
        /// Registry of operations that have been started and not yet removed by their Exited
        /// handler. It is the source for id lookups and the duplicate check, and it is also the
        /// object every lock in this class uses.
        /// </summary>
        private List<CleanOperation> runningOperations;
        /// <summary>
        /// The executable launched for every operation, and its directory is the child's working
        /// directory, so the cleaner logic must be reachable from this same assembly file.
        /// </summary>
        private string directoryCleanerExeFullName;

        #region Construction and Destruction

        public DirectoryCleanerService()
        {
            runningOperations = new List<CleanOperation>();
            directoryCleanerExeFullName = Assembly.GetAssembly( typeof( DirectoryCleanerService ) ).Location;
        }

        #endregion

        #region IDirectoryCleanerService Members

        #region DeleteDirectory

        /// <summary>
        /// DeleteDirectory passes no pattern and no cutoff, so the child receives only the /d, /a
        /// and /r switches.
        /// </summary>
        public CleanOperation DeleteDirectory( string path, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectory, path, null, recursive, null );
        }

        #endregion

        #region DeleteEmptySubDirectories

        /// <summary>
        /// In every Delete family, overloads that omit an argument fill in defaults: pattern null
        /// (no /p switch), recursive false (/r-) and no cutoff (no /o switch).
        /// </summary>
        public CleanOperation DeleteEmptySubDirectories( string path )
        {
            return ExecuteCleanOperation( CleanAction.DeleteEmptySubDirectories, path, null, false, null );
        }

        public CleanOperation DeleteEmptySubDirectories( string path, string pattern )
        {
            return ExecuteCleanOperation( CleanAction.DeleteEmptySubDirectories, path, pattern, false, null );
        }

        public CleanOperation DeleteEmptySubDirectories( string path, string pattern, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteEmptySubDirectories, path, pattern, recursive, null );
        }

        /// <summary>
        /// DateTime overloads always produce an /o switch, because the DateTime becomes a non-null
        /// DateTime? in ExecuteCleanOperation.
        /// </summary>
        public CleanOperation DeleteEmptySubDirectories( string path, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteEmptySubDirectories, path, null, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteEmptySubDirectories( string path, DateTime creationTimeUtcOlderThan, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteEmptySubDirectories, path, null, recursive, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteEmptySubDirectories( string path, string pattern, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteEmptySubDirectories, path, pattern, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteEmptySubDirectories( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteEmptySubDirectories, path, pattern, recursive, creationTimeUtcOlderThan );
        }

        #endregion

        #region DeleteDirectoryContent

        public CleanOperation DeleteDirectoryContent( string path )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectoryContent, path, null, false, null );
        }

        public CleanOperation DeleteDirectoryContent( string path, string pattern )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectoryContent, path, pattern, false, null );
        }

        public CleanOperation DeleteDirectoryContent( string path, string pattern, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectoryContent, path, pattern, recursive, null );
        }

        public CleanOperation DeleteDirectoryContent( string path, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectoryContent, path, null, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteDirectoryContent( string path, DateTime creationTimeUtcOlderThan, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectoryContent, path, null, recursive, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteDirectoryContent( string path, string pattern, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectoryContent, path, pattern, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteDirectoryContent( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteDirectoryContent, path, pattern, recursive, creationTimeUtcOlderThan );
        }

        #endregion

        #region DeleteSubDirectoriesContent

        public CleanOperation DeleteSubDirectoriesContent( string path )
        {
            return ExecuteCleanOperation( CleanAction.DeleteSubDirectoriesContent, path, null, false, null );
        }

        public CleanOperation DeleteSubDirectoriesContent( string path, string pattern )
        {
            return ExecuteCleanOperation( CleanAction.DeleteSubDirectoriesContent, path, pattern, false, null );
        }

        public CleanOperation DeleteSubDirectoriesContent( string path, string pattern, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteSubDirectoriesContent, path, pattern, recursive, null );
        }

        public CleanOperation DeleteSubDirectoriesContent( string path, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteSubDirectoriesContent, path, null, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteSubDirectoriesContent( string path, DateTime creationTimeUtcOlderThan, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteSubDirectoriesContent, path, null, recursive, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteSubDirectoriesContent( string path, string pattern, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteSubDirectoriesContent, path, pattern, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteSubDirectoriesContent( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteSubDirectoriesContent, path, pattern, recursive, creationTimeUtcOlderThan );
        }

        #endregion

        #region DeleteFiles

        public CleanOperation DeleteFiles( string path )
        {
            return ExecuteCleanOperation( CleanAction.DeleteFiles, path, null, false, null );
        }

        public CleanOperation DeleteFiles( string path, string pattern )
        {
            return ExecuteCleanOperation( CleanAction.DeleteFiles, path, pattern, false, null );
        }

        public CleanOperation DeleteFiles( string path, string pattern, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteFiles, path, pattern, recursive, null );
        }

        public CleanOperation DeleteFiles( string path, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteFiles, path, null, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteFiles( string path, DateTime creationTimeUtcOlderThan, bool recursive )
        {
            return ExecuteCleanOperation( CleanAction.DeleteFiles, path, null, recursive, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteFiles( string path, string pattern, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteFiles, path, pattern, false, creationTimeUtcOlderThan );
        }

        public CleanOperation DeleteFiles( string path, string pattern, bool recursive, DateTime creationTimeUtcOlderThan )
        {
            return ExecuteCleanOperation( CleanAction.DeleteFiles, path, pattern, recursive, creationTimeUtcOlderThan );
        }

        #endregion

        /// <summary>
        /// Only registered operations are found. Once the Exited handler has removed an operation,
        /// asking about its id throws ArgumentException instead of returning false.
        /// </summary>
        public bool IsCleanOperationRunning( Guid cleanOperationId )
        {
            lock( runningOperations )
            {
                CleanOperation instance = runningOperations.FirstOrDefault( dci => dci.CleanOperationId == cleanOperationId );
                if( instance == null )
                    throw new ArgumentException( string.Format( "No operation with id = {0} can be found.", cleanOperationId ), "cleanOperationId" );

                return instance.IsRunning;
            }
        }

        /// <summary>
        /// Throws ArgumentException for an unknown or already removed id, and
        /// InvalidOperationException when the operation is registered but reports that it is not
        /// running. Abort is called while the list lock is held.
        /// </summary>
        public void AbortCleanOperation( Guid cleanOperationId )
        {
            lock( runningOperations )
            {
                CleanOperation instance = runningOperations.FirstOrDefault( dci => dci.CleanOperationId == cleanOperationId );
                if( instance == null )
                    throw new ArgumentException( string.Format( "No operation with id = {0} can be found.", cleanOperationId ), "cleanOperationId" );

                if( !instance.IsRunning )
                    throw new InvalidOperationException( string.Format( "Operation with id = {0} is not running.", cleanOperationId ) );

                instance.Abort();
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// Central worker behind all public overloads; returns either an existing operation or a
        /// newly started one, never null.
        /// </summary>
        private CleanOperation ExecuteCleanOperation( CleanAction cleanAction, string path, string pattern = null, bool recursive = false, DateTime? creationTimeUtcOlderThan = null )
        {
            // Duplicates are matched on path and action only, with ordinal string equality. A
            // second request with the same path and action but a different pattern, recursion or
            // cutoff gets the existing operation, while "C:\Temp" and "C:\Temp\" count as
            // different paths.
            CleanOperation runningOperation = GetOperation( path, cleanAction );
            if( runningOperation != null )
                return runningOperation;

            CleanOperation cleanOperation = new CleanOperation()
            {
                CleanOperationId = Guid.NewGuid(),
                CleanAction = cleanAction,
                Path = path,
                SearchPattern = pattern,
                Recursive = recursive,
                CreationTimeUtcOlderThan = creationTimeUtcOlderThan
            };

            // Example: path C:\Temp\, DeleteFiles, pattern *.log, recursive, with a cutoff gives
            // /d:"C:\Temp\\" /a:DeleteFiles /p:"*.log" /r+ /o:<cutoff>, because the escaping
            // doubles the trailing backslash so it cannot swallow the closing quote.
            StringBuilder sbArguments = new StringBuilder();
            sbArguments.AppendFormat( @"/d:""{0}"" ", EscapeArgumentValue( cleanOperation.Path ) );
            // The enum is formatted by name (for example DeleteDirectory), not by its number.
            sbArguments.AppendFormat( "/a:{0} ", cleanOperation.CleanAction );

            if( !string.IsNullOrEmpty( cleanOperation.SearchPattern ) )
                sbArguments.AppendFormat( @"/p:""{0}"" ", EscapeArgumentValue( cleanOperation.SearchPattern ) );

            // Recursion is always sent explicitly as /r+ or /r-, even when it is false.
            sbArguments.AppendFormat( "/r{0} ", ( cleanOperation.Recursive ? "+" : "-" ) );

            // The cutoff is written through the ToISO8601InvariantString extension and is the last
            // switch, so it needs no trailing space.
            if( cleanOperation.CreationTimeUtcOlderThan != null )
                sbArguments.AppendFormat( "/o:{0}", cleanOperation.CreationTimeUtcOlderThan.ToISO8601InvariantString() );

            cleanOperation.Process = new SparkProcess();
            cleanOperation.Process.StartInfo.FileName = directoryCleanerExeFullName;
            cleanOperation.Process.StartInfo.Arguments = sbArguments.ToString();
            cleanOperation.Process.StartInfo.WorkingDirectory = Path.GetDirectoryName( directoryCleanerExeFullName );
            cleanOperation.Process.StartInfo.CreateNoWindow = true;
            cleanOperation.Process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            cleanOperation.Process.StartInfo.UseShellExecute = false;
            // The Exited handler is attached here, before the process starts.
            cleanOperation.Process.EnableRaisingEvents = true;
            cleanOperation.Process.Exited += ( s, e ) =>
            {
                // Only codes defined in DirectoryCleanerExitCode are kept as they are. For
                // example, 50002 becomes ParameterDirectoryDoesNotExist, while any undefined code,
                // such as 7 or a crash code, is reported as Aborted.
                if( Enum.GetValues( typeof( DirectoryCleanerExitCode ) ).Cast<int>().Contains( cleanOperation.Process.ExitCode ) )
                    cleanOperation.ProcessExitCode = ( DirectoryCleanerExitCode )cleanOperation.Process.ExitCode;
                else
                    cleanOperation.ProcessExitCode = DirectoryCleanerExitCode.Aborted;

                // The stop event is raised before removal, so its handlers can still look the
                // operation up by id. A new request for the same path and action made during those
                // handlers receives this finished operation.
                FireOnCleanOperationStopped( new CleanOperationArgs( cleanOperation ) );
                RemoveOperation( cleanOperation );
            };

            // The lookup above ran before this lock was taken. Repeating it here means two
            // concurrent callers cannot both start a process for one path and action: the later
            // caller drops its unstarted operation and returns the registered one.
            lock( runningOperations )
            {
                runningOperation = GetOperation( path, cleanAction );
                if( runningOperation != null )
                    return runningOperation;

                // Starting inside the lock means that if Start throws, nothing is registered and
                // the exception reaches the caller. Because RemoveOperation takes the same lock, a
                // process that exits at once is still inserted before it is removed.
                cleanOperation.Process.Start();
                // Records the exact command line for callers; it is set only after a successful
                // start.
                cleanOperation.CommandLine = string.Format( "{0} {1}", cleanOperation.Process.StartInfo.FileName, cleanOperation.Process.StartInfo.Arguments );
                InsertOperation( cleanOperation );
            }
            // Raised outside the lock on the caller's thread, after registration.
            FireOnCleanOperationStarted( new CleanOperationArgs( cleanOperation ) );

            return cleanOperation;
        }

        /// <summary>
        /// Escapes a value for placement between double quotes, following the common Windows
        /// command-line parsing rules. A run of n backslashes before a quote becomes 2n+1
        /// backslashes followed by the quote, backslashes before other characters stay as they are,
        /// and a trailing run is doubled. For example, a\"b becomes a\\\"b.
        /// </summary>
        private static string EscapeArgumentValue( string value )
        {
            // Null or empty input is returned unchanged; AppendFormat then writes an empty quoted
            // value such as /d:"".
            if( string.IsNullOrEmpty( value ) )
                return value;

            StringBuilder sbEscaped = new StringBuilder();
            int backslashes = 0;
            foreach( char c in value )
            {
                // Backslashes are counted rather than copied, because how many to emit depends on
                // the next character.
                if( c == '\\' )
                {
                    backslashes++;
                    continue;
                }

                if( c == '"' )
                    sbEscaped.Append( '\\', backslashes * 2 + 1 );
                else
                    sbEscaped.Append( '\\', backslashes );

                sbEscaped.Append( c );
                backslashes = 0;
            }

            // The caller appends a closing quote after the value, so a trailing run of backslashes
            // is doubled. For example, dir\ becomes dir\\, which parses back to dir\.
            sbEscaped.Append( '\\', backslashes * 2 );
            return sbEscaped.ToString();
        }

        private bool ContainsOperation( string path, CleanAction cleanAction )
        {
            lock( runningOperations )
                return runningOperations.FirstOrDefault( dci => dci.Path == path && dci.CleanAction == cleanAction ) != null;
        }

        /// <summary>
        /// The lock is reentrant, so this can also be called from inside the lock in
        /// ExecuteCleanOperation. It returns the first match or null.
        /// </summary>
        private CleanOperation GetOperation( string path, CleanAction cleanAction )
        {
            lock( runningOperations )
                return runningOperations.FirstOrDefault( dci => dci.Path == path && dci.CleanAction == cleanAction );
        }

        /// <summary>
        /// Adds the operation only when it is not already present, so a repeated insert leaves a
        /// single entry.
        /// </summary>
        private void InsertOperation( CleanOperation instance )
        {
            lock( runningOperations )
            {
                if( !runningOperations.Contains( instance ) )
                    runningOperations.Add( instance );
            }
        }

        /// <summary>
        /// Called from the Exited handler; an operation that is not in the list is ignored.
        /// </summary>
        private void RemoveOperation( CleanOperation instance )
        {
            lock( runningOperations )
            {
                if( runningOperations.Contains( instance ) )
                    runningOperations.Remove( instance );
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Subscribers receive the operation after its process has started and it has been
        /// registered.
        /// </summary>
        public event CleanOperationHandler OnCleanOperationStarted;
        private void FireOnCleanOperationStarted( CleanOperationArgs e )
        {
            if( OnCleanOperationStarted != null )
                OnCleanOperationStarted.Invoke( this, e );
        }

        /// <summary>
        /// Raised from the Exited handler with ProcessExitCode already set, before the operation
        /// leaves the registry.
        /// </summary>
        public event CleanOperationHandler OnCleanOperationStopped;
        private void FireOnCleanOperationStopped( CleanOperationArgs e )
        {
            if( OnCleanOperationStopped != null )
                OnCleanOperationStopped.Invoke( this, e );
        }

        #endregion
    }
}
