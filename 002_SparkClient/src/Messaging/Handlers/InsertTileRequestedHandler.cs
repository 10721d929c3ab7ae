using System;
using System.Linq;
using log4net;
using Topics.Radical.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.Utils.Extensions;
using Spark.Utils.Messaging;
using Topics.Radical.ComponentModel.Messaging;
using System.IO;
using Spark.Client.Service;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="InsertTileRequested"/>.
    /// </summary>
    internal class InsertTileRequestedHandler : AbstractMessageHandler<InsertTileRequested>, INeedSafeSubscription
    {
        private readonly IDockableWindowsManagerFactory factory;

        private static readonly ILog Log = LogManager.GetLogger(typeof(InsertTileRequestedHandler));

        /// <summary>
        /// Initializes a new instance of the <see cref="InsertTileRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public InsertTileRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #region AbstractMessageHandler<InsertTileRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="InsertTileRequested"/>.</param>
        public override void Handle(object sender, InsertTileRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            try
            {
                dockableWindowsManager.InsertTile(message.ViewModel);
            }
            catch (Exception ex)
            {
                Log.Error("Inserting the tile failed.", ex);
                IDisposable disposable = message.ViewModel;
                if (disposable != null)
                {
                    disposable.Dispose(); // release the view if there was an exception on loading it.
                }
            }

           
        }
        #endregion //AbstractMessageHandler<InsertTileRequestedHandler> Members
    }
}
