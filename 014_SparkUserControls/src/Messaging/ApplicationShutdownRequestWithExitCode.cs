/*
 * Message asking the application to shut down, carrying the exit code the process should end with.
 */
namespace Spark.UserControls.Messaging
{
    public class ApplicationShutdownRequestWithExitCode
    {
        public ApplicationShutdownRequestWithExitCode(int shutdownApplicationExitCode)
        {
            ShutdownApplicationExitCode = shutdownApplicationExitCode;
        }

        public int ShutdownApplicationExitCode { get; set; }
    }
}
