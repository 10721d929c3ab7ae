/*
 * Tracks live traffic and address settings for each Ethernet or Wi-Fi adapter that has a matching
 * "Network Interface" performance counter instance. GetInstances builds one manager per such
 * adapter, and the constructor fills in the adapter's configuration at once. The counters only
 * exist after InitializeCounters, and UpdateValues must then be called repeatedly to refresh the
 * shared NetworkInterfaceStatistics object. ClearCounters frees the counters and can be followed
 * by InitializeCounters again, but after Dispose every method except ClearCounters does nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Topics.Radical.Linq;
using Spark.Utils.Extensions;

namespace Spark.Utils.ProcessPerformanceMonitor
{
    public class NetworkInterfaceStatisticsManager : IDisposable
    {
        #region --- Fields / Properties ---

        /// <summary>
        /// Adapter description with parentheses turned into square brackets, as built in
        /// GetInstances; used as the counter instance name.
        /// </summary>
        private readonly string performanceCounterInstanceName;
        private readonly NetworkInterface networkInterface;

        private PerformanceCounter networkInterfaceTotalBytesCounters;
        private PerformanceCounter networkInterfaceReceivedBytesCounters;
        private PerformanceCounter networkInterfaceSentBytesCounters;
        private PerformanceCounter networkInterfaceCurrentBandwidthCounters;

        /// <summary>
        /// True exactly while the four counters are non-null, so UpdateValues and ClearCounters
        /// never touch a null counter.
        /// </summary>
        private bool initialized;
        private bool disposed;

        public NetworkInterfaceStatistics NetworkInterfaceStatistics { get; private set; }

        #endregion


        #region --- Construction ---

        private NetworkInterfaceStatisticsManager(String performanceCounterInstanceName, NetworkInterface networkInterface)
        {
            this.performanceCounterInstanceName = performanceCounterInstanceName;
            this.networkInterface = networkInterface;
            // Link speed from NetworkInterface.Speed is captured once here; the live bandwidth
            // comes later from the Current Bandwidth counter.
            NetworkInterfaceStatistics = new NetworkInterfaceStatistics(networkInterface.Name, networkInterface.Description, networkInterface.Speed, networkInterface.NetworkInterfaceType);
            UpdateNetworkAdapterConfiguration();

            initialized = false;
            disposed = false;
        }

        public void InitializeCounters()
        {
            if (!initialized && !disposed)
            {
                networkInterfaceTotalBytesCounters = new PerformanceCounter("Network Interface", "Bytes Total/sec", performanceCounterInstanceName);
                networkInterfaceReceivedBytesCounters = new PerformanceCounter("Network Interface", "Bytes Received/sec", performanceCounterInstanceName);
                networkInterfaceSentBytesCounters = new PerformanceCounter("Network Interface", "Bytes Sent/sec", performanceCounterInstanceName);
                networkInterfaceCurrentBandwidthCounters = new PerformanceCounter("Network Interface", "Current Bandwidth", performanceCounterInstanceName);

                initialized = true;
                // Rate counters return 0 on their first NextValue because they need two samples,
                // so this call takes the first sample and the next UpdateValues gives real rates.
                UpdateValues();
            }
        }

        public void ClearCounters()
        {
            if (initialized)
            {
                // Counters are closed, disposed and nulled, and the flag is reset, so a later
                // InitializeCounters creates fresh counters.
                networkInterfaceTotalBytesCounters.Close();
                networkInterfaceReceivedBytesCounters.Close();
                networkInterfaceSentBytesCounters.Close();
                networkInterfaceCurrentBandwidthCounters.Close();
                networkInterfaceTotalBytesCounters.Dispose();
                networkInterfaceReceivedBytesCounters.Dispose();
                networkInterfaceSentBytesCounters.Dispose();
                networkInterfaceCurrentBandwidthCounters.Dispose();

                networkInterfaceTotalBytesCounters = null;
                networkInterfaceReceivedBytesCounters = null;
                networkInterfaceSentBytesCounters = null;
                networkInterfaceCurrentBandwidthCounters = null;

                initialized = false;
            }
        }

        public void UpdateValues()
        {
            if (initialized && !disposed)
            {
                // If the adapter has disappeared, values are cleared instead of reading counters
                // whose instance no longer exists; the counters stay allocated until
                // ClearCounters.
                if (IsNetworkAdapterStillExistent)
                {
                    UpdateNetworkAdapterConfiguration();

                    // The counters report bytes per second, and multiplying by 8 gives bits, e.g.
                    // 125000 bytes/sec becomes 1000000 bits/sec.
                    NetworkInterfaceStatistics.TotalBitsPerSecond.Value = Convert.ToDouble(networkInterfaceTotalBytesCounters.NextValue()) * 8;
                    NetworkInterfaceStatistics.ReceivedBitsPerSecond.Value = Convert.ToDouble(networkInterfaceReceivedBytesCounters.NextValue()) * 8;
                    NetworkInterfaceStatistics.SentBitsPerSecond.Value = Convert.ToDouble(networkInterfaceSentBytesCounters.NextValue()) * 8;
                    // Current Bandwidth is already in bits per second, so it is not multiplied.
                    NetworkInterfaceStatistics.CurrentSpeedInBitsPerSecond.Value = Convert.ToDouble(networkInterfaceCurrentBandwidthCounters.NextValue());
                    // For example, 1000000 total bits/sec on a 100000000 bits/sec link gives 1
                    // percent; a bandwidth of zero yields 0 rather than a division by zero.
                    NetworkInterfaceStatistics.UsagePercentage.Value = NetworkInterfaceStatistics.CurrentSpeedInBitsPerSecond.Value > 0 ? (NetworkInterfaceStatistics.TotalBitsPerSecond.Value / NetworkInterfaceStatistics.CurrentSpeedInBitsPerSecond.Value) * 100.0 : 0;
                }
                else
                {
                    ClearValues();
                }
            }
        }

        public void ClearValues()
        {
            if (!disposed)
                NetworkInterfaceStatistics.ClearValues();
        }

        public static NetworkInterfaceStatisticsManager[] GetInstances()
        {
            var networkAdapterStatisticsManagerCollection = new List<NetworkInterfaceStatisticsManager>();

            var networkInterfaceCategory = new PerformanceCounterCategory("Network Interface"); 
            // Only Ethernet, GigabitEthernet and Wireless80211 adapters are considered; every
            // other type gets no manager.
            NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet || n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).ForEach(nic =>
            {
                // Brackets replace parentheses to match the form of the counter instance names; an
                // adapter with no matching instance is skipped.
                var nicDescription = nic.Description.Replace('(', '[').Replace(')', ']');

                if (networkInterfaceCategory.InstanceExists(nicDescription))
                    networkAdapterStatisticsManagerCollection.Add(new NetworkInterfaceStatisticsManager(nicDescription, nic));
            });

            return networkAdapterStatisticsManagerCollection.ToArray();
        }

        #endregion


        #region --- Util ---

        private void UpdateNetworkAdapterConfiguration()
        {
            var ipProperties = networkInterface.GetIPProperties();
            var ipv4Properties = networkInterface.Supports(NetworkInterfaceComponent.IPv4) ? ipProperties.GetIPv4Properties() : null;
            // Takes the first IPv4 unicast address that IsIpv4LinkLocal does not exclude; a
            // missing address leaves the fallbacks below in place.
            var ipAddress = ipProperties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !a.Address.IsIpv4LinkLocal());
            var subnetMask = IPAddress.None;
            var ipAddressForString = IPAddress.None;

            if (ipAddress != null)
            {
                ipAddressForString = ipAddress.Address;
                subnetMask = ipAddress.IPv4Mask;
            }

            // The gateway is chosen by the same IPv4, non-link-local rule as the address.
            var gatewayAddress = ipProperties.GatewayAddresses.FirstOrDefault(a => a.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !a.Address.IsIpv4LinkLocal());
            var gatewayAddressForString = IPAddress.None;

            if (gatewayAddress != null)
                gatewayAddressForString = gatewayAddress.Address;

            NetworkInterfaceStatistics.Connected = networkInterface.OperationalStatus == OperationalStatus.Up;
            NetworkInterfaceStatistics.IpAddress = ipAddressForString.ToString();
            NetworkInterfaceStatistics.SubnetMask = subnetMask.ToString();
            NetworkInterfaceStatistics.Gateway = gatewayAddressForString.ToString();
            // Physical address is written with dashes between its parts by the ToString('-')
            // extension, then uppercased.
            NetworkInterfaceStatistics.MACAddress = networkInterface.GetPhysicalAddress().ToString('-').ToUpperInvariant();
            NetworkInterfaceStatistics.DHCPEnabled = ipv4Properties != null && ipv4Properties.IsDhcpEnabled;
        }

        private Boolean IsNetworkAdapterStillExistent
        {
            // Matches by Id against a fresh adapter list, so each update enumerates all interfaces
            // again.
            get { return networkInterface != null && NetworkInterface.GetAllNetworkInterfaces().Any(nic => nic.Id == networkInterface.Id); }
        }

        #endregion


        #region --- IDisposable Members ---

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); 
        }

        /// <summary>
        /// With disposing false, only the disposed flag is set; the class declares no finalizer.
        /// </summary>
        protected void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    ClearCounters();
                    // Runs before disposed is set, because ClearValues does nothing once disposed
                    // is true.
                    ClearValues();
                }

                disposed = true;
            }
        }

        #endregion
    }
}
