/*
 * Shows the folder editing dialog. The resolver creates an EditFolderView whose model is
 * initialised with the parent id and folder from the request. A metro-window request pairing save
 * and close commands with their guards is then broadcast. Unlike the alarm handlers, this
 * broadcast names the handler itself as sender instead of passing the incoming sender along.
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

    internal class ShowEditFolderViewRequestHandler : AbstractMessageHandler<ShowEditFolderViewRequest>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;

        #endregion

        #region ctor

        public ShowEditFolderViewRequestHandler(
            IUserControlResolver userControlResolver, 
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ShowEditFolderViewRequest message)
        {
            EditFolderViewModel vm = null;

            // UpdateFolderInRepository and CloseWindow are bound to the vm captured by the
            // callback. The resolver must therefore have run that callback before these later
            // arguments are evaluated.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<EditFolderView, EditFolderViewModel>(m => { m.Initialize(message.ParendId, message.Folder); vm = m; }),
                () => { return vm.CanUpdateFolderInRepository; },
                vm.UpdateFolderInRepository,
                () => { return vm.CanCloseWindow; },
                vm.CloseWindow);      
            
            broker.Broadcast(this, showAction);
        }

        #endregion
    }
}
