/*
 * Message carrying the IUserSession of the user who logged in, fixed at construction.
 */
using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    public class UserLoggedIn
    {
        public UserLoggedIn(IUserSession userSession)
        {
            UserSession = userSession;
        }

        public IUserSession UserSession { get; private set; }
    }
}
