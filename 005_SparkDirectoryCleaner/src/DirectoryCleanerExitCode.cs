namespace Spark.Directory.Cleaner
{
    /// <summary>
    /// Represents all exit codes of directory cleaner application.
    /// </summary>
    public enum DirectoryCleanerExitCode
    {
        /// <summary>
        /// The application has terminated without exit code.
        /// </summary>
        Aborted = -1,
        /// <summary>
        /// The execution has successfully completed.
        /// </summary>
        Completed = 0,
        /// <summary>
        /// Help has been printed to console.
        /// </summary>
        HelpShown = 1,
        /// <summary>
        /// Command line parsing unknown error.
        /// </summary>
        CommandLineParsingUnknownError = 50000,
        /// <summary>
        /// Required command line parameter 'directory' is missing.
        /// </summary>
        ParameterDirectoryIsMissing = 50001,
        /// <summary>
        /// Specified directory on directory command line parameter does not exist.
        /// </summary>
        ParameterDirectoryDoesNotExist = 50002,
        /// <summary>
        /// Required command line parameter 'action' is missing.
        /// </summary>
        ParameterActionIsMissing = 50003,
        /// <summary>
        /// Unknown action has been supplied in action command line parameter.
        /// </summary>
        ParameterUnknownAction = 50004,
        /// <summary>
        /// Error while parsing olderThan command parameter.
        /// </summary>
        ParameterOlderThanTimeSpanStringParseError = 50005,
        /// <summary>
        /// Error while trying to delete.
        /// </summary>
        DeleteActionExceptionError = 50006,
        /// <summary>
        /// Error while trying to install the abort shutdown or logoff event handlers.
        /// </summary>
        InstallShutdownEventsHandlerFailed = 50007
    }
}
