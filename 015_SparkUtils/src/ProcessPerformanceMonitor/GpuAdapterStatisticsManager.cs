/*
 * Reports per-adapter graphics memory use and engine load, for the whole adapter and for the
 * current process, through D3DKMTQueryStatistics. GetInstances lists adapters with DXGI. The
 * constructor queries each adapter once for its segment and node counts, marks which segments are
 * aperture memory and sums their commit limits. InitializeCounters then allocates one unmanaged
 * query buffer that UpdateValues reuses for every query, so UpdateValues relies on that buffer
 * existing. Usage percentages come from running-time deltas between two consecutive UpdateValues
 * calls, so the first call after InitializeCounters only records a baseline.
 */
namespace Spark.Utils.ProcessPerformanceMonitor {

    using Spark.Utils.Extensions;
    using Spark.Utils.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;
    using System.Runtime.InteropServices;

    public class GpuAdapterStatisticsManager : IDisposable {

        /// <summary>
        /// Major times 1000 plus minor, so 6.1 becomes 6001 and 6.2 becomes 6002; the
        /// WindowsVersion comparisons below rely on this encoding.
        /// </summary>
        public static readonly WindowsVersion CURRENT_WINDOWS_VERSION = (WindowsVersion) ((Environment.OSVersion.Version.Major * 1000) + Environment.OSVersion.Version.Minor);
        public static readonly String MICROSOFT_BASIC_RENDER_DRIVER = "Microsoft Basic Render Driver";

        /// <summary>
        /// Size of one marshalled query structure; every buffer handed to D3DKMTQueryStatistics has
        /// this size.
        /// </summary>
        private static readonly Int32 D3DKMT_QUERYSTATISTICS_SIZE = Marshal.SizeOf (typeof (D3DKMT_QUERYSTATISTICS));

        private UInt32 segmentsCount = 0;
        private UInt32 nodesCount = 0;
        /// <summary>
        /// One bit per segment, true for aperture segments. initializeAdapterValues fills it once,
        /// and UpdateValues uses it to route committed bytes to the system or the dedicated total.
        /// It stays null if the adapter query fails, and segmentsCount then stays 0.
        /// </summary>
        private BitArray apertureBitMap = null;

        /// <summary>
        /// Previous sample time and summed node running time for the adapter-wide load. A default
        /// DateTime (Ticks 0) means no sample has been taken yet, so no percentage is computed.
        /// </summary>
        private DateTime lastTotalRunningTimeUpdate = default(DateTime);
        private Int64 oldTotalRunningTime = 0;
        private DateTime lastCurrentProcessRunningTimeUpdate = default(DateTime);
        private Int64 oldCurrentProcessRunningTime = 0;
        /// <summary>
        /// Added to the adapter-wide dedicated total for every adapter except the basic render
        /// driver; calculateOffset supplies the value.
        /// </summary>
        private UInt64 memoryOffset = 0;
        /// <summary>
        /// Set to 10,000,000 divided by the QueryPerformanceFrequency result, and multiplied with
        /// elapsed DateTime ticks in the usage formula.
        /// </summary>
        private Double performanceCounterFrequency = 0;
        /// <summary>
        /// Its Handle is passed as hProcess in the per-process queries.
        /// </summary>
        private Process currentProcess = null;
        /// <summary>
        /// Unmanaged buffer owned by this instance. InitializeCounters allocates it, ClearCounters
        /// frees it, and every query in UpdateValues shares it.
        /// </summary>
        private IntPtr queryStatisticsPtr = IntPtr.Zero;

        private Boolean initialized = false;
        private Boolean disposed = false;

        private GpuAdapterStatisticsManager (String name, LUID luid) {
            this.GpuAdapterStatistics = new GpuAdapterStatistics (name, luid);

            this.segmentsCount = 0;
            this.nodesCount = 0;
            this.apertureBitMap = null;
            this.lastCurrentProcessRunningTimeUpdate = this.lastTotalRunningTimeUpdate = default(DateTime);
            this.oldTotalRunningTime = 0;
            this.oldCurrentProcessRunningTime = 0;
            this.memoryOffset = 0;
            this.performanceCounterFrequency = 0;
            this.currentProcess = Process.GetCurrentProcess ();
            this.queryStatisticsPtr = IntPtr.Zero;

            // The adapter layout is read only here. Counts, the aperture map, the limits, the
            // offset and the frequency factor are never re-read later.
            this.initializeAdapterValues ();

            this.initialized = false;
            this.disposed = false;
        }

        public GpuAdapterStatistics GpuAdapterStatistics {
            get;
            private set;
        }

        public void InitializeCounters () {
            if (!this.initialized && !this.disposed) {
                // Resetting the baselines makes the next UpdateValues only record a sample, so a
                // percentage never spans a period while the counters were cleared.
                this.lastCurrentProcessRunningTimeUpdate = this.lastTotalRunningTimeUpdate = default(DateTime);
                this.oldTotalRunningTime = this.oldCurrentProcessRunningTime = 0;

                // Frees any leftover buffer before allocating a fresh one, so repeated initialize
                // cycles do not accumulate allocations.
                if (this.queryStatisticsPtr != IntPtr.Zero) {
                    Marshal.FreeHGlobal (this.queryStatisticsPtr);
                    this.queryStatisticsPtr = IntPtr.Zero;
                }
                this.queryStatisticsPtr = Marshal.AllocHGlobal (D3DKMT_QUERYSTATISTICS_SIZE);

                this.initialized = true;
            }
        }

        public void ClearCounters () {
            if (this.initialized) {
                if (this.queryStatisticsPtr != IntPtr.Zero) {
                    Marshal.FreeHGlobal (this.queryStatisticsPtr);
                    this.queryStatisticsPtr = IntPtr.Zero;
                }

                this.initialized = false;
            }
        }

        public void UpdateValues () {
            D3DKMT_QUERYSTATISTICS queryStatistics = new D3DKMT_QUERYSTATISTICS ();
            kernel32.ZeroMemory (this.queryStatisticsPtr, (UInt32) D3DKMT_QUERYSTATISTICS_SIZE);

            UInt64 totalDedicatedAllocatedMemory = 0;
            UInt64 totalSystemAllocatedMemory = 0;
            // Pass 1 reads the committed bytes of every adapter segment and splits them by the
            // aperture map. A segment whose query fails adds nothing.
            for (UInt64 i = 0; i < this.segmentsCount; i++) {
                queryStatistics = new D3DKMT_QUERYSTATISTICS ();
                queryStatistics.Type = D3DKMT_QUERYSTATISTICS_TYPE.D3DKMT_QUERYSTATISTICS_SEGMENT;
                queryStatistics.AdapterLuid = this.GpuAdapterStatistics.Luid;
                queryStatistics.QueryUnion.QuerySegment.SegmentId = Convert.ToUInt32 (i);
                Marshal.StructureToPtr (queryStatistics, this.queryStatisticsPtr, true);

                if (D3DKMT.Nt_Success (D3DKMT.D3DKMTQueryStatistics (this.queryStatisticsPtr))) {
                    queryStatistics = (D3DKMT_QUERYSTATISTICS) Marshal.PtrToStructure (this.queryStatisticsPtr, typeof (D3DKMT_QUERYSTATISTICS));

                    UInt64 bytesCommitedCount;
                    if (CURRENT_WINDOWS_VERSION >= WindowsVersion.Windows8_WindowsServer2012) {
                        bytesCommitedCount = queryStatistics.QueryResult.SegmentInformation.BytesCommitted;
                    } else {
                        bytesCommitedCount = queryStatistics.QueryResult.SegmentInformationV1.BytesCommitted;
                    }

                    if (this.apertureBitMap [(Int32) i]) {
                        totalSystemAllocatedMemory += bytesCommitedCount;
                    } else {
                        totalDedicatedAllocatedMemory += bytesCommitedCount;
                    }
                }
            }
            // The offset is applied only to hardware adapters, matched by an exact comparison of
            // the description with the basic render driver name.
            if (this.GpuAdapterStatistics.Name != MICROSOFT_BASIC_RENDER_DRIVER) {
                this.GpuAdapterStatistics.TotalDedicatedVramAllocatedInBytes.Value = Convert.ToDouble (totalDedicatedAllocatedMemory + this.memoryOffset);
            } else {
                this.GpuAdapterStatistics.TotalDedicatedVramAllocatedInBytes.Value = Convert.ToDouble (totalDedicatedAllocatedMemory);
            }
            this.GpuAdapterStatistics.TotalSystemVramAllocatedInBytes.Value = Convert.ToDouble (totalSystemAllocatedMemory);

            Int64 totalRunningTime = 0;
            // Pass 2 sums the running time over all nodes of the adapter.
            for (UInt64 i = 0; i < this.nodesCount; i++) {
                queryStatistics = new D3DKMT_QUERYSTATISTICS ();
                queryStatistics.Type = D3DKMT_QUERYSTATISTICS_TYPE.D3DKMT_QUERYSTATISTICS_NODE;
                queryStatistics.AdapterLuid = this.GpuAdapterStatistics.Luid;
                queryStatistics.QueryUnion.QueryNode.NodeId = Convert.ToUInt32 (i);
                Marshal.StructureToPtr (queryStatistics, this.queryStatisticsPtr, true);

                if (D3DKMT.Nt_Success (D3DKMT.D3DKMTQueryStatistics (this.queryStatisticsPtr))) {
                    queryStatistics = (D3DKMT_QUERYSTATISTICS) Marshal.PtrToStructure (this.queryStatisticsPtr, typeof (D3DKMT_QUERYSTATISTICS));
                    totalRunningTime += queryStatistics.QueryResult.NodeInformation.GlobalInformation.RunningTime.QuadPart;
                }
            }

            // Load is the running-time delta divided by elapsed ticks times
            // performanceCounterFrequency times the node count. With a 10,000,000 Hz counter
            // (factor 1.0), 2 nodes, 5,000,000 elapsed ticks and a delta of 2,500,000, the result
            // is 2.5e6 / (5e6 × 1 × 2) × 100 = 25.
            Int64 totalTimeDelta = totalRunningTime - this.oldTotalRunningTime;
            DateTime currentTime = DateTime.UtcNow;
            if (this.lastTotalRunningTimeUpdate.Ticks > 0 && this.nodesCount > 0) {
                TimeSpan timeDelta = currentTime - this.lastTotalRunningTimeUpdate;
                this.GpuAdapterStatistics.TotalUsagePercentage.Value = (Convert.ToDouble (totalTimeDelta) / Convert.ToDouble (timeDelta.Ticks * this.performanceCounterFrequency * this.nodesCount)) * 100;
            }

            // The baseline is stored on every call, including the first, so the next call has a
            // delta to work from.
            this.oldTotalRunningTime = totalRunningTime;
            this.lastTotalRunningTimeUpdate = currentTime;

            UInt64 currentProcessDedicatedAllocatedMemory = 0;
            UInt64 currentProcessSystemAllocatedMemory = 0;
            // Pass 3 repeats the segment walk restricted to this process through hProcess; no
            // offset is added to the process figures.
            for (UInt64 i = 0; i < this.segmentsCount; i++) {
                queryStatistics = new D3DKMT_QUERYSTATISTICS ();
                queryStatistics.Type = D3DKMT_QUERYSTATISTICS_TYPE.D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT;
                queryStatistics.AdapterLuid = this.GpuAdapterStatistics.Luid;
                queryStatistics.hProcess = this.currentProcess.Handle;
                queryStatistics.QueryUnion.QueryProcessSegment.SegmentId = Convert.ToUInt32 (i);
                Marshal.StructureToPtr (queryStatistics, this.queryStatisticsPtr, true);

                if (D3DKMT.Nt_Success (D3DKMT.D3DKMTQueryStatistics (this.queryStatisticsPtr))) {
                    queryStatistics = (D3DKMT_QUERYSTATISTICS) Marshal.PtrToStructure (this.queryStatisticsPtr, typeof (D3DKMT_QUERYSTATISTICS));

                    UInt64 bytesCommitedCount;
                    if (CURRENT_WINDOWS_VERSION >= WindowsVersion.Windows8_WindowsServer2012) {
                        bytesCommitedCount = queryStatistics.QueryResult.ProcessSegmentInformation.BytesCommitted;
                    } else {
                        bytesCommitedCount = queryStatistics.QueryResult.ProcessSegmentInformation.BytesCommitted;
                    }

                    if (this.apertureBitMap [(Int32) i]) {
                        currentProcessSystemAllocatedMemory += bytesCommitedCount;
                    } else {
                        currentProcessDedicatedAllocatedMemory += bytesCommitedCount;
                    }
                }
            }
            this.GpuAdapterStatistics.CurrentProcessDedicatedVramAllocatedInBytes.Value = Convert.ToDouble (currentProcessDedicatedAllocatedMemory);
            this.GpuAdapterStatistics.CurrentProcessSystemVramAllocatedInBytes.Value = Convert.ToDouble (currentProcessSystemAllocatedMemory);

            Int64 currentProcessRunningTime = 0;
            // Pass 4 sums this process's running time per node and turns it into a percentage the
            // same way as the adapter-wide load, with its own baseline and timestamp.
            for (UInt64 i = 0; i < this.nodesCount; i++) {
                queryStatistics = new D3DKMT_QUERYSTATISTICS ();
                queryStatistics.Type = D3DKMT_QUERYSTATISTICS_TYPE.D3DKMT_QUERYSTATISTICS_PROCESS_NODE;
                queryStatistics.AdapterLuid = this.GpuAdapterStatistics.Luid;
                queryStatistics.hProcess = this.currentProcess.Handle;
                queryStatistics.QueryUnion.QueryProcessNode.NodeId = Convert.ToUInt32 (i);
                Marshal.StructureToPtr (queryStatistics, this.queryStatisticsPtr, true);

                if (D3DKMT.Nt_Success (D3DKMT.D3DKMTQueryStatistics (this.queryStatisticsPtr))) {
                    queryStatistics = (D3DKMT_QUERYSTATISTICS) Marshal.PtrToStructure (this.queryStatisticsPtr, typeof (D3DKMT_QUERYSTATISTICS));
                    currentProcessRunningTime += queryStatistics.QueryResult.ProcessNodeInformation.RunningTime.QuadPart;
                }
            }

            Int64 currentProcessTimeDelta = currentProcessRunningTime - this.oldCurrentProcessRunningTime;
            currentTime = DateTime.UtcNow;
            if (this.lastCurrentProcessRunningTimeUpdate.Ticks > 0 && this.nodesCount > 0) {
                TimeSpan currentTimeDelta = currentTime - this.lastCurrentProcessRunningTimeUpdate;
                this.GpuAdapterStatistics.CurrentProcessUsagePercentage.Value = (Convert.ToDouble (currentProcessTimeDelta) / Convert.ToDouble (currentTimeDelta.Ticks * this.performanceCounterFrequency * this.nodesCount)) * 100;
            }

            this.oldCurrentProcessRunningTime = currentProcessRunningTime;
            this.lastCurrentProcessRunningTimeUpdate = currentTime;
        }

        public void ClearValues () {
            if (!disposed) {
                this.GpuAdapterStatistics.ClearValues ();
            }
        }

        public static GpuAdapterStatisticsManager [] GetInstances () {
            // Throws InvalidOperationException below Windows 7. Adapters are enumerated until
            // EnumAdapters returns non-zero, and an adapter whose description cannot be read is
            // skipped. A failed factory creation gives an empty array.
            if (CURRENT_WINDOWS_VERSION < WindowsVersion.Windows7_WindowsServer2008R2) {
                throw new InvalidOperationException (Exceptions.Exceptions.Windows7OrHigherRequired);
            }

            List<GpuAdapterStatisticsManager> adapterInstances = new List<GpuAdapterStatisticsManager> ();

            IDXGIFactory dxgiFactory;
            if (DXGI.CreateDXGIFactory (new Guid ("7b7166ec-21c7-44ae-b21a-c9ae321ae369"), out dxgiFactory) == 0) {
                IDXGIAdapter adapter;
                for (UInt32 i = 0; dxgiFactory.EnumAdapters (i, out adapter) == 0; i++) {
                    DXGI_ADAPTER_DESC adapterDesc;
                    if (adapter.GetDesc (out adapterDesc) == 0) {
                        LUID adapterLuid = new LUID () { HighPart = adapterDesc.AdapterLuid.HighPart, LowPart = adapterDesc.AdapterLuid.LowPart };
                        // Each constructor queries its adapter immediately, so building the list
                        // already runs one round of statistics queries per adapter.
                        adapterInstances.Add (new GpuAdapterStatisticsManager (adapterDesc.Description, adapterLuid));
                    }
                }
            }

            return adapterInstances.ToArray ();
        }

        private void initializeAdapterValues () {
            D3DKMT_QUERYSTATISTICS queryStatistics = new D3DKMT_QUERYSTATISTICS ();

            queryStatistics.Type = D3DKMT_QUERYSTATISTICS_TYPE.D3DKMT_QUERYSTATISTICS_ADAPTER;
            queryStatistics.AdapterLuid = this.GpuAdapterStatistics.Luid;
            // Uses its own temporary buffer because queryStatisticsPtr is not allocated until
            // InitializeCounters. The buffer is freed at the end whether or not the adapter query
            // succeeded.
            IntPtr queryStatisticsPtr = Marshal.AllocHGlobal (Marshal.SizeOf (queryStatistics));
            Marshal.StructureToPtr (queryStatistics, queryStatisticsPtr, true);
            if (D3DKMT.Nt_Success (D3DKMT.D3DKMTQueryStatistics (queryStatisticsPtr))) {
                queryStatistics = (D3DKMT_QUERYSTATISTICS) Marshal.PtrToStructure (queryStatisticsPtr, typeof (D3DKMT_QUERYSTATISTICS));
                // If the adapter query fails, nothing in this block runs and the counts stay 0.
                this.segmentsCount = queryStatistics.QueryResult.AdapterInformation.NbSegments;
                this.nodesCount = queryStatistics.QueryResult.AdapterInformation.NodeCount;
                this.apertureBitMap = new BitArray (Convert.ToInt32 (this.segmentsCount));
                UInt64 aperture = 0;
                UInt64 independent = 0;

                for (UInt64 i = 0; i < this.segmentsCount; i++) {
                    queryStatistics = new D3DKMT_QUERYSTATISTICS ();
                    queryStatistics.Type = D3DKMT_QUERYSTATISTICS_TYPE.D3DKMT_QUERYSTATISTICS_SEGMENT;
                    queryStatistics.AdapterLuid = this.GpuAdapterStatistics.Luid;
                    queryStatistics.QueryUnion.QuerySegment.SegmentId = Convert.ToUInt32 (i);
                    Marshal.StructureToPtr (queryStatistics, queryStatisticsPtr, true);

                    if (D3DKMT.Nt_Success (D3DKMT.D3DKMTQueryStatistics (queryStatisticsPtr))) {
                        queryStatistics = (D3DKMT_QUERYSTATISTICS) Marshal.PtrToStructure (queryStatisticsPtr, typeof (D3DKMT_QUERYSTATISTICS));

                        UInt64 bytesCommitedCount;
                        UInt64 apertureCount;
                        // Windows 8 and later return the segment layout in SegmentInformation and
                        // older systems in SegmentInformationV1, so the commit limit and aperture
                        // flag are read from the matching view.
                        if (CURRENT_WINDOWS_VERSION >= WindowsVersion.Windows8_WindowsServer2012) {
                            bytesCommitedCount = queryStatistics.QueryResult.SegmentInformation.CommitLimit;
                            apertureCount = queryStatistics.QueryResult.SegmentInformation.Aperture;
                        } else {
                            bytesCommitedCount = queryStatistics.QueryResult.SegmentInformationV1.CommitLimit;
                            apertureCount = queryStatistics.QueryResult.SegmentInformationV1.Aperture;
                        }

                        // A non-zero aperture value marks system memory. With a 2 GB non-aperture
                        // segment and an 8 GB aperture segment, the dedicated limit is 2 GB and
                        // the system limit is 8 GB.
                        if (apertureCount != 0) {
                            aperture += bytesCommitedCount;
                            this.apertureBitMap [(Int32) i] = true;
                        } else {
                            independent += bytesCommitedCount;
                            this.apertureBitMap [(Int32) i] = false;
                        }
                    }
                }

                this.GpuAdapterStatistics.TotalDedicatedVramLimitInBytes = Convert.ToDouble (independent);
                this.GpuAdapterStatistics.TotalSystemVramLimitInBytes = Convert.ToDouble (aperture);
                this.memoryOffset = this.calculateOffset (independent);
                Int64 counterFrequency = 1;
                kernel32.QueryPerformanceFrequency (out counterFrequency);
                // For example, a 3,000,000 Hz counter gives a factor of about 3.33.
                this.performanceCounterFrequency = 10000000.0 / (Double) counterFrequency;
            }
            Marshal.FreeHGlobal (queryStatisticsPtr);
        }

        /// <summary>
        /// Returns AdapterRAM minus the dedicated limit, taken from the first Win32_VideoController
        /// in WMI order whose name matches this adapter and whose AdapterRAM exceeds the limit. For
        /// example, 2,147,483,648 minus 2,013,265,920 gives 134,217,728. Any other controller is
        /// skipped, and if no controller qualifies the result is 0.
        /// </summary>
        private UInt64 calculateOffset (UInt64 dedicatedLimit) {
            UInt32 offset = 0;
            String query = "select * from Win32_VideoController";

            using (ManagementObjectSearcher videoControllerSearcher = new ManagementObjectSearcher (query)) {
                foreach (ManagementObject videoController in videoControllerSearcher.Get ()) {

                    UInt32? adapterRam = videoController.Properties ["AdapterRAM"].Value as UInt32?;
                    String controllerName = videoController.Properties ["Name"].Value as String;
                    if (adapterRam != null && controllerName == this.GpuAdapterStatistics.Name && (UInt64) adapterRam > dedicatedLimit) {
                        offset = (UInt32) ((UInt64) adapterRam - dedicatedLimit);
                        if (offset > 0) {
                            break;
                        }
                        offset = 0;
                    }
                }
            }

            return offset;
        }

        #region Disposable

        public void Dispose () {
            this.Dispose (true);
            GC.SuppressFinalize (this);
        }

        /// <summary>
        /// With disposing true this frees the unmanaged query buffer and clears the published
        /// values; with disposing false only the flag is set.
        /// </summary>
        protected virtual void Dispose (Boolean disposing) {
            if (!this.disposed) {
                if (disposing) {
                    this.ClearCounters ();
                    this.ClearValues ();
                    if (this.currentProcess != null) {
                        this.currentProcess.Dispose ();
                    }
                }
                this.disposed = true;
            }
        }

        #endregion
    }
}
