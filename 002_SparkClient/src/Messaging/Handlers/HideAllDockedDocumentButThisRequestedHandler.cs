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
using Xceed.Wpf.AvalonDock;
using Spark.Client.Service;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="HideAllDockedDocumentButThisRequested"/>.
    /// </summary>
    internal class HideAllDockedDocumentButThisRequestedHandler : AbstractMessageHandler<HideAllDockedDocumentButThisRequested>, INeedSafeSubscription
    {
        #region Fields

        #endregion //Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="HideAllDockedDocumentButThisRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory"> Injected with Windsor </param>
        public HideAllDockedDocumentButThisRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }
        #endregion //Constructors

        #region AbstractMessageHandler<HideAllDockedDocumentButThisRequestedHandler> Members

        private readonly IDockableWindowsManagerFactory factory;

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="HideAllDockedDocumentButThisRequested"/>.</param>
        public override void Handle(object sender, HideAllDockedDocumentButThisRequested message)
        {
            var dockableWindowsManager = this.factory.Create();
            dockableWindowsManager.HideAllDockedDocumentsButThis(message.ContentId);
        }

        #endregion //AbstractMessageHandler<HideAllDockedDocumentButThisRequestedHandler> Members
    }
}
