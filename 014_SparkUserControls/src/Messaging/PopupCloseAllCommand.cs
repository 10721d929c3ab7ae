/*
 * Payload-free command message whose type alone carries the close-all request to popups.
 */
namespace Spark.UserControls.Messaging
{
    public class PopupCloseAllCommand
    {
        public PopupCloseAllCommand()
        {
        }
    }
}
