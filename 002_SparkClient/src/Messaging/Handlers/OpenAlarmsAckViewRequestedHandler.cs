/*
 * Opens the alarm acknowledge dialog. The resolver builds an AlarmAckView whose view model is
 * initialised with the acknowledge type and alarms from the message. The handler then broadcasts a
 * request to show it inside a metro window with Ack and Cancel commands and their guards, passing
 * the original sender along.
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

    internal class OpenAlarmsAckViewRequestedHandler : AbstractMessageHandler<OpenAlarmsAckViewRequested>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;      

        #endregion

        #region ctor

        public OpenAlarmsAckViewRequestedHandler(
            IUserControlResolver userControlResolver, 
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, OpenAlarmsAckViewRequested message)
        {
            AlarmAckViewModel vm = null;
            // vm.Ack and vm.Cancel become delegates bound to the captured vm when these arguments
            // are evaluated. That works only if the resolver runs the initialisation callback
            // before GetUserControl returns.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<AlarmAckView, AlarmAckViewModel>(m => { m.Initialize(message.AcknowledgeType, message.Alarms); vm = m; }),
                () => { return vm.CanAck; },
                vm.Ack,
                () => { return vm.CanCancel; },
                vm.Cancel);

            broker.Broadcast(sender, showAction);
        }

        #endregion
    }
}
