/*
 * Two list results from discovery: the protocols available for discovery and the entries found.
 * Both follow the same pattern, storing the base sent and answered flags plus a sequence that is
 * empty rather than null when no answer arrives.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class ProtocolsResult : Result
    {
        public IEnumerable<DiscoveryProtocol> ProtocolsEntries { get; private set; }

        public ProtocolsResult(bool commandSent, bool answerReceived, IEnumerable<DiscoveryProtocol> protocolsEntries)
            : base(commandSent, answerReceived)
        {
            // The sequence is stored as given; the constructor neither copies it nor checks it for
            // null.
            this.ProtocolsEntries = protocolsEntries;
        }

        public static ProtocolsResult FromAnswer(IEnumerable<DiscoveryProtocol> protocolsEntries)
        {
            return new ProtocolsResult(true, true, protocolsEntries);
        }

        public static ProtocolsResult NoAnswer(bool commandSent)
        {
            // An empty list lets callers enumerate ProtocolsEntries without a null check.
            return new ProtocolsResult(commandSent, false, new List<DiscoveryProtocol>());
        }
    }

    public class DiscoveryResult : Result
    {
        public IEnumerable<DiscoveryEntry> DiscoveryEntries { get; private set; }

        public DiscoveryResult(bool commandSent, bool answerReceived, IEnumerable<DiscoveryEntry> discoveryEntries)
            : base(commandSent, answerReceived)
        {
            this.DiscoveryEntries = discoveryEntries;
        }

        public static DiscoveryResult FromAnswer(IEnumerable<DiscoveryEntry> discoveryEntries)
        {
            return new DiscoveryResult(true, true, discoveryEntries);
        }

        public static DiscoveryResult NoAnswer(bool commandSent)
        {
            // As with protocols, an empty list keeps DiscoveryEntries safe to enumerate when
            // nothing was answered.
            return new DiscoveryResult(commandSent, false, new List<DiscoveryEntry>() );
        }
    }
}
