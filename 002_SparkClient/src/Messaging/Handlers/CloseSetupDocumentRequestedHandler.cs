using System.Linq;
using Topics.Radical.Messaging;
using Spark.Client.Service;
using Spark.Utils.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="CloseSetupDocumentRequested"/>.
    /// </summary>
    internal class CloseSetupDocumentRequestedHandler : AbstractMessageHandler<CloseSetupDocumentRequested>
    {
        private readonly IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseSetupDocumentRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public CloseSetupDocumentRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region CloseSetupDocumentRequestedHandler Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="CloseSetupDocumentRequested"/>.</param>
        public override void Handle(object sender, CloseSetupDocumentRequested message)
        {
            var dockableWindowsManager = this.factory.GetSetupDockableWindowsManager();
            dockableWindowsManager.HideDocument(message.ContentId.ToString());
        }
        #endregion //AbstractMessageHandler<CloseSetupDocumentRequestedHandler> Members

    }

}
