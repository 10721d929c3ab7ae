/*
 * Declares one job that changes a device's network parameters, with the device identified by its
 * MAC address. It has the same seven state flags as the firmware upgrade process, the same Cancel
 * and WaitForCancel pair, and started, stopped, status-changed and error events. It has no
 * Progress property or progress event.
 */
using System;
namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{

    public interface INetworkParametersChangeProcess : IDisposable
    {
        System.Net.NetworkInformation.PhysicalAddress DeviceMacAddress { get; }
        NetworkParametersChangeStatus Status { get; }

        bool IsScheduled { get; }
        bool IsRunning { get; }
        bool IsCompleted { get; }
        bool IsFailed { get; }
        bool IsCancelling { get; }
        bool IsCancelled { get; }
        bool IsStopped { get; }

        /// <summary>
        /// Most settings come in pairs: a value and a second variant of it. The DHCP flags, ports
        /// and bit rates are nullable, so null is a valid argument for them. The Spark protocol TCP
        /// port and its port range have no second variant.
        /// </summary>
        void Start(
            string hostname, 
            string hostname2,
            bool? dhcp, 
            bool? dhcp2,
            string ip, 
            string ip2,
            string mask, 
            string mask2,
            string dns, 
            string dns2,
            string gateway,
            string gateway2,
            int? httpPort,
            int? httpPort2,
            int? rtspPort,
            int? rtspPort2,
            int? maxKbps,
            int? maxKbps2,
            ushort? sparkProtocolTcpPort,
            ushort? sparkProtocolTcpPortRange
        );
        void Cancel();
        void WaitForCancel();
        
        event EventHandler OnNetworkParametersChangeProcessStarted;
        event NetworkParametersChangeProcessStoppedEventHandler OnNetworkParametersChangeProcessStopped;
        event NetworkParametersChangeProcessStatusChangedEventHandler OnNetworkParametersChangeProcessStatusChanged;
        event NetworkParametersChangeProcessErrorEventHandler OnNetworkParametersChangeProcessError;
    }
}
