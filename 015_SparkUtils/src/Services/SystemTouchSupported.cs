using Spark.Utils.Extensions;
using Spark.Utils.Messaging;
using System;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.Utils.Services
{
    public class SystemTouchSupported : ISystemTouchSupported, IDisposable
    {
        private readonly IMessageBroker broker;

        private bool isSystemTouchSupported;

        private bool disposed;

        public SystemTouchSupported(IMessageBroker broker, ISmartDispatcher dispatcher)
        {
            disposed = false;

            this.broker = broker;

            IsRunning = true;

            // Initialize the system touch support value
            isSystemTouchSupported = TouchDeviceExtensions.GetSystemTouchSupported(dispatcher);

            this.broker.Subscribe<DeviceChanged>(this,
                                           InvocationModel.Safe,
                                           delegate (object s, DeviceChanged m)
                                           {

                                               isSystemTouchSupported = TouchDeviceExtensions.GetSystemTouchSupported();

                                               this.broker.Broadcast(this, new SystemTouchSupportedChanged(isSystemTouchSupported));
                                           });
        }

        public bool IsRunning
        {
            get;
            private set;
        }

        public bool GetSystemTouchSupported()
        {
            // The result of this method doesn not relies on the current main device
            // selected on the computer. Instead, it returns if the system supports 
            // touch (i.e. if there are any touch device present among the connected one)
            // The only way to change the result of this method it to trigger the DeviceChanged
            // message 
            return isSystemTouchSupported;
        }

        public void Dispose()
        {
            if (!disposed)
            {
                if (IsRunning)
                {
                    try
                    {
                        IsRunning = false;
                        broker.Unsubscribe(this);
                    }
                    catch (Exception)
                    { }
                }

                disposed = true;

            }
        }
    }
}
