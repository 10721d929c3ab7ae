/*
 * Message that passes the changed resource whose configuration change should be shown to the user.
 */
using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    public class ShowMessageOnConfigurationChanged
    {
        public ShowMessageOnConfigurationChanged(IResource resource)
        {
            Resource = resource;
        }

        public IResource Resource { get; private set; }
    }
}
