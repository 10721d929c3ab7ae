using System.Linq;
using log4net;
using Topics.Radical.Messaging;
using Spark.UserControls.Messaging;
using Xceed.Wpf.AvalonDock;
using Spark.Client.Service;
using Spark.Utils.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="DockRequested"/>.
    /// </summary>
    internal class DockRequestedHandler : AbstractMessageHandler<DockRequested>
    {
        private readonly IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DockRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public DockRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region AbstractMessageHandler<DockRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="DockRequested"/>.</param>
        public override void Handle(object sender, DockRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            dockableWindowsManager.Dock(message.ContentId);
        }
        #endregion //AbstractMessageHandler<DockRequestedHandler> Members
    }

}
