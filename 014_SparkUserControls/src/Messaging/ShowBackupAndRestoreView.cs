/*
 * Message with no members; only its type carries meaning.
 */
namespace Spark.UserControls.Messaging
{
    public class ShowBackupAndRestoreView
    {
    }
}
