using System;

namespace Spark.Cameras.Services.Reboot
{
    /// <summary>
    /// Event args for the RebootProcessMonitor events.
    /// </summary>
    public class RebootProcessMonitorEventArgs : EventArgs
    {
        /// <param name="rebootProcess">The process that generated the event.</param>
        public RebootProcessMonitorEventArgs(IRebootProcess rebootProcess)
        {
            RebootProcess = rebootProcess;
        }

        /// <summary>
        /// The process that generated the event.
        /// </summary>
        public IRebootProcess RebootProcess { get; private set; }
    }
}
