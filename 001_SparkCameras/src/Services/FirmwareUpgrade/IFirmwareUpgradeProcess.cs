/*
 * Declares one firmware upgrade job for a device identified by its MAC address. Start takes an
 * upgrade file name and a settings object of any FirmwareUpgradeSettings subtype. Cancel is paired
 * with WaitForCancel. Status and Progress can be polled, and the per-state flags give shortcuts
 * for them. The started, stopped, status, progress and error events push the same changes to
 * subscribers.
 */
using System;
using Spark.Sdk.Cameras.Sys.Maintenance;
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public interface IFirmwareUpgradeProcess : IDisposable
    {
        System.Net.NetworkInformation.PhysicalAddress DeviceMacAddress { get; }
        FirmwareUpgradeStatus Status { get; }
        FirmwareUpgradeProgress Progress { get; }

        bool IsScheduled { get; }
        bool IsRunning { get; }
        bool IsCompleted { get; }
        bool IsFailed { get; }
        bool IsCancelling { get; }
        bool IsCancelled { get; }
        /// <summary>
        /// Unlike the flags above it, IsStopped does not correspond to any single status value.
        /// </summary>
        bool IsStopped { get; }
        
        event EventHandler OnFirmwareUpgradeProcessStarted;
        event FirmwareUpgradeProcessStoppedEventHandler OnFirmwareUpgradeProcessStopped;
        event FirmwareUpgradeProcessStatusChangedEventHandler OnFirmwareUpgradeProcessStatusChanged;
        event FirmwareUpgradeProcessProgressEventHandler OnFirmwareUpgradeProcessProgress;
        event FirmwareUpgradeProcessErrorEventHandler OnFirmwareUpgradeProcessError;

        void Start<T>(string firmwareUpgradeFilename, T settings)
            where T : FirmwareUpgradeSettings;
        void Cancel();
        void WaitForCancel();
    }
}
