/*
 * Shows the quad editing dialog. An EditQuadView is resolved and its model initialised with the
 * parent id and quad from the request. A metro-window request offering save and close commands,
 * each with a guard, is then broadcast under the incoming sender.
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

    internal class ShowEditQuadViewRequestHandler : AbstractMessageHandler<ShowEditQuadViewRequest>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;

        #endregion

        #region ctor

        public ShowEditQuadViewRequestHandler(
            IUserControlResolver userControlResolver,
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ShowEditQuadViewRequest message)
        {

            EditQuadViewModel vm = null;
            // C# evaluates these arguments in order, so vm.UpdateQuadInRepository and
            // vm.CloseWindow are bound from the vm set inside GetUserControl's callback. A
            // resolver that deferred the callback would leave vm null at this point.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<EditQuadView,EditQuadViewModel>(m => { m.Initialize(message.ParendId, message.Quad); vm = m; }),
                () => { return vm.CanUpdateQuadInRepository; },
                vm.UpdateQuadInRepository,
                () => { return vm.CanCloseWindow; },
                vm.CloseWindow);         
            
            broker.Broadcast(sender, showAction);
        }

        #endregion
    }
}
