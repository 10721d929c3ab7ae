using Spark.Client.Sdk;

namespace Spark.UserControls.Services
{
    /// <summary>
    /// An input device of the client (keyboard, mouse): availability, connection status, connect/disconnect.
    /// </summary>
    public interface IControllerDevice
    {
        bool IsAvailable { get; }

        ConnectionStatus Status { get; }

        void Connect();

        void Disconnect();

        event ConnectionStatusChangedHandler OnConnectionStatusChanged;

        event AvailableChangedHandler OnAvailableChanged;
    }

    public delegate void ConnectionStatusChangedHandler(object sender, ConnectionStatusChangedArgs e);

    public delegate void AvailableChangedHandler(object sender, AvailableChangedArgs e);
}
