/*
 * Shows the dialog for creating a folder. A NewFolderView is resolved with its model initialised
 * from the request's parent id, and a metro-window request pairing add and close commands with
 * their guards is broadcast. The handler, not the incoming sender, is named as the broadcast's
 * sender.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Spark.UserControls.Presentation;
using Spark.Utils.MVVM;
using Spark.Client.Presentation;
using Spark.UserControls.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    using Spark.Client.Sdk;

    internal class ShowNewFolderViewRequestHandler : AbstractMessageHandler<ShowNewFolderViewRequest>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;

        #endregion

        #region ctor

        public ShowNewFolderViewRequestHandler(
            IUserControlResolver userControlResolver,
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ShowNewFolderViewRequest message)
        {
            NewFolderViewModel vm = null;
            // AddFolderToRepository and CloseWindow are bound to vm when evaluated, after
            // GetUserControl. The resolver must call the initialisation callback synchronously for
            // vm to be assigned by then.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<NewFolderView,NewFolderViewModel>(m => { m.Initialize(message.ParentId); vm = m; }),
                () => { return vm.CanAddFolderToRepository; },
                vm.AddFolderToRepository,
                () => { return vm.CanCloseWindow; },
                vm.CloseWindow);         
            
            broker.Broadcast(this, showAction);
        }

        #endregion
    }
}
