/*
 * Handles a request for the new quad view. The handler resolves the view with its view model,
 * initialized with the request's parent id. It wraps the view in a
 * ShowFrameworkElementInsideMetroWindow message whose enter action adds the quad to the repository
 * and whose escape action closes the window, then broadcasts that message for the popup handler to
 * display.
 */
using Spark.Client.Messaging.Handlers;
using Spark.Client.Presentation;
using Spark.UserControls.Messaging;
using Spark.Utils.MVVM;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    internal class ShowNewQuadViewRequestHandler : AbstractMessageHandler<ShowNewQuadViewRequest>, INeedSafeSubscription
    {
        #region Fields

        private readonly IUserControlResolver userControlResolver;

        private readonly IMessageBroker broker;

        #endregion

        #region Constructors and Destructors

        public ShowNewQuadViewRequestHandler(IUserControlResolver userControlResolver, IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, ShowNewQuadViewRequest message)
        {
            // Set by the initializer. The Can* lambdas read it when they are invoked.
            NewQuadViewModel viewModel = null;
            var showNewQuadViewMessage = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<NewQuadView, NewQuadViewModel>(
                    vm =>
                    {
                        vm.Initialize(message.ParentId);
                        viewModel = vm;
                    }),
                () => viewModel.CanAddQuadToRepository,
                viewModel.AddQuadToRepository,
                () => viewModel.CanCloseWindow,
                viewModel.CloseWindow);

            // Broadcasting with this handler as sender places the popup over the main window.
            broker.Broadcast(this, showNewQuadViewMessage);
        }

        #endregion
    }
}
