/*
 * Pairs a login failure message with the SDK failure reason, so callers can branch on the reason
 * instead of parsing text.
 */
using Spark.Client.Sdk;

namespace Spark.Membership
{
    public class ClientSdkMembershipException : System.Exception
    {
        public ClientSdkMembershipException(string message, ClientSdkLoginFailedReason reason)
            : base(message)
        {
            Reason = reason;
        }

        public ClientSdkLoginFailedReason Reason { get; private set; }
    }
}
