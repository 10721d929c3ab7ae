/*
 * Handles a request for the new map layer view. The handler resolves the view with its view model,
 * initialized with the request's parent id. It then wraps the view in a
 * ShowFrameworkElementInsideMetroWindow message whose enter action adds the map layer to the
 * repository and whose escape action closes the window. The handler broadcasts that message, so
 * the popup handler displays it.
 */
using Spark.Client.Messaging.Handlers;
using Spark.Client.Presentation.VideoMaps;
using Spark.UserControls.Messaging;
using Spark.Utils.MVVM;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    internal class ShowNewMapLayerViewRequestHandler : AbstractMessageHandler<ShowNewMapLayerViewRequest>, INeedSafeSubscription
    {
        #region Fields

        private readonly IUserControlResolver userControlResolver;

        private readonly IMessageBroker broker;

        #endregion

        #region Constructors and Destructors

        public ShowNewMapLayerViewRequestHandler(IUserControlResolver userControlResolver, IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, ShowNewMapLayerViewRequest message)
        {
            // Assigned in the initializer so the callbacks passed below can reach the same view
            // model.
            NewMapLayerViewModel viewModel = null;
            var showVideoMapViewMessage = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<NewMapLayerView, NewMapLayerViewModel>(
                    vm =>
                    {
                        vm.Initialize(message.ParentId);
                        viewModel = vm;
                    }),
                () => viewModel.CanAddMapLayerToRepository,
                viewModel.AddMapLayerToRepository,
                () => viewModel.CanCloseWindow,
                viewModel.CloseWindow);

            // The handler is the sender, so the popup handler treats it as a non-view-model sender
            // and uses the main window.
            broker.Broadcast(this, showVideoMapViewMessage);
        }

        #endregion
    }
}
