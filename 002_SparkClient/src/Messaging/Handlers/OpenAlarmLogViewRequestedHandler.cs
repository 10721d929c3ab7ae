/*
 * Builds an alarm log view for the message's alarm and broadcasts a
 * ShowFrameworkElementInsideMetroWindow request so it can be hosted in a window. The resolver's
 * initialisation callback captures the view model into a local. The window gets a CanOk guard and
 * an Ok action, and null for both cancel slots.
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

    internal class OpenAlarmLogViewRequestedHandler : AbstractMessageHandler<OpenAlarmLogViewRequested>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;      

        #endregion

        #region ctor

        public OpenAlarmLogViewRequestedHandler(
            IUserControlResolver userControlResolver, 
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, OpenAlarmLogViewRequested message)
        {
            AlarmLogViewModel vm = null;

            // Arguments are evaluated left to right, so vm.Ok is bound after GetUserControl
            // returns. The resolver must have run the callback by then, or vm would still be null
            // when the delegate is created.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
                userControlResolver.GetUserControl<AlarmLogView, AlarmLogViewModel>(m => { m.Initialize(message.Alarm); vm = m; }),
                () => { return vm.CanOk; },
                vm.Ok,
                null,
                null);

            broker.Broadcast(sender, showAction);
        }

        #endregion
    }
}
