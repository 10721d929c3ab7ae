/*
 * Focus commands; implicit values run from AutoFocus 1 to FocusLess 6.
 */
namespace Spark.Protocol.Interop.Packets.PTZ
{
    public enum FocusOperationType
    {
        None = 0,
        AutoFocus,
        FocusNear, FocusFar, FocusStop, FocusMore, FocusLess
    }
}
