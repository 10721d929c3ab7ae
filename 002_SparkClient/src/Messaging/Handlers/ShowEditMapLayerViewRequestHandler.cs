/*
 * Shows the map layer editing dialog. The view model is initialised with the parent id and map
 * layer, and is also given the incoming sender through its Sender property. Only this map dialog
 * hands the sender to its view model. The metro-window request with save and close commands and
 * their guards is broadcast under that same sender.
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

    internal class ShowEditMapLayerViewRequestHandler : AbstractMessageHandler<ShowEditMapLayerViewRequest>, INeedSafeSubscription
    {
        #region private members

        private readonly IUserControlResolver userControlResolver;
        private readonly IMessageBroker broker;

        #endregion

        #region ctor

        public ShowEditMapLayerViewRequestHandler(
            IUserControlResolver userControlResolver,
            IMessageBroker broker)
        {
            this.userControlResolver = userControlResolver;
            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ShowEditMapLayerViewRequest message)
        {

            EditMapLayerViewModel vm = null;

            // The order inside the callback is Initialize, then Sender, then the capture into vm.
            // vm.UpdateMapLayerInRepository below is bound only after GetUserControl has returned,
            // so the callback must already have run.
            ShowFrameworkElementInsideMetroWindow showAction = new ShowFrameworkElementInsideMetroWindow(
               userControlResolver.GetUserControl<EditMapLayerView, EditMapLayerViewModel>(m =>{ m.Initialize(message.ParendId, message.MapLayer); m.Sender = sender; vm = m;}),
                () => { return vm.CanUpdateMapLayerInRepository; },
                vm.UpdateMapLayerInRepository,
                () => { return vm.CanCloseWindow; },
                vm.CloseWindow);
        
            broker.Broadcast(sender, showAction);
        }

        #endregion
    }
}
