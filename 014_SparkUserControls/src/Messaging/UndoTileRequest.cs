/*
 * Message carrying a tile index as a ushort, so it is never negative.
 */
namespace Spark.UserControls.Messaging
{
    public class UndoTileRequest
    {
        public UndoTileRequest(ushort index)
        {

            Index = index;
        }

        public ushort Index { get; set; }
    }
}
