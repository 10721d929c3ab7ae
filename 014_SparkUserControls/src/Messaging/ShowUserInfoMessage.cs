/*
 * Message carrying an IUser, set at construction but publicly settable.
 */
using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    public class ShowUserInfoMessage
    {
        public ShowUserInfoMessage(IUser user)
        {
            User = user;
        }

        public IUser User { get; set; }
    }
}
