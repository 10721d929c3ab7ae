using System;
using System.Collections.Generic;
using Spark.Cameras.Messaging;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.Cameras.Services
{
    /// <summary>
    /// Keeps the last health each camera reported on the message broker (CameraIsReady / CameraIsUnreachable);
    /// a camera nothing was heard of is Unknown. Runs from its creation until it is disposed.
    /// </summary>
    public class CameraHealthMonitor : ICameraHealthMonitor
    {
        private readonly IMessageBroker broker;
        private readonly Dictionary<Guid, CameraHealthStatus> statuses = new Dictionary<Guid, CameraHealthStatus>();
        private readonly object statusesLock = new object();
        private bool disposed;

        public CameraHealthMonitor(IMessageBroker broker)
        {
            if (broker == null) throw new ArgumentNullException("broker");

            this.broker = broker;
            this.broker.Subscribe<CameraIsReady>(this, (sender, message) => SetStatus(message.DeviceId, CameraHealthStatus.Ready));
            this.broker.Subscribe<CameraIsUnreachable>(this, (sender, message) => SetStatus(message.DeviceId, CameraHealthStatus.Unreachable));
        }

        public bool IsRunning
        {
            get { return !disposed; }
        }

        public CameraHealthStatus GetCameraStatus(Guid deviceId)
        {
            if (disposed) throw new ObjectDisposedException(typeof(CameraHealthMonitor).FullName);

            lock (statusesLock)
            {
                CameraHealthStatus status;
                return statuses.TryGetValue(deviceId, out status) ? status : CameraHealthStatus.Unknown;
            }
        }

        private void SetStatus(Guid deviceId, CameraHealthStatus status)
        {
            lock (statusesLock)
            {
                statuses[deviceId] = status;
            }
        }

        public void Dispose()
        {
            if (disposed) return;

            broker.Unsubscribe(this);
            lock (statusesLock)
            {
                statuses.Clear();
            }
            disposed = true;
        }
    }
}
