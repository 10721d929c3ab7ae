using System.Linq;
using Topics.Radical.Messaging;
using Spark.Client.Service;
using Spark.Utils.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="CloseDocumentRequested"/>.
    /// </summary>
    internal class CloseDocumentRequestedHandler : AbstractMessageHandler<CloseDocumentRequested>
    {
        private readonly Client.Service.IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseDocumentRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public CloseDocumentRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region AbstractMessageHandler<CloseDocumentRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="CloseDocumentRequested"/>.</param>
        public override void Handle(object sender, CloseDocumentRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            dockableWindowsManager.HideDocument(message.ContentId.ToString());
        }
        #endregion //AbstractMessageHandler<CloseDocumentRequestedHandler> Members
    }

}
