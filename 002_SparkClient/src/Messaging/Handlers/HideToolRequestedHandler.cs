using System.Linq;
using Topics.Radical.Messaging;
using Spark.Client.Service;
using Spark.Utils.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="HideToolRequested"/>.
    /// </summary>
    internal class HideToolRequestedHandler : AbstractMessageHandler<HideToolRequested>
    {
        private readonly IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="HideToolRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public HideToolRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region AbstractMessageHandler<HideToolRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="HideToolRequested"/>.</param>
        public override void Handle(object sender, HideToolRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            dockableWindowsManager.HideTool(message.ContentId.ToString());
        }
        #endregion //AbstractMessageHandler<HideToolRequestedHandler> Members
    }

}
