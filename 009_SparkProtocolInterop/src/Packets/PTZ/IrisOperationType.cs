/*
 * Iris commands; AutoIris is declared first but holds 6, after IrisLess's 5.
 */
namespace Spark.Protocol.Interop.Packets.PTZ
{
    public enum IrisOperationType
    {
        None = 0,
        AutoIris = 6,
        IrisOpen = 1,
        IrisClose = 2,
        IrisStop = 3, 
        IrisMore = 4, 
        IrisLess = 5
    }
}
