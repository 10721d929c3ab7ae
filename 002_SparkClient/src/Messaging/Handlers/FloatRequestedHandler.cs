using System.Linq;
using log4net;
using Topics.Radical.Messaging;
using Topics.Radical.Threading;
using Spark.UserControls.Messaging;
using Xceed.Wpf.AvalonDock;
using Spark.Client.Service;
using System.Windows.Threading;
using Spark.Utils.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="FloatRequested"/>.
    /// </summary>
    internal class FloatRequestedHandler : AbstractMessageHandler<FloatRequested>
    {
        private readonly IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public FloatRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region AbstractMessageHandler<FloatRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="FloatRequested"/>.</param>
        public override void Handle(object sender, FloatRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            dockableWindowsManager.Float(message.ContentId, message.Priority);
        }
        #endregion //AbstractMessageHandler<FloatRequestedHandler> Members

    }

}
