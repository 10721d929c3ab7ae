/*
 * Signature for IControlKeyboard.OnAvailableChanged handlers, which receive AvailableChangedArgs.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
    public delegate void AvailableChangedHandler(object sender, AvailableChangedArgs e);
}
