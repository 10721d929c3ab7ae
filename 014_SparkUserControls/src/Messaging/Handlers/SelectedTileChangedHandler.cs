/*
 * Reacts to a change of selected tile by broadcasting a SelectedPtzControllerChanged message that
 * names the tile's PTZ controller, if it has one. When no device is selected, or reading the
 * device throws, it sends Guid.Empty with a null view model. A device without PTZ controllers gets
 * Guid.Empty with its own view model.
 */
using log4net;
using System;
using System.Linq;
using Spark.Client.Sdk;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.UserControls.Messaging.Handlers
{
    public class SelectedTileChangedHandler : AbstractMessageHandler<SelectedTileChanged>,
                                              INeedSafeSubscription
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (SelectedTileChangedHandler));
        private readonly IClientSdk clientSdk;
        private readonly IMessageBroker broker;


        /// <summary>
        /// This handler helps resolving a PTZ controller for time device.
        /// </summary>
        /// <param name="clientSdkFactory"></param>
        /// <param name="broker"></param>
        public SelectedTileChangedHandler(IClientSdkFactory clientSdkFactory, IMessageBroker broker)
        {
            clientSdk = clientSdkFactory.Create();
            this.broker = broker;
        }

        public override void Handle(object sender, SelectedTileChanged message)
        {
            if (message.SelectedAbstractDeviceVM == null)
            {
                broker.Broadcast(this, new SelectedPtzControllerChanged(Guid.Empty, null));
                return;
            }

            try
            {
                // When a device has several controllers, only the first one's Uid is sent.
                if (message.SelectedAbstractDeviceVM.Device.HasPtzControllers)
                {
                    broker.Broadcast(this,
                                     new SelectedPtzControllerChanged(
                                         message.SelectedAbstractDeviceVM.Device.PtzControllers.FirstOrDefault().Uid,
                                         message.SelectedAbstractDeviceVM));
                }
                else
                {
                    broker.Broadcast(this, new SelectedPtzControllerChanged(Guid.Empty, message.SelectedAbstractDeviceVM));
                }
            }
            catch (Exception e)
            {
                // Any exception while reading the device or broadcasting produces the same empty
                // message as having no selection, so listeners are still told. The error is logged
                // after that.
                broker.Broadcast(this, new SelectedPtzControllerChanged(Guid.Empty, null));
                log.Error(e);
            }
        }
    }
}
