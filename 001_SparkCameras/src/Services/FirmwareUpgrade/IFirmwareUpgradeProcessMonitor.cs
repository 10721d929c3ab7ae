/*
 * Declares the disposable read side of firmware upgrade tracking. It exposes the current
 * processes, with events raised when a process is added or removed.
 */
using System.Collections.Generic;
using System;
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public interface IFirmwareUpgradeProcessMonitor : IDisposable
    {
        IEnumerable<IFirmwareUpgradeProcess> FirmwareUpgradeProcesses { get; }

        event FirmwareUpgradeProcessMonitorEventHandler OnFirmwareUpgradeProcessAdded;
        event FirmwareUpgradeProcessMonitorEventHandler OnFirmwareUpgradeProcessRemoved;
    }
}
