/*
 * Message carrying a single ContentId string, fixed at construction.
 */
namespace Spark.UserControls.Messaging
{
    public class HideAllDockedDocumentButThisRequested
    {
        public HideAllDockedDocumentButThisRequested(string ContentId)
        {
            this.ContentId = ContentId;
        }

        public string ContentId { get; private set; }
    }
}
