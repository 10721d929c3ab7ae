using System.Linq;
using Topics.Radical.Windows.Presentation.ComponentModel;
using log4net;
using Spark.UserControls;
using Spark.Client.Messaging.Handlers;
using Topics.Radical.Messaging;
using Spark.Client.Messaging;
using System.Windows;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Utils;
using System.IO;
using Spark.Utils.Messaging;
using Spark.Client.Service;
using Spark.Client.Sdk;
using Spark.Utils.Extensions;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="ActivateToolRequested"/>.
    /// </summary>
    internal class ActivateToolRequestedHandler : AbstractMessageHandler<ActivateToolRequested>
    {
        private readonly IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateToolRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory"> Injected with Windsor </param>
        public ActivateToolRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region AbstractMessageHandler<ActivateToolRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="ActivateToolRequested"/>.</param>
        public override void Handle(object sender, ActivateToolRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            dockableWindowsManager.ActivateTool(message.ContentId.ToString());
        }
        #endregion //AbstractMessageHandler<ActivateToolRequestedHandler> Members


    }
}
