/*
 * Message with no members; its type alone is the signal.
 */
namespace Spark.UserControls.Messaging
{
    public class ShowVideoExportSummaryRequested
    {
    }
}
