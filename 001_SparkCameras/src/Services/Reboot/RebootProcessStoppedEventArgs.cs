using System;

namespace Spark.Cameras.Services.Reboot
{
    /// <summary>
    /// Event args for the RebootProcessStopped event.
    /// </summary>
    public class RebootProcessStoppedEventArgs : EventArgs
    {
        /// <param name="status">Reboot process status (Completed, Failed, TimedOut or Cancelled).</param>
        public RebootProcessStoppedEventArgs(RebootProcessStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Reboot process status.
        /// </summary>
        public RebootProcessStatus Status { get; protected set; }
    }
}
