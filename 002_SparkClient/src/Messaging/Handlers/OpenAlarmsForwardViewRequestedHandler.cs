/*
 * Opens the alarm forwarding dialog. The resolver creates an AlarmsForwardView whose view model
 * receives the alarms from the message. A metro-window request combining Forward and Cancel with
 * their guard checks is then broadcast.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Spark.UserControls.Presentation;
using Spark.Utils.MVVM;
using Spark.Client.Presentation;
using Spark.Client.Presentation.Alarms;
using Spark.UserControls.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    using Spark.Client.Sdk;

    internal class OpenAlarmsForwardViewRequestedHandler : AbstractMessageHandler<OpenAlarmsForwardViewRequested>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;      

        #endregion

        #region ctor

        public OpenAlarmsForwardViewRequestedHandler(
            IUserControlResolver userControlResolver, 
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, OpenAlarmsForwardViewRequested message)
        {
            AlarmsForwardViewModel vm = null;
            // The guards are lambdas read later, but vm.Forward and vm.Cancel are bound right
            // here. So vm must already be set by the callback inside GetUserControl, which is
            // evaluated first.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<AlarmsForwardView, AlarmsForwardViewModel>(m => { m.Initialize(message.Alarms); vm = m; }),
                () => { return vm.CanForward; },
                vm.Forward,
                () => { return vm.CanCancel; },
                vm.Cancel);         
            
            // The incoming sender is passed on rather than this handler, keeping the original
            // origin of the request.
            broker.Broadcast(sender, showAction);
        }

        #endregion
    }
}
