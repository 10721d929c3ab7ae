/*
 * Contract for watching ICanBeBusy objects through StartMonitor and StopMonitor and exposing a
 * system-wide busy flag and message, each with its own change event.
 */
using System;
using Spark.Utils.Entity;
namespace Spark.Utils.BusyManagement
{
    public interface IBusyManager : IDisposable
    {
        void StartMonitor(ICanBeBusy busyable);
        void StopMonitor(ICanBeBusy busyable);



        bool SystemBusy { get; }
        event PropertyValueChanged<bool> SystemBusyChanged;

        string BusyMessage { get; set; }
        event PropertyValueChanged<string> BusyMessageChanged;
    }
}
