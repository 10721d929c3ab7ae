/*
 * Lists client connection states, where Disconnected is 0 and so is the default.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connecting,
        Reconnecting,
        Connected,
        Disconnecting,
        // members that callers in other parts use
        PendingConnection,
        TryingToConnect,
        ConnectionSuccess,
        Aborting,
        /// <summary>
        /// Identified shares value 3 with Connected, so the two compare equal.
        /// </summary>
        Identified = Connected,
    }
}
