namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// This message it fired from FullscreenControl to FullscreenContainer when its closed.
    /// </summary>
    public class FullScreenViewModelClosed
    {
        public FullScreenViewModelClosed(string contenID)
        {
            ContentID = contenID;
        }

        public string ContentID { get; set; } 
    }
}
