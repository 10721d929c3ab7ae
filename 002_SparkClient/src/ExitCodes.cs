namespace Spark.Client
{
    /// <summary>
    /// List of codes returned by an execution of the Spark Client program (a negative code is a failure,
    /// as the Spark Player that starts the client reads it).
    /// </summary>
    static class ExitCodes
    {
        /// <summary>
        /// The success.
        /// </summary>
        internal static int SUCCESS = 0;

        /// <summary>
        /// The command line was parsed but its parameters are not valid for the boot mode.
        /// </summary>
        internal static int ERROR_WRONG_CMDLINE_PARAMETERS = -1;

        /// <summary>
        /// The command line could not be parsed.
        /// </summary>
        internal static int ERROR_FAILED_TO_PARSE_CMDLINE = -2;

        /// <summary>
        /// Another instance of the client (Full or Dashboard) is already running.
        /// </summary>
        internal static int ERROR_ANOTHER_INSTANCE_IS_ALREADY_RUNNING = -3;

        /// <summary>
        /// The export player could not log in to the workspace its command line names (/w, /wlu, /wlp).
        /// </summary>
        internal static int ERROR_WORKSPACE_LOGIN_FAILED = -4;
    }
}
