/*
 * Shows the map folder editing dialog. The resolver creates an EditMapFolderView, and its callback
 * initialises the model with the parent id and map folder from the request. The callback also
 * stores the model in a local. A metro-window request with save and close commands and their
 * guards is broadcast under the original sender.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Spark.UserControls.Presentation;
using Spark.Utils.MVVM;
using Spark.Client.Presentation.VideoMaps;
using Spark.UserControls.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    using Spark.Client.Sdk;

    internal class ShowEditMapFolderViewRequestHandler : AbstractMessageHandler<ShowEditMapFolderViewRequest>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;

        #endregion

        #region ctor

        public ShowEditMapFolderViewRequestHandler(
            IUserControlResolver userControlResolver,
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ShowEditMapFolderViewRequest message)
        {

            EditMapFolderViewModel vm = null;

            // The method-group arguments vm.UpdateMapFolderInRepository and vm.CloseWindow capture
            // vm's current value when evaluated. That evaluation comes after GetUserControl, which
            // must already have invoked the callback for vm to be non-null.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<EditMapFolderView, EditMapFolderViewModel>(m => { m.Initialize(message.ParendId, message.MapFolder); vm = m; }),
                () => { return vm.CanUpdateMapFolderInRepository; },
                vm.UpdateMapFolderInRepository,
                () => { return vm.CanCloseWindow; },
                vm.CloseWindow);       
            
            broker.Broadcast(sender, showAction);
        }

        #endregion
    }
}
