/*
 * Message with a public NewUser field, left null by the parameterless constructor.
 */
using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    public class UserLoggedOut
    {
        public IUser NewUser;

        public UserLoggedOut()
        {
        }
        public UserLoggedOut(IUser user)
        {
            NewUser = user;
        }
    }
}
