/*
 * Signature for IControlKeyboardManager.OnControlKeyboardAppear handlers, which receive
 * ControlKeyboardStatusChangedArgs.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
    public delegate void ControlKeyboardStatusChangedHandler(object sender, ControlKeyboardStatusChangedArgs e);
}
