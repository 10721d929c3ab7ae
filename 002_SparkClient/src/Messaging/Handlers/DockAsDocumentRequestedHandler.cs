using System.Linq;
using Topics.Radical.Messaging;
using Spark.UserControls.Messaging;
using Xceed.Wpf.AvalonDock;
using Spark.Client.Service;
using Spark.Utils.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="DockAsDocumentRequested"/>.
    /// </summary>
    internal class DockAsDocumentRequestedHandler : AbstractMessageHandler<DockAsDocumentRequested>
    {
        private readonly IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DockAsDocumentRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public DockAsDocumentRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region AbstractMessageHandler<DockAsDocumentRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="DockAsDocumentRequested"/>.</param>
        public override void Handle(object sender, DockAsDocumentRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            dockableWindowsManager.DockAsDocument(message.ContentId);
        }
        #endregion //AbstractMessageHandler<DockAsDocumentRequestedHandler> Members
    }

}
