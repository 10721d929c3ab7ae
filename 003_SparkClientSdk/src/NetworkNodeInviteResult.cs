/*
 * Holds the reply to a network node invite: the node's Guid and a ulong details value. The
 * constructor is private, so FromAnswer and NoAnswer are the only ways to build one. NoAnswer uses
 * Guid.Empty and zero details.
 */
using System;

namespace Spark.Client.Sdk
{
    public class NetworkNodeInviteResult : Result
    {
        private NetworkNodeInviteResult(bool commandSent, bool answerReceived, Guid nodeUid, ulong details)
            : base(commandSent, answerReceived)
        {
            NodeUid = nodeUid;
            Details = details;
        }

        public Guid NodeUid { get; private set; }

        public ulong Details { get; private set; }
        

        public static NetworkNodeInviteResult FromAnswer(Guid nodeUid, ulong details)
        {
            return new NetworkNodeInviteResult(true, true, nodeUid, details);
        }


        public static NetworkNodeInviteResult NoAnswer(bool commandSent)
        {
            return new NetworkNodeInviteResult(commandSent, false, Guid.Empty, 0);
        }


    }
}
