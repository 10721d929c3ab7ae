/*
 * Payload-free message whose type alone requests a reload after configuration changes.
 */
namespace Spark.UserControls.Messaging
{
    public class ReloadOnConfigurationChanged
    {
        public ReloadOnConfigurationChanged()
        {
        }
    }
}
