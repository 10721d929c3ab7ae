/*
 * Handles a request to open the multiple-device export view. The handler resolves the view with
 * its view model, passing the request's start and stop export times to the view model. It then
 * wraps the view in a ShowFrameworkElementInsideMetroWindow message, with the view model's
 * start-batch-export and cancel actions as the enter and escape callbacks. Finally it rebroadcasts
 * that message, so the popup is shown by the handler for that message.
 */
using Spark.Client.Messaging.Handlers;
using Spark.Client.Presentation;
using Spark.UserControls.Messaging;
using Spark.Utils.MVVM;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    internal class OpenMultipleExportViewRequestHandler : AbstractMessageHandler<OpenMultipleExportViewRequest>, INeedSafeSubscription
    {
        #region Fields

        private readonly IUserControlResolver userControlResolver;

        private readonly IMessageBroker broker;

        #endregion

        #region Constructors and Destructors

        public OpenMultipleExportViewRequestHandler(IUserControlResolver userControlResolver, IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, OpenMultipleExportViewRequest message)
        {
            // The view-model initializer captures the resolved view model here. This lets the
            // callbacks below refer to it.
            MultipleDeviceExportViewModel viewModel = null;
            // The arguments are evaluated left to right. The method groups
            // viewModel.StartBatchExport and viewModel.Cancel are bound to viewModel after
            // GetUserControl has run, so they rely on the initializer having already assigned it.
            // The Can* lambdas read viewModel only when invoked.
            var showMultipleExportViewMessage = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<MultipleDeviceExportView, MultipleDeviceExportViewModel>(
                    vm =>
                    {
                        vm.Initialize(message.StartExportDateTime, message.StopExportDateTime);
                        viewModel = vm;
                    }),
                () => viewModel.CanStartBatchExport,
                viewModel.StartBatchExport,
                () => viewModel.CanCancel,
                viewModel.Cancel);
            // The handler itself shows nothing; display is delegated to whichever subscriber
            // handles ShowFrameworkElementInsideMetroWindow.
            this.broker.Broadcast(this, showMultipleExportViewMessage);
        }
        #endregion
    }
}
