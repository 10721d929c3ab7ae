/*
 * Requests closing the setup document identified by a Guid fixed at construction.
 */
namespace Spark.Utils.Messaging
{
    using System;

    public class CloseSetupDocumentRequested
    {
        public CloseSetupDocumentRequested(Guid contentId)
        {
            ContentId = contentId;
        }

        public Guid ContentId { get; private set; }
    }
}
