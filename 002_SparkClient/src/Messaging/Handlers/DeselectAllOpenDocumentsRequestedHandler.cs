/*
 * Turns a DeactivateAllOpenDocumentsRequested message into a call on the dockable windows manager
 * that deactivates all opened documents. The handler holds only the factory and gets a manager
 * from it each time a message arrives.
 */
using Spark.Client.Service;
using Spark.Client.Messaging.Handlers;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    public class DeselectAllOpenDocumentsRequestedHandler : AbstractMessageHandler<DeactivateAllOpenDocumentsRequested>, INeedSafeSubscription
    {
        #region Fields

        private readonly IDockableWindowsManagerFactory factory;

        #endregion

        #region Constructors and Destructors

        public DeselectAllOpenDocumentsRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, DeactivateAllOpenDocumentsRequested message)
        {
            // Create is called on every message rather than once in the constructor, so each
            // request works on whatever manager the factory returns at that moment.
            var windowsManager = this.factory.Create();
            windowsManager.DeactivateAllOpenedDocuments();
        }

        #endregion
    }
}
