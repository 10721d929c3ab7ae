/*
 * Signature for IControlKeyboard.OnConnectionStatusChanged handlers, which receive
 * ConnectionStatusChangedArgs.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
    public delegate void ConnectionStatusChangedHandler(object sender, ConnectionStatusChangedArgs e);
}
