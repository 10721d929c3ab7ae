/*
 * Message carrying a flag that asks for thumbnails to be enabled or disabled.
 */
namespace Spark.UserControls.Messaging
{
    public class EnableThumbnailsRequest
    {
        public EnableThumbnailsRequest(bool isThumbnailsEnable)
        {
            IsThumbnailsEnable = isThumbnailsEnable;
        }
   
        public bool IsThumbnailsEnable { get; set; }
    }
}
