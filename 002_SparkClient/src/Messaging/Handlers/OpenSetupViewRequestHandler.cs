/*
 * Handles OpenSetupViewRequest by asking the dockable windows manager to show the setup view. The
 * handler holds only the manager factory.
 */
using Spark.Client.Service;
using Spark.Client.Messaging.Handlers;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    public class OpenSetupViewRequestHandler : AbstractMessageHandler<OpenSetupViewRequest>, INeedSafeSubscription
    {
        #region Fields

        private readonly IDockableWindowsManagerFactory factory;

        #endregion

        #region Constructors and Destructors

        public OpenSetupViewRequestHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, OpenSetupViewRequest message)
        {
            // A manager is requested from the factory for each message rather than cached in the
            // constructor.
            var windowsManager = this.factory.Create();
            windowsManager.ShowSetupView();
        }

        #endregion
    }
}
