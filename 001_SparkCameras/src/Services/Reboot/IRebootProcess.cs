/*
 * Declares one reboot job for a device identified by its MAC address. Start takes no arguments,
 * and Cancel is paired with WaitForCancel. State can be read through Status or the per-state
 * flags. The started, stopped, status-changed and error events also push changes to subscribers.
 */
using System;
namespace Spark.Cameras.Services.Reboot
{

    public interface IRebootProcess : IDisposable
    {
        System.Net.NetworkInformation.PhysicalAddress DeviceMacAddress { get; }
        RebootProcessStatus Status { get; }

        bool IsScheduled { get; }
        bool IsRunning { get; }
        bool IsCompleted { get; }
        bool IsFailed { get; }
        bool IsCancelling { get; }
        bool IsCancelled { get; }
        bool IsStopped { get; }

        void Start();
        void Cancel();
        void WaitForCancel();
        
        event EventHandler OnRebootProcessStarted;
        event RebootProcessStoppedEventHandler OnRebootProcessStopped;
        event RebootProcessStatusChangedEventHandler OnRebootProcessStatusChanged;
        event RebootProcessErrorEventHandler OnRebootProcessError;
    }
}
