using System;

namespace Spark.Cameras.Services.Reboot
{
    /// <summary>
    /// Event args for the RebootProcessStatusChanged event.
    /// </summary>
    public class RebootProcessStatusChangedEventArgs : EventArgs
    {
        public RebootProcessStatusChangedEventArgs(RebootProcessStatus oldStatus, RebootProcessStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        /// <summary>
        /// Previous process status.
        /// </summary>
        public RebootProcessStatus OldStatus { get; protected set; }

        /// <summary>
        /// New process status.
        /// </summary>
        public RebootProcessStatus NewStatus { get; protected set; }
    }
}
