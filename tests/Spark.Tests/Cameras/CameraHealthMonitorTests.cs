using System;
using Spark.Cameras.Messaging;
using Spark.Cameras.Services;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.Cameras
{
    public class CameraHealthMonitorTests
    {
        [Fact]
        public void Monitor_keeps_the_last_health_each_camera_reported_on_the_broker()
        {
            var broker = new MessageBroker(null);
            Guid reachable = Guid.NewGuid(), lost = Guid.NewGuid();
            var monitor = new CameraHealthMonitorFactory(broker).Create();

            broker.Dispatch(this, new CameraIsUnreachable(reachable));
            broker.Dispatch(this, new CameraIsReady(reachable));
            broker.Dispatch(this, new CameraIsUnreachable(lost));

            Assert.True(monitor.IsRunning);
            Assert.Equal(CameraHealthStatus.Ready, monitor.GetCameraStatus(reachable));
            Assert.Equal(CameraHealthStatus.Unreachable, monitor.GetCameraStatus(lost));
            Assert.Equal(CameraHealthStatus.Unknown, monitor.GetCameraStatus(Guid.NewGuid()));

            monitor.Dispose();
            Assert.False(monitor.IsRunning);
            Assert.Throws<ObjectDisposedException>(() => monitor.GetCameraStatus(reachable));
        }
    }
}
