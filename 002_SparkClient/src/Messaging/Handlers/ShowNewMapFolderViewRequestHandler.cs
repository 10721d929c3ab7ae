/*
 * Shows the dialog for creating a map folder. A NewMapFolderView is resolved and its model
 * initialised with the parent id from the request. A metro-window request with add and close
 * commands and their guards is broadcast, naming this handler rather than the incoming sender.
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

    internal class ShowNewMapFolderViewRequestHandler : AbstractMessageHandler<ShowNewMapFolderViewRequest>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;

        #endregion

        #region ctor

        public ShowNewMapFolderViewRequestHandler(
            IUserControlResolver userControlResolver,
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ShowNewMapFolderViewRequest message)
        {
            NewMapFolderViewModel vm = null;
            // vm.AddMapFolderToRepository and vm.CloseWindow are bound to vm as the arguments are
            // evaluated. vm is non-null only if GetUserControl ran the callback before returning.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<NewMapFolderView, NewMapFolderViewModel>(m => { m.Initialize(message.ParentId); vm = m; }),
                () => { return vm.CanAddMapFolderToRepository; },
                vm.AddMapFolderToRepository,
                () => { return vm.CanCloseWindow; },
                vm.CloseWindow);      
            
            broker.Broadcast(this, showAction);
        }

        #endregion
    }
}
