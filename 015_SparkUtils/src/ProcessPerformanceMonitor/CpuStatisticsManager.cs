/*
 * Tracks processor use, threads, handles and processes for the machine and for the current
 * process. The processor counts are read once at construction through WMI (Win32_Processor).
 * InitializeCounters opens the Processor, System and Process counters and takes a first sample,
 * and each UpdateValues reads them again.
 */
namespace Spark.Utils.ProcessPerformanceMonitor {

    using System;
    using System.Diagnostics;
    using System.Management;

    public class CpuStatisticsManager : IDisposable {

        /// <summary>
        /// The counters are non-null exactly while initialized is true; ClearCounters disposes them
        /// and sets them back to null.
        /// </summary>
        private PerformanceCounter totalCpuCounter = null;
        private PerformanceCounter totalThreadsCounter = null;
        private PerformanceCounter totalProcessesCounter = null;
        private PerformanceCounter totalHandlesCounter = null;
        private PerformanceCounter currentProcessCpuCounter = null;
        private PerformanceCounter currentProcessThreadsCounter = null;
        private PerformanceCounter currentProcessHandlesCounter = null;

        private Boolean initialized = false;
        private Boolean disposed = false;

        private CpuStatisticsManager (int physicalProcessorsNumber, int coresNumber, int logicalProcessorsNumber) {
            this.CpuStatistics = new CpuStatistics (physicalProcessorsNumber, coresNumber, logicalProcessorsNumber);
            this.initialized = false;
            this.disposed = false;
        }

        public CpuStatistics CpuStatistics {
            get;
            private set;
        }

        public void InitializeCounters () {
            if (!this.initialized && !this.disposed) {
                using (Process process = Process.GetCurrentProcess ()) {
                    totalCpuCounter = new PerformanceCounter ("Processor", "% Processor Time", "_Total");
                    totalThreadsCounter = new PerformanceCounter ("System", "Threads");
                    totalProcessesCounter = new PerformanceCounter ("System", "Processes");
                    totalHandlesCounter = new PerformanceCounter ("Process", "Handle Count", "_Total");
                    currentProcessCpuCounter = new PerformanceCounter ("Process", "% Processor Time", process.ProcessName);
                    currentProcessThreadsCounter = new PerformanceCounter ("Process", "Thread Count", process.ProcessName);
                    currentProcessHandlesCounter = new PerformanceCounter ("Process", "Handle Count", process.ProcessName);
                }
                this.initialized = true;
                this.UpdateValues ();
            }
        }

        public void ClearCounters () {
            if (this.initialized) {
                foreach (PerformanceCounter counter in new[] { totalCpuCounter, totalThreadsCounter, totalProcessesCounter, totalHandlesCounter,
                                                               currentProcessCpuCounter, currentProcessThreadsCounter, currentProcessHandlesCounter }) {
                    counter.Close ();
                    counter.Dispose ();
                }

                totalCpuCounter = totalThreadsCounter = totalProcessesCounter = totalHandlesCounter = null;
                currentProcessCpuCounter = currentProcessThreadsCounter = currentProcessHandlesCounter = null;

                this.initialized = false;
            }
        }

        public void UpdateValues () {
            if (this.initialized && !this.disposed) {
                this.CpuStatistics.TotalCpuPercentage.Value = Convert.ToDouble (totalCpuCounter.NextValue ());
                this.CpuStatistics.TotalThreadsNumber.Value = Convert.ToDouble (totalThreadsCounter.NextValue ());
                this.CpuStatistics.TotalProcessesNumber.Value = Convert.ToDouble (totalProcessesCounter.NextValue ());
                this.CpuStatistics.TotalHandlesNumber.Value = Convert.ToDouble (totalHandlesCounter.NextValue ());

                // The process counter adds up all logical processors (up to 100 each), so it is
                // brought to the share of the whole machine: 200 on 8 logical processors is 25.
                int logicalProcessors = this.CpuStatistics.LogicalProcessorsNumber > 0 ? this.CpuStatistics.LogicalProcessorsNumber : Environment.ProcessorCount;
                this.CpuStatistics.CurrentProcessCpuPercentage.Value = Convert.ToDouble (currentProcessCpuCounter.NextValue ()) / logicalProcessors;
                this.CpuStatistics.CurrentProcessThreadsNumber.Value = Convert.ToDouble (currentProcessThreadsCounter.NextValue ());
                this.CpuStatistics.CurrentProcessHandlesNumber.Value = Convert.ToDouble (currentProcessHandlesCounter.NextValue ());
            }
        }

        public void ClearValues () {
            if (!this.disposed) {
                this.CpuStatistics.ClearValues ();
            }
        }

        /// <summary>
        /// Reads the processor layout once: physical packages, cores and logical processors summed
        /// over the Win32_Processor instances. Where WMI cannot answer, the logical count of the
        /// runtime stands for all three.
        /// </summary>
        public static CpuStatisticsManager GetInstance () {
            int physicalProcessorsNumber = 0;
            int coresNumber = 0;
            int logicalProcessorsNumber = 0;
            try {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher ("select NumberOfCores, NumberOfLogicalProcessors from Win32_Processor")) {
                    foreach (ManagementBaseObject processor in searcher.Get ()) {
                        physicalProcessorsNumber++;
                        coresNumber += Convert.ToInt32 (processor ["NumberOfCores"]);
                        logicalProcessorsNumber += Convert.ToInt32 (processor ["NumberOfLogicalProcessors"]);
                    }
                }
            } catch (Exception) {
                physicalProcessorsNumber = coresNumber = logicalProcessorsNumber = 0;
            }
            if (physicalProcessorsNumber == 0) {
                physicalProcessorsNumber = coresNumber = logicalProcessorsNumber = Environment.ProcessorCount;
            }
            return new CpuStatisticsManager (physicalProcessorsNumber, coresNumber, logicalProcessorsNumber);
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
