/*
 * Holds one network interface's identity, address settings and five StatisticValue series: current
 * speed, total, received and sent bits per second, and usage percentage. The constructor fixes the
 * name, description, maximum speed and interface type, marks the interface disconnected and gives
 * each series a new empty StatisticValue. ClearValues empties the series without touching the
 * address fields. Clone builds a copy whose series come from each series' own Clone.
 */
namespace Spark.Utils.ProcessPerformanceMonitor
{
using System;
using System.Net.NetworkInformation;

public class NetworkInterfaceStatistics : ICloneable
    {
        public NetworkInterfaceStatistics(string name, string description, double maxSpeedInBitsPerSecond, NetworkInterfaceType networkInterfaceType)
        {
            this.Name = name;
            this.Description = description;
            this.MaxSpeedInBitsPerSecond = maxSpeedInBitsPerSecond;
            this.NetworkInterfaceType = networkInterfaceType;
            // An interface starts out disconnected until a caller sets Connected.
            Connected = false;
            CurrentSpeedInBitsPerSecond =
                new StatisticValue();
            TotalBitsPerSecond =
                new StatisticValue();
            ReceivedBitsPerSecond =
                new StatisticValue();
            SentBitsPerSecond =
                new StatisticValue();
            UsagePercentage = new StatisticValue();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public bool Connected { get; set; }
        /// <summary>
        /// Type and maximum speed have private setters, so they are fixed by the constructor, and
        /// Clone passes them through it.
        /// </summary>
        public NetworkInterfaceType NetworkInterfaceType { get; private set; }
        public double MaxSpeedInBitsPerSecond { get; private set; }
        public string IpAddress { get; set; }
        public string SubnetMask { get; set; }
        public string Gateway { get; set; }
        public string MACAddress { get; set; }
        public bool DHCPEnabled { get; set; }

        public StatisticValue CurrentSpeedInBitsPerSecond { get; private set; }
        public StatisticValue TotalBitsPerSecond { get; private set; }
        public StatisticValue ReceivedBitsPerSecond { get; private set; }
        public StatisticValue SentBitsPerSecond { get; private set; }
        public StatisticValue UsagePercentage { get; private set; }

        /// <summary>
        /// Only the five series are cleared; Connected, the addresses and DHCPEnabled keep their
        /// values.
        /// </summary>
        public void ClearValues()
        {
            TotalBitsPerSecond.Clear();
            ReceivedBitsPerSecond.Clear();
            SentBitsPerSecond.Clear();

            this.CurrentSpeedInBitsPerSecond.Clear();
            this.UsagePercentage.Clear();
        }

        #region ICloneable Members

        /// <summary>
        /// The object initializer runs after the constructor, so the fresh series the constructor
        /// creates are replaced by the clones. The private setters are reachable here because Clone
        /// is inside the class. If a series' Clone returns another type, the `as` casts leave that
        /// property null.
        /// </summary>
        public object Clone()
        {
            return
                new NetworkInterfaceStatistics(this.Name, this.Description, this.MaxSpeedInBitsPerSecond, this.NetworkInterfaceType)
                {
                    Connected = this.Connected,
                    IpAddress = this.IpAddress,
                    SubnetMask = this.SubnetMask,
                    Gateway = this.Gateway,
                    MACAddress = this.MACAddress,
                    DHCPEnabled = this.DHCPEnabled,

                    TotalBitsPerSecond = TotalBitsPerSecond.Clone() as StatisticValue,
                    ReceivedBitsPerSecond = ReceivedBitsPerSecond.Clone() as StatisticValue,
                    SentBitsPerSecond = SentBitsPerSecond.Clone() as StatisticValue,
                    CurrentSpeedInBitsPerSecond = CurrentSpeedInBitsPerSecond.Clone() as StatisticValue,
                    UsagePercentage = UsagePercentage.Clone() as StatisticValue
                };
        }

        #endregion
    }
}
