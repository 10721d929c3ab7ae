/*
 * Logout request; User is a public field, left null by the parameterless constructor.
 */
using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    public class LogoutRequested
    {
        public IUser User;

        public LogoutRequested()
        {
        }

        public LogoutRequested(IUser user)
        {
            User = user;
        }
    }
}
