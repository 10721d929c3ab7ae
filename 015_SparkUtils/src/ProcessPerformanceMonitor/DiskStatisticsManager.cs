/*
 * Samples per-disk throughput and activity from PhysicalDisk performance counters, and reads each
 * disk's capacity and free space once through WMI. GetInstances builds one manager per
 * PhysicalDisk instance, and each manager publishes a DiskStatistics object that callers read.
 * InitializeCounters must run before UpdateValues produces anything. ClearCounters releases the
 * counters and allows a later InitializeCounters, while Dispose ends the manager for good and
 * turns every later call into a no-op.
 */
namespace Spark.Utils.ProcessPerformanceMonitor {

    using Spark.Utils.Extensions;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;

    public class DiskStatisticsManager : IDisposable {

        /// <summary>
        /// WMI Win32_DiskDrive index, taken from the leading number of the counter instance name
        /// and used only by the capacity queries at construction.
        /// </summary>
        private readonly uint wmiDiskIndex = 0;
        /// <summary>
        /// These four counters are created by InitializeCounters and set back to null by
        /// ClearCounters, so they are non-null exactly while initialized is true.
        /// </summary>
        private PerformanceCounter diskTotalBytesCounter = null;
        private PerformanceCounter diskReadBytesCounter = null;
        private PerformanceCounter diskWriteBytesCounter = null;
        /// <summary>
        /// Reads % Idle Time despite its name; UpdateValues turns the reading into a busy
        /// percentage.
        /// </summary>
        private PerformanceCounter diskUsagePercentageCounter = null;

        private bool initialized = false;
        private bool disposed = false;

        private DiskStatisticsManager (String name) {
            // The instance name must begin with an unsigned number ended by a space or the end of
            // the string. For "0 C:" the index is 0; a name without such a number makes
            // UInt32.Parse throw, and no manager is built.
            this.wmiDiskIndex = UInt32.Parse (name.Split (' ') [0]);
            // Capacity and free space are read only here, so UpdateValues never refreshes them.
            this.DiskStatistics = new DiskStatistics (name, GetDiskTotalSize (this.wmiDiskIndex), GetDiskFreeSpace (this.wmiDiskIndex));

            this.initialized = false;
            this.disposed = false;
        }

        public void InitializeCounters () {
            if (!this.initialized && !this.disposed) {
                diskTotalBytesCounter = new PerformanceCounter ("PhysicalDisk", "Disk Bytes/sec", this.DiskStatistics.Name);
                diskReadBytesCounter = new PerformanceCounter ("PhysicalDisk", "Disk Read Bytes/sec", this.DiskStatistics.Name);
                diskWriteBytesCounter = new PerformanceCounter ("PhysicalDisk", "Disk Write Bytes/sec", this.DiskStatistics.Name);
                diskUsagePercentageCounter = new PerformanceCounter ("PhysicalDisk", "% Idle Time", this.DiskStatistics.Name);

                this.initialized = true;
                // The first NextValue on a rate counter returns 0, so this call primes the
                // counters and the next UpdateValues reports a real rate.
                this.UpdateValues ();
            }
        }

        public void ClearCounters () {
            if (this.initialized) {
                diskTotalBytesCounter.Close ();
                diskReadBytesCounter.Close ();
                diskWriteBytesCounter.Close ();
                diskUsagePercentageCounter.Close ();

                diskTotalBytesCounter.Dispose ();
                diskReadBytesCounter.Dispose ();
                diskWriteBytesCounter.Dispose ();
                diskUsagePercentageCounter.Dispose ();

                diskTotalBytesCounter = null;
                diskReadBytesCounter = null;
                diskWriteBytesCounter = null;
                diskUsagePercentageCounter = null;

                this.initialized = false;
            }
        }

        public DiskStatistics DiskStatistics {
            get;
            private set;
        }

        public void UpdateValues () {
            if (this.initialized && !this.disposed) {
                this.DiskStatistics.TotalBytesPerSecond.Value = Convert.ToDouble (diskTotalBytesCounter.NextValue ());
                this.DiskStatistics.ReadBytesPerSecond.Value = Convert.ToDouble (diskReadBytesCounter.NextValue ());
                this.DiskStatistics.WriteBytesPerSecond.Value = Convert.ToDouble (diskWriteBytesCounter.NextValue ());

                Double diskIdlePercentage = Convert.ToDouble (diskUsagePercentageCounter.NextValue ());
                // Busy percentage is 100 minus idle: an idle reading of 30 gives 70, and a reading
                // above 100 is clamped to 0 by Math.Max. A reading of exactly 0 takes the else
                // branch and yields 0 rather than 100.
                if (diskIdlePercentage != 0) {
                    this.DiskStatistics.UsagePercentage.Value = Math.Max (0, ((100) - diskIdlePercentage));
                } else {
                    this.DiskStatistics.UsagePercentage.Value = 0;
                }
            }
        }

        public void ClearValues () {
            if (!this.disposed) {
                this.DiskStatistics.ClearValues ();
            }
        }

        public static DiskStatisticsManager [] GetInstances () {
            PerformanceCounterCategory category = new PerformanceCounterCategory ("PhysicalDisk");
            // The aggregate _Total instance is dropped and the rest are ordered by name. No
            // counters are created here, so each returned manager still needs InitializeCounters.
            String [] diskInstances = category.GetInstanceNames ()
                .Where (s => !s.Contains ("_Total"))
                .OrderBy (s => s)
                .ToArray ();
            DiskStatisticsManager [] instances = new DiskStatisticsManager [diskInstances.Length];

            for (Int32 i = 0; i < instances.Length; i++) {
                instances [i] = new DiskStatisticsManager (diskInstances [i]);
            }

            return instances;
        }

        private static Double GetDiskTotalSize (UInt32 wmiDiskIndex) {
            Double diskSize = 0;
            try {
                String query = String.Format ("Select * from Win32_Diskdrive where Index={0}", wmiDiskIndex);
                // Sums Size over every logical disk on every partition of the drive, so a drive
                // with 100 GB and 400 GB volumes reports 500 GB. Space outside any logical disk is
                // not counted, and an exception keeps whatever was summed before it.
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher (query))
                using (ManagementObjectCollection disks = mos.Get ()) {
                foreach (ManagementObject disk in disks) {
                    foreach (ManagementObject partition in disk.GetRelated ("Win32_DiskPartition")) {
                        foreach (ManagementObject logicalDisk in partition.GetRelated ("Win32_LogicalDisk")) {
                            UInt64? size = logicalDisk ["Size"] as UInt64?;
                            if (size != null) {
                                diskSize += Convert.ToDouble (size.Value);
                            }
                        }
                    }
                }
                }
            } catch (Exception) { /*There is no disk size, we just will skip it */}

            return diskSize;
        }

        private static Double GetDiskFreeSpace (UInt32 wmiDiskIndex) {
            Double diskFreeSpace = 0;
            try {
                String query = String.Format ("Select * from Win32_Diskdrive where Index={0}", wmiDiskIndex);
                // Same drive, partition and logical-disk walk as GetDiskTotalSize, summing
                // FreeSpace instead, so both figures cover the same set of volumes.
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher (query))
                using (ManagementObjectCollection disks = mos.Get ()) {
                foreach (ManagementObject disk in disks) {
                    foreach (ManagementObject partition in disk.GetRelated ("Win32_DiskPartition")) {
                        foreach (ManagementObject logicalDisk in partition.GetRelated ("Win32_LogicalDisk")) {
                            UInt64? freeSpace = logicalDisk ["FreeSpace"] as UInt64?;
                            if (freeSpace != null) {
                                diskFreeSpace += Convert.ToDouble (freeSpace.Value);
                            }
                        }
                    }
                }
                }
            } catch (Exception) { /*There is no disk space, we just will skip it */}

            return diskFreeSpace;
        }

        #region Disposable

        public void Dispose () {
            this.Dispose (true);
            GC.SuppressFinalize (this);
        }

        /// <summary>
        /// Only the disposing path releases the counters and clears the values. After this, the
        /// disposed flag makes every public method do nothing.
        /// </summary>
        protected virtual void Dispose (Boolean disposing) {
            if (!this.disposed) {
                if (disposing) {
                    this.ClearCounters ();
                    this.ClearValues ();
                }
                this.disposed = true;
            }
        }

        #endregion
    }
}
