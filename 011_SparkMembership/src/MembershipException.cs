/*
 * Exception thrown by membership operations, for example by Logout when the SDK cannot disconnect;
 * it adds nothing beyond the three standard constructors.
 */
using System;

namespace Spark.Membership
{
    /// <summary>
    /// To describe errors which occure during Spark Protocol Membership operations.
    /// </summary>
    public class MembershipException : Exception
    {
        public MembershipException()
            : base()
        { }

        public MembershipException(string message)
            : base(message)
        { }

        public MembershipException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
