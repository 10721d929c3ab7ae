namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class send by the  AbstractQuadViewerViewModels to inform that content of its AvailableQuadContent.Items
    /// need to modified on a certain index 
    /// </summary>
    public class EmptyTileRequest
    {
        public EmptyTileRequest(ushort index)
        {
            Index = index;
        }
   
        public ushort Index { get; set; }
    }
}
