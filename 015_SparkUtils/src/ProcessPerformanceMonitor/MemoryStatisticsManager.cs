/*
 * Tracks physical memory use for the machine and the private working set of the current process.
 * Installed memory is read once at construction through ComputerInfo. InitializeCounters opens the
 * Memory and Process counters and takes a first sample, and each UpdateValues then derives
 * allocated memory and both percentages from the installed size.
 */
namespace Spark.Utils.ProcessPerformanceMonitor {

    using Microsoft.VisualBasic.Devices;
    using Spark.Utils.Extensions;
    using System;
    using System.Diagnostics;

    public class MemoryStatisticsManager : IDisposable {

        /// <summary>
        /// Both counters are non-null exactly while initialized is true; ClearCounters disposes
        /// them and sets them back to null.
        /// </summary>
        private PerformanceCounter totalAvailableMemoryCounter = null;
        private PerformanceCounter currentProcessAllocatedMemoryCounter = null;

        private Boolean initialized = false;
        private Boolean disposed = false;

        private MemoryStatisticsManager () {
            ComputerInfo computerInfo = new ComputerInfo ();
            this.MemoryStatistics = new MemoryStatistics (Convert.ToDouble (computerInfo.TotalPhysicalMemory));
            this.initialized = false;
            this.disposed = false;
        }

        public MemoryStatistics MemoryStatistics {
            get;
            private set;
        }

        public void InitializeCounters () {
            if (!this.initialized && !this.disposed) {
                // Only the process name is needed for the counter instance, so the Process object
                // is disposed right after it is read.
                using (Process process = Process.GetCurrentProcess ()) {
                    totalAvailableMemoryCounter = new PerformanceCounter ("Memory", "Available Bytes");
                    currentProcessAllocatedMemoryCounter = new PerformanceCounter ("Process", "Working Set - Private", process.ProcessName);
                }
                this.initialized = true;
                // Takes an immediate first sample so the values are filled as soon as the counters
                // start.
                this.UpdateValues ();
            }
        }

        public void ClearCounters () {
            if (this.initialized) {
                totalAvailableMemoryCounter.Close ();
                currentProcessAllocatedMemoryCounter.Close ();

                totalAvailableMemoryCounter.Dispose ();
                currentProcessAllocatedMemoryCounter.Dispose ();

                totalAvailableMemoryCounter = null;
                currentProcessAllocatedMemoryCounter = null;

                this.initialized = false;
            }
        }

        public void UpdateValues () {
            if (this.initialized && !this.disposed) {
                this.MemoryStatistics.TotalAvailableMemoryInBytes.Value = Convert.ToDouble (totalAvailableMemoryCounter.NextValue ());
                // Allocated memory is installed minus available. For example, 16 GB installed with
                // 6 GB available gives 10 GB allocated and a total usage of 62.5 percent.
                this.MemoryStatistics.TotalAllocatedMemoryInBytes.Value = this.MemoryStatistics.TotalInstalledMemoryInBytes - this.MemoryStatistics.TotalAvailableMemoryInBytes.Value;

                // A zero installed size yields 0 for both percentages instead of dividing by zero.
                this.MemoryStatistics.TotalUsagePercentage.Value = this.MemoryStatistics.TotalInstalledMemoryInBytes > 0
                    ? ((this.MemoryStatistics.TotalAllocatedMemoryInBytes.Value / this.MemoryStatistics.TotalInstalledMemoryInBytes) * 100)
                    : 0.0;

                // The process share is its private working set over installed memory, so 800 MB on
                // 16 GB reads as about 4.9 percent.
                this.MemoryStatistics.CurrentProcessAllocatedMemoryInBytes.Value = Convert.ToDouble (currentProcessAllocatedMemoryCounter.NextValue ());

                this.MemoryStatistics.CurrentProcessUsagePercentage.Value = this.MemoryStatistics.TotalInstalledMemoryInBytes > 0
                    ? ((this.MemoryStatistics.CurrentProcessAllocatedMemoryInBytes.Value / this.MemoryStatistics.TotalInstalledMemoryInBytes) * 100)
                    : 0.0;
            }
        }

        public void ClearValues () {
            if (!this.disposed) {
                this.MemoryStatistics.ClearValues ();
            }
        }

        public static MemoryStatisticsManager GetInstance () {
            // Nothing is cached: each call reads installed memory again and returns a manager
            // whose counters have not been initialized.
            return new MemoryStatisticsManager ();
        }

        #region Disposable

        public void Dispose () {
            this.Dispose (true);
            GC.SuppressFinalize (this);
        }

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
