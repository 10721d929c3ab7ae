#pragma warning disable 1591

namespace Spark.Client.Sdk
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connecting,
        Reconnecting,
        Connected,
        Disconnecting
    }
}
