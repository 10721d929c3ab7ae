/*
 * Messages asking the docking layer to activate, float, hide or dock content, dock it as a
 * document, or close a document. Content is named by a string id, except for closing a document,
 * which uses a Guid.
 */
namespace Spark.Utils.Messaging
{
    using System;
    using System.Windows.Threading;

    public class ActivateToolRequested
    {
        public ActivateToolRequested(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    public class FloatRequested
    {
        /// <summary>
        /// Priority defaults to DispatcherPriority.Normal when the caller omits it; both values are
        /// fixed at construction.
        /// </summary>
        public FloatRequested(string contentId, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            ContentId = contentId;
            Priority = priority;
        }

        public DispatcherPriority Priority { get; private set; }
        public string ContentId { get; private set; }
    }

    public class HideToolRequested
    {
        public HideToolRequested(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    public class DockRequested
    {
        public DockRequested(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    public class DockAsDocumentRequested
    {
        public DockAsDocumentRequested(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    /// <summary>
    /// Takes a Guid id, unlike the string ids of the other requests here.
    /// </summary>
    public class CloseDocumentRequested
    {
        public CloseDocumentRequested(Guid contentId)
        {
            ContentId = contentId;
        }

        public Guid ContentId { get; private set; }
    }
}
