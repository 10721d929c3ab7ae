/*
 * Declares the read side of reboot tracking. Unlike the other process monitors, it is not
 * disposable.
 */
using System.Collections.Generic;
namespace Spark.Cameras.Services.Reboot
{
    public interface IRebootProcessMonitor
    {
        IEnumerable<IRebootProcess> RebootProcesses { get; }

        event RebootProcessMonitorEventHandler OnRebootProcessAdded;
        event RebootProcessMonitorEventHandler OnRebootProcessRemoved;
    }
}
