/*
 * Startup modes; the handlers here change behavior only for ExportPlayer.
 */
namespace Spark.Client.Utils.CommandLineHelpers
{
    internal enum ApplicationBootMode
    {
        Full,
        SingleCamera,
        ExportPlayer,
        Dashboard,
        StepsControl,
        QueueManagement,
        None
    }
}
