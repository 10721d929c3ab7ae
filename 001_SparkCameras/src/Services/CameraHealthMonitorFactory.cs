using Topics.Radical.ComponentModel.Messaging;

namespace Spark.Cameras.Services
{
    public class CameraHealthMonitorFactory : ICameraHealthMonitorFactory
    {
        private readonly IMessageBroker broker;

        public CameraHealthMonitorFactory(IMessageBroker broker)
        {
            this.broker = broker;
        }

        public ICameraHealthMonitor Create()
        {
            return new CameraHealthMonitor(broker);
        }
    }
}
